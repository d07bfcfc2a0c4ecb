/*
 * Fetches the account's remaining credit for COM callers. GetBalance sets up a RestRequestHelper
 * for an authenticated JSON GET against the balance endpoint, then reads the reply's "data" object
 * into BalanceDataModel. Failures are stored as text in _balanceError rather than thrown, so
 * callers check BalanceErrorOccurred or LastBalanceError after the call. AuthToken must be set
 * before GetBalance, because the helper will not send a request without it.
 */
using System;
using System.Linq;

using CalvoRia.Interfaces;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using RestSharp;

namespace CalvoRia.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class BalanceProvider : IBalanceProvider
    {
        #region Members

        private string _balanceError;
        private string _authToken;

        #endregion

        #region Constructor

        public BalanceProvider()
        {
        }

        #endregion

        #region Functions

        /// <summary>
        /// Returns 0 when the request fails, when the reply has no "data" object, or when parsing
        /// throws. A result of 0 alone therefore does not separate a zero balance from a failure;
        /// check BalanceErrorOccurred.
        /// </summary>
        public float GetBalance()
        {
            BalanceDataModel balanceResult = null;
            float balance = 0.0f;

            RestRequestHelper requestHelper = new RestRequestHelper();

            // Each call starts with no error, so an earlier failure does not stick to the object.
            _balanceError = null;

            try
            {
                requestHelper.BaseURL = APIURLRepository.BalanceURL;
                requestHelper.RequestFormat = DataFormat.Json;
                requestHelper.RequestMethod = Method.GET;
                requestHelper.AuthToken = _authToken;

                IRestResponse response = requestHelper.ExecuteRequest();

                // The helper has already judged the reply. A status other than 200 or 202, an
                // incomplete transfer, empty content or a top-level "error" object all count as
                // failure, and in that case its combined message is copied instead.
                if (!requestHelper.RequestErrorOccurred())
                {
                    try
                    {
                        if (TryParseHelper.TryParseString(response.Content) != "")
                        {
                            // JObject.Parse throws on content that is not a JSON object, and the
                            // inner catch turns that into a deserialization error message.
                            JToken balanceToken = JObject.Parse(response.Content)["data"];

                            if (balanceToken != null)
                            {
                                balanceResult = JsonConvert.DeserializeObject<BalanceDataModel>(balanceToken.ToString());

                                if (balanceResult != null)
                                    balance = balanceResult.Balance;
                            }
                            else
                            {
                                _balanceError = "Balance Response Error: No Balance Data returned from Clickatell Server";
                            }
                        }
                        else
                        {
                            _balanceError = "Balance Response Error: No Response Content returned from Clickatell Server";
                        }
                    }
                    catch (Exception ex)
                    {
                        _balanceError = "Balance Response Deserialization Error: " + ex.Message;
                    }
                }
                else
                {
                    _balanceError = requestHelper.LastRequestError;
                }
            }
            finally
            {
                balanceResult = null;
                requestHelper = null;
            }
      
            return balance;
        }

        /// <summary>
        /// True when LastBalanceError is neither null nor empty.
        /// </summary>
        public bool BalanceErrorOccurred()
        {
            return (TryParseHelper.TryParseString(LastBalanceError) != "");
        }

        #endregion

        #region Properties

        public string AuthToken
        {
            get { return _authToken; }
            set { _authToken = value; }
        }

        public string LastBalanceError
        {
            get { return _balanceError; }
        }

        #endregion
    }
}
