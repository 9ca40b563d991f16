/*
 * Looks up the names of a method's local variables in the .pdb file that sits beside an assembly,
 * using the unmanaged symbol reader through COM interop. GetLocalVariableNames gets a reader from
 * a symbol binder, asks it for the method by metadata token, and hands the method's root scope to
 * ReadLocalNameTable. ReadLocalNameTable walks the scope tree and fills one shared dictionary. The
 * private interfaces declare the COM vtables these calls go through, and each COM object obtained
 * along the way is released once the names are read.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace Reflector.CodeModel.Assembly
{
	internal partial class SymbolReader
	{
		/// <summary>
		/// No instances are created from outside the class.
		/// </summary>
		private SymbolReader()
		{
		}
		/// <summary>
		/// Returns a table that maps a local's first address field, boxed as an int, to its name.
		/// It returns null when location is null, when no .pdb exists beside the expanded path,
		/// when no reader is obtained, when the token has no symbol method, or when that method has
		/// no root scope. Binder failures other than the tolerated codes surface as a COMException
		/// or an InvalidOperationException.
		/// </summary>
		public static IDictionary GetLocalVariableNames(string location, int token)
		{
			IDictionary result = null;
			if (location != null)
			{
				location = EnvironmentVariable.ExpandEnvironmentVariables(location);
				// Only the existence of the .pdb is checked here, and the binder is still given
				// the assembly path itself. For example, C:\bin\a.dll is checked as C:\bin\a.pdb.
				string pdb = Path.ChangeExtension(location, ".pdb");
				if (File.Exists(pdb))
				{
					// All three start null, so the finally block and the later null check can tell
					// which COM objects were actually created.
					SymbolReader.ISymUnmanagedReader reader = null;
					SymbolReader.CorSymBinder binder = null;
					SymbolReader.CorSymBinder2 binder2 = null;
					try
					{
						// Passed as the importer argument, which the binder signature marshals as
						// IUnknown, so this managed object is handed over as a COM object.
						object import = new SymbolReader.MetaDataImport();
						// Holds the HRESULT returned by whichever binder call ran; 0 means
						// success.
						uint error = 0u;
						try
						{
							binder2 = new SymbolReader.CorSymBinder2();
							// Casting to the base interface picks its PreserveSig
							// GetReaderForFile, so a failure comes back as an HRESULT in error
							// instead of being thrown. The same-named member on
							// ISymUnmanagedBinder2 returns void.
							SymbolReader.ISymUnmanagedBinder2 iface = (SymbolReader.ISymUnmanagedBinder2)binder2;
							error = (uint)((SymbolReader.ISymUnmanagedBinder)iface).GetReaderForFile(import, location, null, out reader);
						}
						catch (COMException exception)
						{
							uint errorCode = (uint)exception.ErrorCode;
							// Only this one code switches to the older binder; any other COM
							// failure is rethrown unchanged.
							if (errorCode == 2147746065u)
							{
								binder = new SymbolReader.CorSymBinder();
								SymbolReader.ISymUnmanagedBinder iface2 = (SymbolReader.ISymUnmanagedBinder)binder;
								error = (uint)iface2.GetReaderForFile(import, location, null, out reader);
							}
							else
							{
								throw;
							}
						}
						// This code is reported as an out-of-date .pdb, not as a generic COM
						// error.
						if (error == 2154627092u && File.Exists(Path.ChangeExtension(location, ".pdb")))
						{
							throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The PDB file associated with '{0}' is out of date.", new object[]
							{
								location
							}));
						}
						// Both 0 and this second code let the method continue, so reader can still
						// be null past this point, which the check below allows for. Any other
						// code becomes a COMException that shows the code as eight hex digits,
						// e.g. 255 gives '000000FF'.
						if (error != 0u && error != 2154627077u)
						{
							throw new COMException(string.Format(CultureInfo.InvariantCulture, "Symbol Reader COM error '{0}'", new object[]
							{
								error.ToString("X8", CultureInfo.InvariantCulture)
							}));
						}
					}
					finally
					{
						// Binders are released whether or not a reader was obtained or an
						// exception was thrown. The reader outlives them and is released after the
						// lookup.
						if (binder != null)
						{
							Marshal.ReleaseComObject(binder);
							binder = null;
						}
						if (binder2 != null)
						{
							Marshal.ReleaseComObject(binder2);
							binder2 = null;
						}
					}
					if (reader != null)
					{
						SymbolReader.ISymUnmanagedMethod method = null;
						// The returned HRESULT is ignored. A missing method shows up only as
						// method staying null, which leaves result null.
						reader.GetMethod((uint)token, ref method);
						if (method != null)
						{
							SymbolReader.ISymUnmanagedScope scope = method.GetRootScope();
							if (scope != null)
							{
								// The table is created only once a root scope exists. Callers can
								// therefore tell no symbols (null) from a method with no named
								// locals (an empty table).
								result = new Hashtable();
								SymbolReader.ReadLocalNameTable(scope, result);
								// Released innermost first: scope, then method, then reader.
								Marshal.ReleaseComObject(scope);
							}
							Marshal.ReleaseComObject(method);
						}
						Marshal.ReleaseComObject(reader);
						reader = null;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Depth-first walk in which this scope's locals are written before each child scope is
		/// visited, so a child's name for the same key overwrites its parent's. Both lists use a
		/// size-then-fill pattern: one call gives the count, a second fills an array of that size.
		/// </summary>
		private static void ReadLocalNameTable(SymbolReader.ISymUnmanagedScope scope, IDictionary table)
		{
			uint count = scope.GetLocalCount();
			// GetLocals yields raw interface pointers rather than wrapped objects, so each one is
			// wrapped and released by hand below. A count of 0 gives an empty array and skips the
			// loop.
			IntPtr[] locals = new IntPtr[(int)count];
			scope.GetLocals((uint)locals.Length, out count, locals);
			int i = 0;
			// Bounded by the count returned from GetLocals, not by the array length.
			while ((long)i < (long)((ulong)count))
			{
				SymbolReader.ISymUnmanagedVariable variable = (SymbolReader.ISymUnmanagedVariable)Marshal.GetTypedObjectForIUnknown(locals[i], typeof(SymbolReader.ISymUnmanagedVariable));
				if (variable != null)
				{
					uint length = 0u;
					// A zero size with a null buffer only reports the needed length; the second
					// call fills a buffer of exactly that length.
					variable.GetName(0u, out length, null);
					char[] name = new char[length];
					variable.GetName((uint)name.Length, out length, name);
					// new char[1] holds a single '\0', so this strips NUL characters, such as a
					// terminator counted in length, from both ends of the name.
					string text = new string(name).Trim(new char[1]);
					// The first address field is the key. For example, a variable reporting 2 is
					// stored under the int 2, and any later variable with the same value replaces
					// it.
					int offset = (int)variable.GetAddressField1();
					table[offset] = text;
					Marshal.ReleaseComObject(variable);
				}
				// ReleaseComObject above frees the wrapper. This call separately drops the
				// reference held by the raw pointer in the array, and it runs even when wrapping
				// gave null.
				Marshal.Release(locals[i]);
				i++;
			}
			uint iKids = 0u;
			// Same size-then-fill pattern as for locals; the second call updates iKids before the
			// loop uses it.
			scope.GetChildren(0u, out iKids, null);
			IntPtr[] kids = new IntPtr[(int)iKids];
			scope.GetChildren(iKids, out iKids, kids);
			for (int j = 0; j < (int)iKids; j++)
			{
				SymbolReader.ISymUnmanagedScope scope2 = (SymbolReader.ISymUnmanagedScope)Marshal.GetTypedObjectForIUnknown(kids[j], typeof(SymbolReader.ISymUnmanagedScope));
				if (scope2 != null)
				{
					// The recursion passes the same table, so all nested scopes feed one
					// dictionary.
					SymbolReader.ReadLocalNameTable(scope2, table);
					Marshal.ReleaseComObject(scope2);
				}
				Marshal.Release(kids[j]);
			}
		}
		private class MetaDataImport : SymbolReader.IMetaDataImport
		{
			public MetaDataImport()
			{
			}
		}
		/// <summary>
		/// COM calls through these ComImport interfaces go by vtable slot, so the member order must
		/// match the unmanaged interface and must not be rearranged, even for members not called
		/// here.
		/// </summary>
		[Guid("aa544d42-28cb-11d3-bd22-0000f80849bd"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		private interface ISymUnmanagedBinder
		{
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetReaderForFile([MarshalAs(UnmanagedType.IUnknown)] object importer, string filename, string searchPath, out SymbolReader.ISymUnmanagedReader reader);
			int GetReaderForStream([MarshalAs(UnmanagedType.IUnknown)] object importer, [MarshalAs(UnmanagedType.IUnknown)] object stream, out SymbolReader.ISymUnmanagedReader reader);
		}
		/// <summary>
		/// .NET interop does not carry a base interface's slots into a derived ComImport interface.
		/// The base's two methods are therefore declared again here, first, to fill those slots
		/// ahead of GetReaderForFile2.
		/// </summary>
		[Guid("accee350-89af-4ccb-8b40-1c2c4c6f9434"), ComVisible(false), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
		private interface ISymUnmanagedBinder2 : SymbolReader.ISymUnmanagedBinder
		{
			void GetReaderForFile(IntPtr importer, [MarshalAs(UnmanagedType.LPWStr)] string filename, [MarshalAs(UnmanagedType.LPWStr)] string SearchPath, [MarshalAs(UnmanagedType.Interface)] out SymbolReader.ISymUnmanagedReader retVal);
			void GetReaderFromStream(IntPtr importer, IntPtr stream, [MarshalAs(UnmanagedType.Interface)] out SymbolReader.ISymUnmanagedReader retVal);
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetReaderForFile2([MarshalAs(UnmanagedType.IUnknown)] object importer, [MarshalAs(UnmanagedType.LPWStr)] string fileName, [MarshalAs(UnmanagedType.LPWStr)] string searchPath, int searchPolicy, [MarshalAs(UnmanagedType.Interface)] out SymbolReader.ISymUnmanagedReader pRetVal);
		}
		[Guid("40de4037-7c81-3e1e-b022-ae1abff2ca08"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
		private interface ISymUnmanagedDocument
		{
			void GetURL(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] char[] url);
			void GetDocumentType(out Guid retval);
			void GetLanguage(out Guid retval);
			void GetLanguageVendor(out Guid retval);
			void GetCheckSumAlgorithmId(out Guid retval);
			void GetCheckSum(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] byte[] data);
			uint FindClosestLine(uint line);
			bool HasEmbeddedSource();
			uint GetSourceLength();
			void GetSourceRange(uint startLine, uint startColumn, uint endLine, uint endColumn, uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 4)] byte[] source);
		}
		[Guid("b62b923c-b500-3158-a543-24f307a8b7e1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
		private interface ISymUnmanagedMethod
		{
			uint GetToken();
			uint GetSequencePointCount();
			SymbolReader.ISymUnmanagedScope GetRootScope();
			SymbolReader.ISymUnmanagedScope GetScopeFromOffset(uint offset);
			uint Getoffset(SymbolReader.ISymUnmanagedDocument document, uint line, uint column);
			void GetRanges(SymbolReader.ISymUnmanagedDocument document, uint line, uint column, uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] uint[] ranges);
			void GetParameters(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] SymbolReader.ISymUnmanagedVariable[] parms);
			IntPtr GetNamespace();
			bool GetSourceStartEnd([MarshalAs(UnmanagedType.LPArray, SizeConst = 2)] SymbolReader.ISymUnmanagedDocument[] docs, [MarshalAs(UnmanagedType.LPArray)] uint[] lines, [MarshalAs(UnmanagedType.LPArray)] uint[] columns);
			void GetSequencePoints(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] uint[] offsets, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.IUnknown, SizeParamIndex = 0)] IntPtr[] documents, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] uint[] lines, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] uint[] columns, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] uint[] endLines, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] uint[] endColumns);
		}
		[Guid("b4ce6286-2a6b-3712-a3b7-1ee1dad467b5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
		private interface ISymUnmanagedReader
		{
			SymbolReader.ISymUnmanagedDocument GetDocument(string url, ref Guid language, ref Guid languageVendor, ref Guid documentType);
			void GetDocuments(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] SymbolReader.ISymUnmanagedDocument[] docs);
			uint GetUserEntryPoint();
			/// <summary>
			/// PreserveSig, so a failed lookup is reported through the return value instead of an
			/// exception.
			/// </summary>
			[MethodImpl(MethodImplOptions.PreserveSig)]
			int GetMethod(uint token, ref SymbolReader.ISymUnmanagedMethod method);
			SymbolReader.ISymUnmanagedMethod GetMethodByVersion(uint token, int version);
			void GetVariables(uint parent, uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] SymbolReader.ISymUnmanagedVariable[] vars);
			void GetGlobalVariables(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] SymbolReader.ISymUnmanagedVariable[] vars);
			SymbolReader.ISymUnmanagedMethod GetMethodFromDocumentPosition(SymbolReader.ISymUnmanagedDocument document, uint line, uint column);
			void GetSymAttribute(uint parent, string name, ulong size, ref uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer);
			void GetNamespaces(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] namespaces);
			void Initialize([MarshalAs(UnmanagedType.IUnknown)] object importer, string filename, string searchPath, [MarshalAs(UnmanagedType.IUnknown)] object stream);
			void UpdateSymbolStore(string filename, [MarshalAs(UnmanagedType.IUnknown)] object stream);
			void ReplaceSymbolStore(string filename, [MarshalAs(UnmanagedType.IUnknown)] object stream);
			void GetSymbolStoreFileName(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] char[] name);
			void GetMethodsFromDocumentPosition(SymbolReader.ISymUnmanagedDocument document, uint line, uint column, uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] SymbolReader.ISymUnmanagedMethod[] retval);
			void GetDocumentVersion(SymbolReader.ISymUnmanagedDocument doc, out int version, out bool isLatest);
			void GetMethodVersion(SymbolReader.ISymUnmanagedMethod method, out int version);
		}
		/// <summary>
		/// GetChildren and GetLocals return raw IntPtr arrays, not wrapped interfaces, so callers
		/// wrap each pointer and release it themselves.
		/// </summary>
		[Guid("68005d0f-b8e0-3b01-84d5-a11a94154942"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
		private interface ISymUnmanagedScope
		{
			SymbolReader.ISymUnmanagedMethod GetMethod();
			SymbolReader.ISymUnmanagedScope GetParent();
			void GetChildren(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] children);
			uint GetStartOffset();
			uint GetEndOffset();
			uint GetLocalCount();
			void GetLocals(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] locals);
			void GetNamespaces(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] IntPtr[] namespaces);
		}
		[Guid("9f60eebe-2d9a-3f7c-bf58-80bc991c60bb"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
		private interface ISymUnmanagedVariable
		{
			/// <summary>
			/// Both size and length count characters. A size of 0 with a null buffer asks only for
			/// the length.
			/// </summary>
			void GetName(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] char[] name);
			uint GetAttributes();
			void GetSignature(uint size, out uint length, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] byte[] name);
			uint GetAddressKind();
			uint GetAddressField1();
			uint GetAddressField2();
			uint GetAddressField3();
			uint GetStartOffset();
			uint GetEndOffset();
		}
	}
}
