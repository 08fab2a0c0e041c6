/*
 * Carries an HTTP status code together with a typed payload, with helpers that test for exactly
 * 200, 404 or 400.
 */
using System.Net;

namespace ElvoTor.RestUtils
{
    public class RestResult<T>
    {
        public RestResult(HttpStatusCode statusCode, T data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        public HttpStatusCode StatusCode { get; set; }
        public T Data { get; set; }

        public bool IsOK()
        {
            // Exact match only: other success codes such as 201 Created or 204 NoContent return
            // false.
            if (StatusCode == HttpStatusCode.OK) return true;
            return false;
        }

        public bool IsNotFound()
        {
            if (StatusCode == HttpStatusCode.NotFound) return true;
            return false;
        }

        public bool IsBadRequest()
        {
            if (StatusCode == HttpStatusCode.BadRequest) return true;
            return false;
        }
    }
}
