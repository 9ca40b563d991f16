using System.Runtime.InteropServices;
namespace Reflector.CodeModel.Assembly
{
	/// <summary>
	/// The rest of SymbolReader: the metadata import interface handed to the binder and the two
	/// symbol binder classes (corsym.h: CLSID_CorSymBinder_SxS, then the older CLSID_CorSymBinder).
	/// </summary>
	internal partial class SymbolReader
	{
		[Guid("7dac8207-d3ae-4c75-9b67-92801a497d44"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComVisible(true)]
		private interface IMetaDataImport
		{
		}
		[Guid("aa544d41-28cb-11d3-bd22-0000f80849bd"), ComImport]
		private class CorSymBinder
		{
		}
		[Guid("0a29ff9e-7f9c-4437-8b11-f424491e3931"), ComImport]
		private class CorSymBinder2
		{
		}
	}
}
