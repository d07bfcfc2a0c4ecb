/*
 * Holds the name, value and RestSharp parameter kind of one parameter queued by
 * RestRequestHelper.AddURLParameter. The parameters are added to GET requests in the order they
 * were queued.
 */
using RestSharp;


namespace CalvoRia.Classes
{
    class URLParameter
    {
        string _name;
        string _val;
        ParameterType _paramType;

        #region Properties

        public string ParamName
        {
            get { return _name; }
            set { _name = value; }
        }

        public string ParamValue
        {
            get { return _val; }
            set { _val = value; }
        }

        public ParameterType RestParamType
        {
            get { return _paramType; }
            set { _paramType = value; }
        }

        #endregion
    }

}
