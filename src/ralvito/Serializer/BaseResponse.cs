/*
 * Response envelope carrying a message, a success flag, a status code and an optional list of
 * field errors.
 */
namespace ralvito.Serializer
{
    public class BaseResponse
    {
        public string Message { get; set; }
        public bool Success { get; set; }
        public int StatusCode { get; set; }
        public List<Error> Errors { get; set; }

        /// <summary>
        /// Status defaults to 200 and errors to null, so a failure built without them still reports
        /// 200 and no error list.
        /// </summary>
        public BaseResponse(string message, bool success, int status = 200, List<Error> errors = null)
        {
            Message = message;
            Success = success;
            StatusCode = status;
            Errors = errors;
        }
    }

    public class Error
    {
        public string Description { get; set; }
        public string Field { get; set; }
    }
}
