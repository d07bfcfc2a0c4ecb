/*
 * Shows a caller's part of both jobs, as a COM caller would do it through IBalanceProvider and
 * ISMSProvider: prints the balance, sends one text to one number, prints the gateway's verdict,
 * then the balance again. Usage: mono Example.exe <token> <cell number> <text>
 */
using System;

using CalvoRia.Classes;
using CalvoRia.Interfaces;

namespace Example
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: mono Example.exe <token> <cell number> <text>");
                return 1;
            }

            IBalanceProvider balanceProvider = new BalanceProvider();
            balanceProvider.AuthToken = args[0];

            ISMSProvider smsProvider = new SMSProvider();
            smsProvider.AuthToken = args[0];

            PrintBalance(balanceProvider);

            SMSMessageDataModel result = smsProvider.SendSMS(args[1], args[2]);

            if (result != null)
            {
                Console.WriteLine("Accepted: " + result.Accepted);
                Console.WriteLine("CellNumber: " + result.CellNumber);
                Console.WriteLine("MessageID: " + result.MessageID);

                if (result.MessageError != null)
                    Console.WriteLine("MessageError: " + result.MessageError.ErrorCode + " - " + result.MessageError.ErrorDescription);
            }

            Console.WriteLine("SMSErrorOccurred: " + smsProvider.SMSErrorOccurred());
            Console.WriteLine("LastSMSError: " + smsProvider.LastSMSError);

            PrintBalance(balanceProvider);
            return 0;
        }

        static void PrintBalance(IBalanceProvider balanceProvider)
        {
            float balance = balanceProvider.GetBalance();

            if (balanceProvider.BalanceErrorOccurred())
                Console.WriteLine("Balance error: " + balanceProvider.LastBalanceError);
            else
                Console.WriteLine("Balance: " + balance);
        }
    }
}
