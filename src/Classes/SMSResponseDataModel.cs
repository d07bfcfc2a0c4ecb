/*
 * Receives the "data" object of a send reply; its "message" array holds one result per recipient.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace CalvoRia.Classes
{
    class SMSResponseDataModel
    {
        List<SMSMessageDataModel> _messages;

        [JsonProperty("message")]
        public List<SMSMessageDataModel> Messages
        {
            get { return _messages; }
            set { _messages = value; }
        }
    }
}
