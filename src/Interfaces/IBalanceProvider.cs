/*
 * Exposes BalanceProvider to late-bound COM clients through IDispatch. The fixed DispIds keep
 * member numbering stable for callers that bind by ID.
 */
namespace CalvoRia.Interfaces
{
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBalanceProvider
    {
        [System.Runtime.InteropServices.DispId(1)]
        float GetBalance();

        [System.Runtime.InteropServices.DispId(2)]
        bool BalanceErrorOccurred();

        [System.Runtime.InteropServices.DispId(3)]
        string AuthToken { get; set; }
        [System.Runtime.InteropServices.DispId(4)]
        string LastBalanceError { get; }
    }
}
