/*
 * Stand-in for the SMS gateway's REST API, which can't be reached from here; it is not the real
 * service. It listens on a loopback port under "/rest/" and serves the two calls the library
 * makes: GET account/balance and POST message. Every request must carry "Authorization: Bearer
 * <token>". The credit is kept in memory for as long as the program runs, and each accepted
 * number costs the message parts its text needs. Start it with:
 *   mono GatewayStub.exe <port> <token> <credit>
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GatewayStub
{
    public class Gateway
    {
        #region Members

        /// <summary>
        /// A single SMS holds 160 characters; once a text is split, each part holds 153.
        /// </summary>
        const int MSG_MAX_LENGTH = 160;
        const int MSG_PART_LENGTH = 153;

        private HttpListener _listener;
        private string _authToken;
        private decimal _credit;

        #endregion

        #region Constructor

        public Gateway(int port, string authToken, decimal credit)
        {
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/rest/");
            _authToken = authToken;
            _credit = credit;
        }

        #endregion

        #region Functions

        public static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: mono GatewayStub.exe <port> <token> <credit>");
                return 1;
            }

            new Gateway(int.Parse(args[0]), args[1], decimal.Parse(args[2], CultureInfo.InvariantCulture)).Start();
            Console.WriteLine("Gateway stand-in listening on http://127.0.0.1:" + args[0] + "/rest/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Starts listening and answers requests one at a time on a background thread.
        /// </summary>
        public void Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        #endregion

        #region Private Functions

        void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;

                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // Stop closes the listener under a waiting GetContext.
                    break;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    // A client that went away, or a request the listener has already answered
                    // itself (such as a POST with no length), must not stop the server.
                    Console.Error.WriteLine("Request not answered: " + ex.Message);
                }
            }
        }

        void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string resource = request.Url.AbsolutePath.Substring("/rest/".Length);
            int status;
            JObject reply;

            if (request.Headers["Authorization"] != "Bearer " + _authToken)
            {
                status = 401;
                reply = ErrorReply(1, "Authentication failed: the Bearer token is missing or not valid");
            }
            else if (resource != "account/balance" && resource != "message")
            {
                status = 404;
                reply = ErrorReply(8, "No such resource: " + resource);
            }
            else if (request.HttpMethod != (resource == "message" ? "POST" : "GET"))
            {
                status = 405;
                reply = ErrorReply(9, request.HttpMethod + " is not allowed on " + resource);
            }
            else if (resource == "message")
            {
                using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
                    reply = SendMessages(reader.ReadToEnd(), out status);
            }
            else
            {
                status = 200;
                reply = new JObject { ["data"] = new JObject { ["balance"] = _credit } };
            }

            byte[] content = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));

            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Answers a send request with one "data.message" entry per number. A refused request
        /// refuses every number in it; otherwise each number of digits only, not starting with 0,
        /// is accepted and charged the parts its text needs. Any refusal adds a top-level "error".
        /// </summary>
        JObject SendMessages(string body, out int status)
        {
            string text;
            List<string> numbers;
            int maxParts;

            try
            {
                JObject sms = JObject.Parse(body);

                text = (string)sms["text"] ?? "";
                numbers = sms["to"] != null ? sms["to"].ToObject<List<string>>() : new List<string>();
                maxParts = (int?)sms["maxMessageParts"] ?? 1;
            }
            catch (Exception ex)
            {
                status = 400;
                return ErrorReply(2, "The request body is not a valid message request: " + ex.Message);
            }

            if (numbers.Count == 0)
            {
                status = 400;
                return ErrorReply(3, "No recipient numbers given in \"to\"");
            }

            int parts = (text.Length <= MSG_MAX_LENGTH ? 1 : (text.Length + MSG_PART_LENGTH - 1) / MSG_PART_LENGTH);
            decimal cost = parts * numbers.Count(IsInternationalNumber);
            JObject requestError = null;
            status = 202;

            if (text == "")
            {
                status = 400;
                requestError = ErrorObject(4, "The message text is empty");
            }
            else if (parts > maxParts)
            {
                status = 400;
                requestError = ErrorObject(5, "The text needs " + parts + " message parts, more than maxMessageParts " + maxParts);
            }
            else if (cost > _credit)
            {
                status = 402;
                requestError = ErrorObject(7, "Not enough credit: " + cost + " needed, " + _credit + " left");
            }

            JArray messages = new JArray();
            JObject numberError = ErrorObject(6, "The number must be digits only in international form, with no leading 0");

            foreach (string number in numbers)
            {
                bool accepted = (requestError == null && IsInternationalNumber(number));

                if (accepted)
                    _credit -= parts;
                else if (requestError == null)
                    status = 400;

                messages.Add(new JObject
                {
                    ["accepted"] = accepted,
                    ["to"] = number,
                    ["apiMessageId"] = (accepted ? Guid.NewGuid().ToString("N") : null),
                    ["error"] = (accepted ? null : requestError ?? numberError)
                });
            }

            JObject reply = new JObject { ["data"] = new JObject { ["message"] = messages } };

            if (status != 202)
                reply["error"] = requestError ?? numberError;

            return reply;
        }

        static bool IsInternationalNumber(string number)
        {
            return (number != null && number != "" && number[0] != '0' && number.All(c => c >= '0' && c <= '9'));
        }

        static JObject ErrorObject(int code, string description)
        {
            return new JObject { ["code"] = code, ["description"] = description, ["documentation"] = "README.md, gateway stand-in" };
        }

        static JObject ErrorReply(int code, string description)
        {
            return new JObject { ["error"] = ErrorObject(code, description) };
        }

        #endregion
    }
}
