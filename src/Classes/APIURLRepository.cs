/*
 * Holds the gateway's REST endpoint addresses in one place. The balance and send URLs are handed
 * to RestRequestHelper as complete request addresses, so no resource path is appended to them.
 */
namespace CalvoRia.Classes
{
    static class APIURLRepository
    {
        const string _baseURL = @"https://api.clickatell.com/rest/";
        const string _balanceURL = @"https://api.clickatell.com/rest/account/balance";
        const string _sendSMSURL = @"https://api.clickatell.com/rest/message";

        public static string APIBaseURL
        {
            get { return _baseURL; }
        }

        public static string BalanceURL
        {
            get { return _balanceURL; }
        }

        public static string SendSMSURL
        {
            get { return _sendSMSURL; }
        }
        
    }
}
