/*
 * Lets RestSharp serialize request bodies with Newtonsoft.Json, so the JsonProperty names on the
 * request models, such as "text", "to" and "maxMessageParts", are the ones sent. RestRequestHelper
 * assigns it before AddJsonBody on POST and PUT. RootElement, Namespace and DateFormat only
 * satisfy ISerializer; Serialize ignores them.
 */
using RestSharp.Serializers;
using Newtonsoft.Json;

namespace CalvoRia.Classes
{
    class CustomJSONSerializer : ISerializer
    {
        string _rootElement;
        string _namespace;
        string _dateFormat;
        string _contentType;

        public CustomJSONSerializer() 
        {
            ContentType = "application/json";
        }
        
        public string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public string RootElement
        {
            get { return _rootElement; }
            set { _rootElement = value; }
        }

        public string Namespace
        {
            get { return _namespace; }
            set { _namespace = value; }
        }

        public string DateFormat
        {
            get { return _dateFormat; }
            set { _dateFormat = value; }
        }

        public string ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }
    }
}
