// Replacement for the maker's CF framework: CF.Json.JsonBase, the base of the server's replies.
namespace CF.Json
{
    public class JsonBase
    {
        // The server's clock at the reply, as text ("2024-05-01 12:00:00").
        public string serverDateTime;
    }
}
