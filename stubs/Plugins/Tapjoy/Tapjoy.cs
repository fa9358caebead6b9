// Replacement for the Tapjoy SDK: TapjoyUnity.Tapjoy, the virtual currency calls and events the game uses. There is no
// Tapjoy server here: the SDK is connected from the start, and each offer wall shown counts as one offer completed,
// worth OfferPoints to the balance.
using System;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        const string CurrencyName = "TapPoints";
        static int balance;

        public const int OfferPoints = 10;

        // The SDK connects by itself at start; a handler added hears that it is connected.
        public static event Action OnConnectSuccess
        {
            add { value?.Invoke(); }
            remove { }
        }

        // The connection and the balance never fail here, so these two are never raised.
#pragma warning disable CS0067
        public static event Action OnConnectFailure;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
#pragma warning restore CS0067
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;

        internal static void CompleteOffer()
        {
            balance += OfferPoints;
        }

        public static void GetCurrencyBalance()
        {
            OnGetCurrencyBalanceResponse?.Invoke(CurrencyName, balance);
        }

        public static void SpendCurrency(int amount)
        {
            if (amount < 0 || amount > balance)
            {
                OnSpendCurrencyResponseFailure?.Invoke("Balance too low");
                return;
            }
            balance -= amount;
            OnSpendCurrencyResponse?.Invoke(CurrencyName, balance);
        }
    }
}
