// Replacement for the Tapjoy SDK: TapjoyUnity.TJPlacement, an offer-wall placement whose content loads at once and is
// shown and dismissed at once (printing one line), with one offer completed on the wall.
using System;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        public static event Action<TJPlacement> OnRequestSuccess;
#pragma warning disable CS0067
        public static event Action<TJPlacement, string> OnRequestFailure;
#pragma warning restore CS0067
        public static event Action<TJPlacement> OnContentShow;
        public static event Action<TJPlacement> OnContentDismiss;

        readonly string placementName;
        bool contentReady;

        TJPlacement(string placementName) { this.placementName = placementName; }

        public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement(placementName); }

        public void RequestContent()
        {
            contentReady = true;
            OnRequestSuccess?.Invoke(this);
        }

        public bool IsContentReady() { return contentReady; }

        public void ShowContent()
        {
            if (!contentReady) return;
            contentReady = false;
            Console.Error.WriteLine("[tapjoy] placement '" + placementName + "' shown");
            OnContentShow?.Invoke(this);
            Tapjoy.CompleteOffer();
            OnContentDismiss?.Invoke(this);
        }
    }
}
