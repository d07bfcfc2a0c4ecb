/*
 * Gives COM clients IDispatch access to one send result. MessageError is typed as the concrete
 * ErrorDataModel, which COM callers reach through its IErrorDataModel interface.
 */
using CalvoRia.Classes;

namespace CalvoRia.Interfaces
{
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISMSMessageDataModel
    {
        [System.Runtime.InteropServices.DispId(1)]
        bool Accepted { get; set; }
        [System.Runtime.InteropServices.DispId(2)]
        string CellNumber { get; set; }
        [System.Runtime.InteropServices.DispId(3)]
        string MessageID { get; set; }
        [System.Runtime.InteropServices.DispId(4)]
        ErrorDataModel MessageError { get; set; }
    }
}
