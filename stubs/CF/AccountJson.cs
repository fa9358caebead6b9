// Replacement for the maker's CF framework: CF.AccountJson, the base of a CF account reply.
namespace CF
{
    public class AccountJson
    {
        public bool exists;   // the name has an account
        public bool login;    // that account is this device's
    }
}
