/*
 * Lets COM clients read a gateway error's code, description and documentation link through
 * IDispatch, using fixed dispatch IDs 1 to 3.
 */
namespace CalvoRia.Interfaces
{
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface IErrorDataModel
    {
        [System.Runtime.InteropServices.DispId(1)]
        string ErrorCode { get; set; }
        [System.Runtime.InteropServices.DispId(2)]
        string ErrorDescription { get; set; }
        [System.Runtime.InteropServices.DispId(3)]
        string DocumentationLink { get; set; }
    }
}
