// Stand-in for Unity Ads: UnityEngine.Advertisements.ShowResult, the result the game's ad callbacks take.
namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
}
