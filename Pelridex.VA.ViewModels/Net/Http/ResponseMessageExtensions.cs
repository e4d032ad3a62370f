using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pelridex.Net.Http
{
    /// <summary>
    /// Exception for HTTP error.
    /// </summary>
    public class WebApiRequestException : HttpRequestException
    {
        public HttpStatusCode StatusCode { get; private set; }

        public string Response { get; private set; }

        public HttpResponseHeaders Headers { get; private set; }

        public MediaTypeHeaderValue ContentType { get; private set; }

        public WebApiRequestException(string message, HttpStatusCode statusCode, string response, HttpResponseHeaders headers, MediaTypeHeaderValue contentType)
            : base(message)
        {
            StatusCode = statusCode;
            Response = response;
            Headers = headers;
            ContentType = contentType;
        }
    }

    /// <summary>
    /// Alternative to the standard EnsureSuccessStatusCode that throws WebApiRequestException, carrying the status code, response body, headers and content type of the failed response.
    /// </summary>
    public static class ResponseMessageExtensions
    {
        public static void EnsureSuccessStatusCodeEx(this HttpResponseMessage responseMessage)
        {
            if (!responseMessage.IsSuccessStatusCode)
            {
                string response=responseMessage.Content.ReadAsStringAsync().Result;
                var ct = responseMessage.Content.Headers.ContentType;
                throw new WebApiRequestException(responseMessage.ReasonPhrase, responseMessage.StatusCode, response, responseMessage.Headers, ct);
            }
        }
    }
}
