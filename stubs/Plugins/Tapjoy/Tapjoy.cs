// Replacement for the Tapjoy SDK: TapjoyUnity.Tapjoy, the virtual currency calls and events the game uses. There is no
// Tapjoy server here, so the balance stays 0 and nothing is granted.
using System;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        const string CurrencyName = "TapPoints";
        static int balance;

        // The game never calls Connect and the balance is always known, so these three are never raised.
#pragma warning disable CS0067
        public static event Action OnConnectSuccess;
        public static event Action OnConnectFailure;
        public static event Action<string> OnGetCurrencyBalanceResponseFailure;
#pragma warning restore CS0067
        public static event Action<string, int> OnGetCurrencyBalanceResponse;
        public static event Action<string, int> OnSpendCurrencyResponse;
        public static event Action<string> OnSpendCurrencyResponseFailure;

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
