/*
 * Holds the credit figure read from the "balance" field of the reply's "data" object, which
 * BalanceProvider.GetBalance deserializes into it.
 */
using Newtonsoft.Json;

namespace CalvoRia.Classes
{
    class BalanceDataModel
    {
        private float _balance;

        [JsonProperty("balance")]
        public float Balance
        {
            get { return _balance; }
            set { _balance = value; }
        }
    }
}
