// Replacement for the maker's CF framework: CF.Url, the addresses of CF's server.
namespace CF
{
    public static class Url
    {
        public static string Base { get { return "https://cf.service.example"; } }

        public static string Purchase(string name) { return Base + "/Purchase/" + name; }
    }
}
