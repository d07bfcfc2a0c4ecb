/*
 * Exposes SMSProvider to COM through IDispatch: set AuthToken, call SendSMS, then check
 * SMSErrorOccurred and LastSMSError. SendSMS returns the concrete SMSMessageDataModel for the
 * single recipient.
 */
using CalvoRia.Classes;

namespace CalvoRia.Interfaces
{
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISMSProvider
    {
        [System.Runtime.InteropServices.DispId(1)]
        SMSMessageDataModel SendSMS(string cellNumber, string message);

        [System.Runtime.InteropServices.DispId(2)]
        bool SMSErrorOccurred();

        [System.Runtime.InteropServices.DispId(3)]
        string AuthToken { get; set; }
        [System.Runtime.InteropServices.DispId(4)]
        string LastSMSError { get; }
    }
}
