/*
 * Employee data shapes: EmployeeObjectSerializer holds identity, business link and Access, and
 * EmployeeSerializer wraps one of them in BaseResponse.
 */
using ralvito.Domains;

namespace ralvito.Serializer
{
    /// <summary>
    /// StaffID and ID are separate numbers, and Business is the business name alongside BusinessID.
    /// </summary>
    public class EmployeeObjectSerializer
    {
        public int ID { get; set; }
        public int StaffID { get; set; }
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Pin { get; set; }
        public string Business { get; set; }
        public int BusinessID { get; set; }
        public string NationalCode { get; set; }
        public string ProfileImage { get; set; }
        public string UserName { get; set; }
        public bool IsDelete { get; set; }
        public Access Access { get; set; }
    }


    public class EmployeeSerializer:BaseResponse
    {
        public EmployeeObjectSerializer Employee{ get; set; }

        public EmployeeSerializer(EmployeeObjectSerializer emp,string message, bool success,int status) : base(message, success, status) 
        {
            Employee = emp;
        }

        /// <summary>
        /// Passes an empty message, success true and status 200 to BaseResponse, so the employee
        /// can be assigned afterwards.
        /// </summary>
        public EmployeeSerializer():base(string.Empty,true,200) { }
    }
}
