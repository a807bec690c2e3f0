using System;

namespace LansaNia.Core.Constants
{
    /// <summary>
    /// String constants for REST calls; the base URL below is re-read from the environment on every
    /// access, with no caching.
    /// </summary>
    public class RestConstants
    {
        public const string LOGIN_TOKEN = "Token";

        /// <summary>
        /// The API's base URL; the LANSANIA_API_URL environment setting points it elsewhere.
        /// </summary>
        public static string BASE_URL_ENVIRONMENT => Environment.GetEnvironmentVariable("LANSANIA_API_URL") ?? "https://admin.tips-api.example/api/";

        /// <summary>
        /// The message used only for a successful call made with commonResponse off, since such a
        /// body carries no message.
        /// </summary>
        public const string REQUEST_SUCCESSFUL = "Request successful.";

        /// <summary>
        /// Returned when a call made with commonResponse off gets a status other than OK.
        /// </summary>
        public const string REQUEST_FAILURE = "Unable to process the request.";
    }
}
