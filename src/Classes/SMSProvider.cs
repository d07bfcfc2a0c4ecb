/*
 * Sends one text message to one number for COM callers. SendSMS works out how many message parts
 * the text needs, rewrites a local number into international form, and posts an
 * SMSRequestDataModel through RestRequestHelper with the stored AuthToken. It then reads the
 * reply's "data.message" array and returns the first entry, or null if none was parsed. Errors are
 * recorded in _smsError rather than thrown, so callers check SMSErrorOccurred or LastSMSError
 * after sending.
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
    public class SMSProvider : ISMSProvider
    {
        #region Members

        /// <summary>
        /// A single SMS holds 160 characters. Once a text is split, each part holds 153, because
        /// the part headers use the rest.
        /// </summary>
        const int MSG_MAX_LENGTH = 160;
        const int MSG_PART_LENGTH = 153;

        private string _smsError;
        private string _authToken;

        #endregion

        #region Constructor

        public SMSProvider()
        {

        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Returns 1 for up to 160 characters, 2 for up to 306, and 3 above that. For example, 200
        /// characters leave 47 after the first 153, giving 2, while 400 leave 247, giving 3. It
        /// never returns more than 3.
        /// </summary>
        int GetSMSConcatType(string message)
        {
            string extraText = "";
            int concatType = 1;

            if (message.Length > MSG_MAX_LENGTH)
            {
                extraText = message.Substring(MSG_PART_LENGTH);

                if(extraText.Length > MSG_PART_LENGTH)
                {
                    concatType = 3;
                }
                else
                {
                    concatType = 2;
                }
            }

            return concatType;
        }

        /// <summary>
        /// Strips spaces and replaces a leading 0 with 27, so "082 123 4567" becomes "27821234567".
        /// Numbers starting with 27 or + keep their prefix, and an empty or all-space number is
        /// passed on empty for the gateway to refuse.
        /// </summary>
        string FormatCellNumber(string cellNumber)
        {
            string formattedCell = cellNumber;

            formattedCell = formattedCell.Replace(" ", "");

            if (formattedCell.StartsWith("0"))
            {
                formattedCell = "27" + formattedCell.Substring(1);
            }

            return formattedCell;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Returns null when no message entry could be parsed; LastSMSError then holds the reason
        /// if one was recorded. A null message throws in GetSMSConcatType before any request is
        /// made.
        /// </summary>
        public SMSMessageDataModel SendSMS(string cellNumber, string message)
        {
            SMSResponseDataModel smsResult = null;
            SMSMessageDataModel messageResult = null;

            // Each call starts with no error, so an earlier failure does not stick to the object.
            _smsError = null;

            int concatType = GetSMSConcatType(message);

            // Remove any user-formatting on Cellphone Number (add-on code, or remove whitespace, etc. - ensures API fires smoothly)
            cellNumber = FormatCellNumber(cellNumber);

            SMSRequestDataModel sms = new SMSRequestDataModel() { MessageText = message, ConcatType = concatType };
            sms.AddCellRecipient(cellNumber);

            try
            {
                RestRequestHelper requestHelper = new RestRequestHelper();

                requestHelper.BaseURL = APIURLRepository.SendSMSURL;
                requestHelper.RequestFormat = DataFormat.Json;
                requestHelper.RequestMethod = Method.POST;
                requestHelper.AuthToken = _authToken;
                requestHelper.JsonData = sms;

                IRestResponse response = requestHelper.ExecuteRequest();

                try
                {
                    // Log Error (if any)
                    if (requestHelper.RequestErrorOccurred())
                        _smsError = requestHelper.LastRequestError;

                    // Content is read even when the helper reported an error, so a reply that
                    // still carries a "data.message" list yields its entry. The helper returns no
                    // response when it sent nothing, and then its error is the one kept.
                    if (response != null && TryParseHelper.TryParseString(response.Content) != "")
                    {
                        JToken smsToken = JObject.Parse(response.Content)["data"];

                        if (smsToken != null)
                        {
                            if (smsToken["message"] != null)
                            {
                                // The whole "data" object is deserialized, so its "message" key
                                // maps onto SMSResponseDataModel.Messages.
                                smsResult = JsonConvert.DeserializeObject<SMSResponseDataModel>(smsToken.ToString());

                                smsToken = null;

                                // Only the first entry is returned, because SendSMS always queues
                                // exactly one recipient.
                                if (smsResult.Messages.Count > 0)
                                    messageResult = smsResult.Messages[0];
                            }
                        }
                        else if (!requestHelper.RequestErrorOccurred())
                        {
                            _smsError = "SMS Response Error: No Message Data returned from Clickatell Server";
                        }
                    }
                    else if (!requestHelper.RequestErrorOccurred())
                    {
                        // Handle error
                        _smsError = "SMS Response Error: No Response Content returned from Clickatell Server";
                    }
                }
                catch (Exception ex)
                {
                    // Handle exception
                    _smsError = "SMS Response Deserialization Error: " + ex.Message;
                }
                finally
                {
                    requestHelper = null;
                    response = null;
                    sms = null;
                    smsResult = null;
                }
            }
            finally
            {
                sms = null;
                smsResult = null;
            }

            return messageResult;
        }

        public bool SMSErrorOccurred()
        {
            return (TryParseHelper.TryParseString(_smsError) != "");
        }

        #endregion

        #region Properties

        public string AuthToken
        {
            get { return _authToken; }
            set { _authToken = value; }
        }

        public string LastSMSError
        {
            get { return _smsError; }
        }

        #endregion
    }
}
