/*
 * Runs both jobs, checking the balance and sending one SMS, through BalanceProvider and
 * SMSProvider as a COM caller does, against the gateway stand-in from stubs/. Each test starts its
 * own stand-in on a free loopback port with a fresh credit and points the library at it through
 * CLICKATELL_API_BASE_URL; the tests of this class run one at a time.
 */
using System;
using System.Net;
using System.Net.Sockets;

using CalvoRia.Classes;
using CalvoRia.Interfaces;
using GatewayStub;

using Xunit;

namespace CalvoRia.Tests
{
    /// <summary>
    /// Each test gets its own Gateway with a credit of 100, because xUnit builds a new instance of
    /// this class for every test and calls Dispose after it. The Gateway charges each accepted
    /// number the parts its text needs and charges nothing for a refused request or number. The
    /// credit checks therefore compare the Balance helper's reading with CREDIT minus the parts
    /// expected.
    /// </summary>
    public class ProviderTests : IDisposable
    {
        #region Members

        const string TOKEN = "test-token";
        /// <summary>
        /// A float, because GetBalance returns float. It is cast to decimal for the Gateway, and
        /// whole values such as 100 - 3 = 97 compare exactly.
        /// </summary>
        const float CREDIT = 100;

        private Gateway _gateway;

        #endregion

        #region Constructor

        public ProviderTests()
        {
            // Binding port 0 lets the system pick a free loopback port. Stopping the finder
            // releases that port so the Gateway's HttpListener can bind it.
            TcpListener portFinder = new TcpListener(IPAddress.Loopback, 0);
            portFinder.Start();
            int port = ((IPEndPoint)portFinder.LocalEndpoint).Port;
            portFinder.Stop();

            _gateway = new Gateway(port, TOKEN, (decimal)CREDIT);
            _gateway.Start();
            // The variable is set for the whole process on every run, because each test's port
            // differs. The value ends in "/rest/" like the Gateway's prefix, so "account/balance"
            // and "message" resolve under it.
            Environment.SetEnvironmentVariable("CLICKATELL_API_BASE_URL", "http://127.0.0.1:" + port + "/rest/");
        }

        public void Dispose()
        {
            // Closing the listener makes the waiting GetContext in Serve throw, which ends the
            // background thread.
            _gateway.Stop();
        }

        #endregion

        #region Jobs

        [Fact]
        public void GetBalance_ReadsTheAccountsCredit()
        {
            IBalanceProvider balanceProvider = new BalanceProvider();
            balanceProvider.AuthToken = TOKEN;

            Assert.Equal(CREDIT, balanceProvider.GetBalance());
            Assert.False(balanceProvider.BalanceErrorOccurred(), balanceProvider.LastBalanceError);
        }

        [Fact]
        public void SendSMS_IsAcceptedWithAMessageIDAndCostsOneCredit()
        {
            ISMSProvider smsProvider = new SMSProvider();
            smsProvider.AuthToken = TOKEN;

            SMSMessageDataModel result = smsProvider.SendSMS("27821234567", "Hello");

            Assert.False(smsProvider.SMSErrorOccurred(), smsProvider.LastSMSError);
            Assert.True(result.Accepted);
            Assert.Equal("27821234567", result.CellNumber);
            Assert.False(string.IsNullOrEmpty(result.MessageID));
            Assert.Null(result.MessageError);
            // "Hello" is 5 characters, at most 160, so it is one part for one number and the
            // credit goes from 100 to 99.
            Assert.Equal(CREDIT - 1, Balance());
        }

        #endregion

        #region Rules

        [Fact]
        public void SendSMS_RewritesALocalNumberInInternationalForm()
        {
            SMSMessageDataModel result = Provider().SendSMS("082 123 4567", "Hello");

            Assert.True(result.Accepted);
            // The Gateway refuses spaces and a leading 0 with code 6. Acceptance under 27821234567
            // therefore shows that the number was rewritten before it was sent.
            Assert.Equal("27821234567", result.CellNumber);
        }

