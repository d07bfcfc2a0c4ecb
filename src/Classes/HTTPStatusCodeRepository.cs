/*
 * Turns an HTTP status code into a readable sentence that RestRequestHelper appends after the
 * server's own status description in its error text.
 */
namespace CalvoRia.Classes
{
    static class HTTPStatusCodeRepository
    {
        /// <summary>
        /// Any status not listed, such as 500 or 403, yields an empty string. The caller's message
        /// then ends as "Response Status: &lt;description&gt; - " with nothing after the dash.
        /// </summary>
        public static string GetHTTPStatusCodeDesc(System.Net.HttpStatusCode statusCode)
        {
            string statusCodeDesc = "";

            // Casting to int lets each case be written as the plain number, and a value the enum
            // does not name still falls through to the empty default.
            switch((int)statusCode)
            {
                case 200:
                    statusCodeDesc = "The request was completed successfully";
                    break;
                case 202:
                    statusCodeDesc = "The request was accepted and the message(s) will be processed";
                    break;
                case 207:
                    statusCodeDesc = "More than one message was submitted to the Clickatell API. However, not all messages have the same status";
                    break;
                case 400:
                    statusCodeDesc = "Request Validation failure (missing/invalid parameters or headers)";
                    break;
                case 401:
                    statusCodeDesc = "Request Authentication failed. Please ensure that a valid Authentication Token has been created and/or verify your Clickatell IP Lockdown settings";
                    break;
                case 402:
                    statusCodeDesc = "Request could not be processed due to insufficient credits. Please ensure that you have enough credits to send message(s) and try again";
                    break;
                case 404:
                    statusCodeDesc = "The requested resource does not exist";
                    break;
                case 405:
                    statusCodeDesc = "The requested resource does not support the requested method";
                    break;
                case 410:
                    statusCodeDesc = "The mobile number is blocked, delisted or cannot be routed";
                    break;
                case 429:
                    statusCodeDesc = "Generic rate limiting error. Too many requests issued within the given time limit";
                    break;
                case 503:
                    statusCodeDesc = "A temporary error has occurred on the Clickatell platform. Please try again later";
                    break;
            }

            return statusCodeDesc;
        }
    }
}
