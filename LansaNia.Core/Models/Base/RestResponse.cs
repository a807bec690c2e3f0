/*
 * Wraps an API result with a success flag and a message. Only Success can change after
 * construction, and the result is null unless one is passed in.
 */
namespace LansaNia.Core.Models.Base
{
    public class RestResponse<T> where T : class
    {
        public RestResponse(bool success, string message, T result = null)
        {
            Success = success;
            Message = message;
            Result = result;
        }

        public string Message { get; }

        public bool Success { get; set; }

        public T Result { get; }
    }
}
