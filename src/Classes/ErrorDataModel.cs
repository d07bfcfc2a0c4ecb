/*
 * Holds one gateway error object, mapped from its "code", "description" and "documentation" JSON
 * fields. RestRequestHelper deserializes it from a reply's top-level "error" to build message
 * text, and each SMSMessageDataModel can carry one. ClassInterfaceType.None exposes it to COM only
 * through IErrorDataModel.
 */
using CalvoRia.Interfaces;

using Newtonsoft.Json;

namespace CalvoRia.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class ErrorDataModel : IErrorDataModel
    {
        private string _errorCode;
        private string _errorDescription;
        private string _documentationLink;

        [JsonProperty("code")]
        public string ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        [JsonProperty("description")]
        public string ErrorDescription
        {
            get { return _errorDescription; }
            set { _errorDescription = value; }
        }

        [JsonProperty("documentation")]
        public string DocumentationLink
        {
            get { return _documentationLink; }
            set { _documentationLink = value; }
        }
    }
}
