/*
 * Response envelope holding a single category; it can also carry an optional list of errors.
 */
using System.Collections.Generic;

namespace ralvito.Serializer
{
    public class CategorySerializer : BaseResponse
    {
        public _CategorySerializer Category { get; set; }

        public CategorySerializer(): base(string.Empty, true, 200) { }

        /// <summary>
        /// Hands status and errors through to BaseResponse unchanged; if omitted, status is 200 and
        /// errors is null.
        /// </summary>
        public CategorySerializer(_CategorySerializer category, string message, bool success, int status = 200, List<Error> errors = null) : base(message, success, status,errors)
        {
            this.Category = category;
        }
    }
}
