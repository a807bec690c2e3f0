namespace LansaNia.Core.Constants
{
    public class RestConstants
    {
        public const string LOGIN_TOKEN = "Token";

        public const string BASE_URL_ENVIRONMENT = "https://admin.tips-api.example/api/";

        public const string REQUEST_SUCCESSFUL = "Request successful.";

        public const string REQUEST_FAILURE = "Unable to process the request.";
    }
}
