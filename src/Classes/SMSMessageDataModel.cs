/*
 * Describes the gateway's verdict on one recipient: whether the message was accepted, the number
 * it went to, the gateway's message ID and any per-message error. SMSProvider.SendSMS returns the
 * first entry of the reply's "data.message" list as this type, and COM callers read it through
 * ISMSMessageDataModel.
 */
using CalvoRia.Interfaces;
using Newtonsoft.Json;

namespace CalvoRia.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class SMSMessageDataModel : ISMSMessageDataModel
    {
        #region Members

        bool _accepted;
        string _cellNumber;
        string _messageID;
        ErrorDataModel _messageError;

        #endregion

        #region Properties

        [JsonProperty("accepted")]
        public bool Accepted
        {
            get { return _accepted; }
            set { _accepted = value; }
        }

        [JsonProperty("to")]
        public string CellNumber
        {
            get { return _cellNumber; }
            set { _cellNumber = value; }
        }

        [JsonProperty("apiMessageId")]
        public string MessageID
        {
            get { return _messageID; }
            set { _messageID = value; }
        }

        [JsonProperty("error")]
        public ErrorDataModel MessageError
        {
            get { return _messageError; }
            set { _messageError = value; }
        }

        #endregion
    }
}