        /// <summary>
        /// The stand-in refuses a text that needs more parts than maxMessageParts allows, so an
        /// accepted text shows that the library asked for enough parts, and the credit shows how
        /// many were charged.
        /// </summary>
        [Theory]
        [InlineData(200, 2)]
        [InlineData(400, 3)]
        public void SendSMS_AsksForTheMessagePartsTheTextNeeds(int length, int parts)
        {
            ISMSProvider smsProvider = Provider();

            // The Gateway counts parts as (length + 152) / 153 over 160 characters: 200 gives 352
            // / 153 = 2, and 400 gives 552 / 153 = 3. Without maxMessageParts it allows only 1
            // part and refuses with code 5.
            SMSMessageDataModel result = smsProvider.SendSMS("27821234567", new string('a', length));

            Assert.False(smsProvider.SMSErrorOccurred(), smsProvider.LastSMSError);
            Assert.True(result.Accepted);
            Assert.Equal(CREDIT - parts, Balance());
        }

        [Fact]
        public void NoToken_IsReportedAsTheHelpersError()
        {
            IBalanceProvider balanceProvider = new BalanceProvider();
            ISMSProvider smsProvider = new SMSProvider();

            // No Gateway error appears here, only the library's own message, and the balance reads
            // as 0.
            Assert.Equal(0, balanceProvider.GetBalance());
            Assert.Equal("No Authentication Token provided.", balanceProvider.LastBalanceError);

            Assert.Null(smsProvider.SendSMS("27821234567", "Hello"));
            Assert.True(smsProvider.SMSErrorOccurred());
            Assert.Equal("No Authentication Token provided.", smsProvider.LastSMSError);
        }

        /// <summary>
        /// A COM caller keeps one object, so the next call that succeeds must clear the error.
        /// </summary>
        [Fact]
        public void WrongToken_IsReportedWithTheGatewaysError_ThenClearedByTheNextGoodCall()
        {
            // The string joins the HTTP status, a library explanation, and code 1 with the
            // description from the Gateway's 401 reply.
            const string expected = "Response Status: Unauthorized - Request Authentication failed. Please ensure that a valid Authentication Token has been created and/or verify your Clickatell IP Lockdown settings; Clickatell API Error: 1 - Authentication failed: the Bearer token is missing or not valid";

            IBalanceProvider balanceProvider = new BalanceProvider();
            balanceProvider.AuthToken = "wrong";
            ISMSProvider smsProvider = new SMSProvider();
            smsProvider.AuthToken = "wrong";

            Assert.Equal(0, balanceProvider.GetBalance());
            Assert.True(balanceProvider.BalanceErrorOccurred());
            Assert.Equal(expected, balanceProvider.LastBalanceError);

            Assert.Null(smsProvider.SendSMS("27821234567", "Hello"));
            Assert.True(smsProvider.SMSErrorOccurred());
            Assert.Equal(expected, smsProvider.LastSMSError);

            // The same objects are reused. The credit is still 100 because the refused send
            // charged nothing.
            balanceProvider.AuthToken = TOKEN;
            smsProvider.AuthToken = TOKEN;

            Assert.Equal(CREDIT, balanceProvider.GetBalance());
            Assert.False(balanceProvider.BalanceErrorOccurred(), balanceProvider.LastBalanceError);

            Assert.True(smsProvider.SendSMS("27821234567", "Hello").Accepted);
            Assert.False(smsProvider.SMSErrorOccurred(), smsProvider.LastSMSError);
        }

        [Theory]
        [InlineData("+27821234567")]
        [InlineData("")]
        public void SendSMS_ARefusedNumberComesBackNotAccepted(string cellNumber)
        {
            ISMSProvider smsProvider = Provider();

            // "+27821234567" fails the digits-only check on '+', and "" fails the empty check.
            // Both come back per number with code 6 and status 400.
            SMSMessageDataModel result = smsProvider.SendSMS(cellNumber, "Hello");

            Assert.False(result.Accepted);
            // The Gateway sends the code as a JSON number, but the model's ErrorCode is compared
            // as the string "6".
            Assert.Equal("6", result.MessageError.ErrorCode);
            Assert.False(string.IsNullOrEmpty(result.MessageError.ErrorDescription));
            Assert.True(smsProvider.SMSErrorOccurred());
            Assert.Equal(CREDIT, Balance());
        }

        #endregion

        #region Helpers

        ISMSProvider Provider()
        {
            return new SMSProvider() { AuthToken = TOKEN };
        }

        float Balance()
        {
            // A fresh provider on each call keeps the reading apart from the provider under test.
            return new BalanceProvider() { AuthToken = TOKEN }.GetBalance();
        }

        #endregion
    }
}
