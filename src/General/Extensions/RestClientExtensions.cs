using RestSharp;
using Serilog;

namespace Clients.General.Extensions
{
    /// <summary>
    /// Runs requests synchronously and logs every response that is not successful.
    /// </summary>
    public static class RestClientExtensions
    {
        /// <summary>
        /// A failed status or a transport error comes back as the response, not as an exception.
        /// </summary>
        public static RestResponse Execute(this RestClient client, RestRequest request, ILogger logger)
        {
            var response = client.Execute(request);
            LogFailure(response, request, logger);
            return response;
        }

        /// <summary>
        /// Same as Execute, with the body deserialized into Data.
        /// </summary>
        public static RestResponse<T> Execute<T>(this RestClient client, RestRequest request, ILogger logger)
        {
            var response = client.Execute<T>(request);
            LogFailure(response, request, logger);
            return response;
        }

        /// <summary>
        /// Tries up to attempts times, stops at the first successful response and returns the last
        /// one.
        /// </summary>
        public static RestResponse<T> SafeExecute<T>(this RestClient client, RestRequest request, ILogger logger, int attempts)
        {
            RestResponse<T> response = null;
            for (var attempt = 0; attempt < attempts; attempt++)
            {
                response = client.Execute<T>(request, logger);
                if (response.IsSuccessful)
                {
                    break;
                }
            }
            return response;
        }

        private static void LogFailure(RestResponse response, RestRequest request, ILogger logger)
        {
            if (!response.IsSuccessful)
            {
                logger.Error(response.ErrorException, "{Method} {Resource} failed with status {StatusCode}", request.Method, request.Resource, response.StatusCode);
            }
        }
    }
}
