/*
 * Holds the gateway's REST endpoint addresses in one place. The balance and send URLs are handed
 * to RestRequestHelper as complete request addresses, so no resource path is appended to them.
 * The base address comes from the CLICKATELL_API_BASE_URL environment variable where it is set,
 * so the library can be pointed at another server, and is the gateway's https address otherwise.
 */
using System;

namespace CalvoRia.Classes
{
    static class APIURLRepository
    {
        const string _baseURL = @"https://api.clickatell.com/rest/";
        const string _baseURLSetting = "CLICKATELL_API_BASE_URL";
        const string _balanceURL = @"account/balance";
        const string _sendSMSURL = @"message";

        public static string APIBaseURL
        {
            get
            {
                string baseURL = Environment.GetEnvironmentVariable(_baseURLSetting);

                return (TryParseHelper.TryParseString(baseURL) != "" ? baseURL : _baseURL);
            }
        }

        public static string BalanceURL
        {
            get { return APIBaseURL + _balanceURL; }
        }

        public static string SendSMSURL
        {
            get { return APIBaseURL + _sendSMSURL; }
        }
        
    }
}
