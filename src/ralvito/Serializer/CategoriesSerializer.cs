/*
 * Response envelope that carries a list of categories on top of the shared BaseResponse fields.
 */
using System.Collections.Generic;

namespace ralvito.Serializer
{
    public class CategoriesSerializer:BaseResponse
    {
        public List<_CategorySerializer> Categories { get; set; }
        /// <summary>
        /// Passes an empty message, success true and status 200 to BaseResponse.
        /// </summary>
        public CategoriesSerializer():base(string.Empty, true, 200) { }

        /// <summary>
        /// Passes only message and success to BaseResponse.
        /// </summary>
        public CategoriesSerializer(List<_CategorySerializer> categories, string message, bool success) : base(message, success)
        {
            this.Categories = categories;
        }
    }
}
