// Replacement for the Firebase SDK: Firebase.FirebaseApp and DependencyStatus; the dependencies are always available.
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther,
    }

    public sealed class FirebaseApp
    {
        public static DependencyStatus CheckDependencies() { return DependencyStatus.Available; }

        public static Task FixDependenciesAsync() { return Task.CompletedTask; }
    }
}
