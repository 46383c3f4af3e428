// Stand-in for the Exceptionless error-reporting client. The reporting service is remote and not
// reachable here: the client only keeps the API key it is started with. Called members only.
namespace Exceptionless
{
    public class ExceptionlessClient
    {
        public static ExceptionlessClient Default { get; } = new ExceptionlessClient();

        public string ApiKey { get; internal set; }
    }

    public static class ExceptionlessClientExtensions
    {
        public static void Startup(this ExceptionlessClient client, string apiKey = null)
        {
            client.ApiKey = apiKey;
        }
    }
}
