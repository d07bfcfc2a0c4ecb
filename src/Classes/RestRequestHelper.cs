/*
 * Wraps a single RestSharp call to the gateway. The caller sets BaseURL, AuthToken, RequestMethod,
 * RequestFormat and, if needed, JsonData or URL parameters, then calls ExecuteRequest. Every
 * request carries an X-Version header and a Bearer token; GET sends the queued URL parameters,
 * while POST and PUT send JsonData as a JSON body. Afterwards RequestFailed decides whether the
 * call succeeded, and BuildResponseErrorMessage gathers every available reason into one
 * semicolon-separated string. Callers read the outcome through RequestErrorOccurred and
 * LastRequestError rather than through exceptions.
 */
using System;
using System.Collections.Generic;

using RestSharp;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace CalvoRia.Classes
{
    class RestRequestHelper
    {
        #region Members

        private string _baseURL;
        /// <summary>
        /// Null or empty means no error. It is either built up part by part by
        /// UpdateResponseErrorMessage or set whole by ExecuteRequest's early checks and catch.
        /// </summary>
        private string _requestError;
        private string _authToken;
        private DataFormat _requestFormat;
        private Method _requestMethod;
        /// <summary>
        /// Created on first use by AddURLParameter. It stays null if nothing is added, which
        /// PrepareRestRequest treats as having no parameters.
        /// </summary>
        private List<URLParameter> _urlParams;
        private object _jsonData;

        #endregion

        #region Private Functions

        /// <summary>
        /// Builds the request in a fixed order: format and method, then the two headers, then
        /// either parameters or body depending on the method. Any other method gets headers only.
        /// </summary>
        private RestRequest PrepareRestRequest()
        {
            RestRequest request = new RestRequest();

            request.RequestFormat = _requestFormat;
            request.Method = _requestMethod;

            SetAPIVersionHeader(request);
            SetTokenHeader(request);

            switch (_requestMethod)
            {
                case Method.GET:
                    if (_urlParams != null)
                        SetURLParameters(request);
                    break;
                case Method.POST:
                case Method.PUT:
                    if (_jsonData != null)
                    {
                        // Assigned before AddJsonBody so the body is written by Newtonsoft.Json
                        // using the models' JsonProperty names.
                        request.JsonSerializer = new CustomJSONSerializer();
                        request.AddJsonBody(_jsonData);
                    }
                    break;
            }

            return request;
        }

        private void SetAPIVersionHeader(RestRequest request)
        {
            request.AddParameter("X-Version", "1", ParameterType.HttpHeader);
        }

        private void SetTokenHeader(RestRequest request)
        {
            // ExecuteRequest never reaches this point with an empty token, so the header always
            // carries a real value after "Bearer ".
            request.AddParameter("Authorization", "Bearer " + _authToken, ParameterType.HttpHeader);
        }

        private void SetURLParameters(RestRequest request)
        {
            if (_urlParams.Count > 0)
            {
                foreach (URLParameter param in _urlParams)
                {
                    request.AddParameter(param.ParamName, param.ParamValue, param.RestParamType);
                }
            }
        }

        /// <summary>
        /// Clears the message, then appends up to three parts in this order: transport error, HTTP
        /// status, gateway error. For example, a 401 reply with an error body gives "Response
        /// Status: &lt;description&gt; - Request Authentication failed...; Clickatell API Error:
        /// &lt;code&gt; - &lt;description&gt;".
        /// </summary>
        private void BuildResponseErrorMessage(IRestResponse response)
        {
            _requestError = "";

            LogResponseErrorMessage(response);
            LogResponseStatusDescription(response);
            LogClickatellAPIError(response);
        }

        private void LogResponseErrorMessage(IRestResponse response)
        {
            if (TryParseHelper.TryParseString(response.ErrorMessage) != "")
                UpdateResponseErrorMessage("Response Error: " + response.ErrorMessage);
        }

        private void LogResponseStatusDescription(IRestResponse response)
        {
            // 200 and 202 are the success statuses, so their descriptions are never added here.
            if (response.StatusCode != System.Net.HttpStatusCode.OK && response.StatusCode != System.Net.HttpStatusCode.Accepted)
            {
                if (TryParseHelper.TryParseString(response.StatusDescription) != "")
                    UpdateResponseErrorMessage("Response Status: " + response.StatusDescription + " - " + HTTPStatusCodeRepository.GetHTTPStatusCodeDesc(response.StatusCode));
            }
        }

        private void LogClickatellAPIError(IRestResponse response)
        {
            try
            {
                // Content is parsed only as a JSON object. A non-JSON body, such as an HTML error
                // page, throws and is reported through the catch instead of escaping.
                if(TryParseHelper.TryParseString(response.Content) != "")
                {
                    JToken errorToken = JObject.Parse(response.Content)["error"];

                    if(errorToken != null)
                    {
                        ErrorDataModel responseError = JsonConvert.DeserializeObject<ErrorDataModel>(errorToken.ToString());

                        if (responseError != null)
                        {
                            UpdateResponseErrorMessage("Clickatell API Error: " + responseError.ErrorCode + " - " + responseError.ErrorDescription);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UpdateResponseErrorMessage("Clickatell API Response Error Deserialization Failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Joins parts with "; ". For example, adding "A" and then "B" gives "A; B", and the first
        /// part gets no leading separator.
        /// </summary>
        private void UpdateResponseErrorMessage(string errorText)
        {
            if (TryParseHelper.TryParseString(_requestError) != "")
                _requestError += "; ";

            _requestError += errorText;
        }

        /// <summary>
        /// Failure means a status other than 200 or 202, a transfer that did not complete, empty
        /// content, or a body with a top-level "error" key. A 200 body such as {"data":{...}}
        /// passes.
        /// </summary>
        private bool RequestFailed(IRestResponse response)
        {
            bool res = false;

            if (!(response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Accepted) || response.ResponseStatus != ResponseStatus.Completed)
            {
                res = true;
            }
            else
            {
                if(TryParseHelper.TryParseString(response.Content) != "")
                {
                    // Not guarded here: invalid JSON throws, and ExecuteRequest's catch records it
                    // as a Request Execution Error.
                    JToken errorToken = JObject.Parse(response.Content)["error"];

                    if(errorToken != null)
                        res = true;
                }
                else
                {
                    res = true;
                }
            }

            return res;
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Returns the response even on failure so callers can still read its content. It returns
        /// null only when BaseURL or AuthToken is empty or when Execute or the checks after it
        /// throw.
        /// </summary>
        public IRestResponse ExecuteRequest()
        {
            IRestResponse restResponse = null;
            RestClient client;
            RestRequest request;

                // The URL is checked before the token, so a helper missing both reports only the
                // missing URL.
                if (TryParseHelper.TryParseString(_baseURL).Length > 0)
                {
                    if (TryParseHelper.TryParseString(_authToken).Length > 0)
                    {
                        client = new RestClient(_baseURL);
                        request = PrepareRestRequest();

                        try
                        {
                            // Execute the request
                            restResponse = client.Execute(request);

                            // RestSharp's Execute reports HTTP error statuses and network failures
                            // through the response instead of throwing, so they are classified
                            // here.
                            if (RequestFailed(restResponse))
                                BuildResponseErrorMessage(restResponse);
                        }
                        catch (Exception ex)
                        {
                            _requestError = "Request Execution Error: " + ex.Message;
                        }
                        finally
                        {
                            client = null;
                            request = null;
                        }
                    }
                    else
                    {
                        _requestError = "No Authentication Token provided.";
                    }
                }
                else
                {
                    _requestError = "No API Base URL Specified.";
                }

            return restResponse;
        }

        /// <summary>
        /// Parameters are kept in the order added, and duplicates are not filtered. They are only
        /// sent on GET requests.
        /// </summary>
        public void AddURLParameter(string name, string value, ParameterType paramType)
        {
            if (_urlParams == null)
                _urlParams = new List<URLParameter>();

            _urlParams.Add(new URLParameter { ParamName = name, ParamValue = value, RestParamType = paramType });
        }

        /// <summary>
        /// True when LastRequestError is not empty; a helper that has not executed yet reports
        /// false.
        /// </summary>
        public bool RequestErrorOccurred()
        {
            return (TryParseHelper.TryParseString(_requestError) != "");
        }

        #endregion

        #region Properties

        public string BaseURL
        {
            get { return _baseURL; }
            set { _baseURL = value; }
        }

        public string LastRequestError
        {
            get { return _requestError; }
        }

        public string AuthToken
        {
            get { return _authToken; }
            set { _authToken = value; }
        }

        public DataFormat RequestFormat
        {
            get { return _requestFormat; }
            set { _requestFormat = value; }
        }

        public Method RequestMethod
        {
            get { return _requestMethod; }
            set { _requestMethod = value; }
        }

        public object JsonData
        {
            get { return _jsonData; }
            set { _jsonData = value; }
        }

        #endregion
    }
}
