/*
 * Reads the symbol selected in a Visual Studio navigation tool, obtained lazily as a COM service
 * from the DTE object. Initialize runs in the constructor and again before each node query, so a
 * failed lookup is retried. GetSelectedNodes walks the first selected symbol's canonical nodes.
 * GetCurrentFilePath and BuildSymbolName consume these nodes, and the latter passes the resulting
 * name to DocUrlBuilder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using App.Resources;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.Reflector.Addin.Engine;

namespace AssemblyCaching
{
	internal class NavigationSymbolResolver
	{
		/// <summary>
		/// Node types are compared by exact value, so a combination of flags falls to the default
		/// case in BuildSymbolName and throws.
		/// </summary>
		[Flags]
		private enum NavNodeKind : uint
		{
			Type = 2u,
			Namespace = 4u,
			Member = 8u,
			File = 16u
		}

		private readonly DTE2 dte;

		private IVsNavigationTool navigationTool;

		private bool initialized;

		public NavigationSymbolResolver(DTE2 dte)
		{
			this.dte = dte;
			Initialize();
		}

		private void Initialize()
		{
			if (initialized)
				return;
			// Any of the caught exceptions leaves initialized false, so the next call tries again
			// and navigationTool stays null until then.
			try
			{
				var serviceProvider = (IComServiceProvider) dte;
				Guid guid = new Guid(StringTable2.ReadFragment235686Len72());
				IntPtr servicePointer;
				// The same GUID is passed as both the service id and the interface id.
				serviceProvider.QueryService(ref guid, ref guid, out servicePointer);
				if (servicePointer == IntPtr.Zero)
				{
					throw new ApplicationException(StringTable2.ReadFragment234756Len86());
				}
				navigationTool = Marshal.GetObjectForIUnknown(servicePointer) as IVsNavigationTool;
				initialized = true;
			}
			catch (COMException)
			{
			}
			catch (IOException)
			{
			}
			catch (ApplicationException)
			{
			}
		}

		/// <summary>
		/// Errors from the enumerator or from a single window are swallowed, and the scan carries
		/// on with the next window.
		/// </summary>
		public bool IsSourceWindowVisible()
		{
			IEnumerator enumerator = dte.Windows.GetEnumerator();
			while (true)
			{
				try
				{
					if (!enumerator.MoveNext())
					{
						break;
					}
					var window = (Window) enumerator.Current;
					try
					{
						if (window.ObjectKind == StringTable2.ReadFragment175770Len76() && window.Visible)
						{
							return true;
						}
					}
					catch (NotImplementedException)
					{
					}
					catch (InvalidCastException)
					{
					}
				}
				catch (InvalidCastException)
				{
				}
				catch (COMException)
				{
				}
			}
			return false;
		}

		public string GetCurrentFilePath()
		{
			string result = null;
			foreach (IVsNavInfoNode vsNavInfoNode in GetSelectedNodes())
			{
				vsNavInfoNode.get_Type(out uint type);
				vsNavInfoNode.get_Name(out string text);

				if (type == (uint)NavNodeKind.File && Path.IsPathRooted(text) && File.Exists(text))
				{
					result = text;
					break;
				}
			}
			return result;
		}

		[SpecialName]
		private IEnumerable<IVsNavInfoNode> GetSelectedNodes()
		{
			Initialize();
			if (navigationTool == null)
			{
				return new List<IVsNavInfoNode>();
			}
			navigationTool.GetSelectedSymbols(out IVsSelectedSymbols symbols);
			// Only the first selected symbol is used.
			symbols.GetItem(0u, out IVsSelectedSymbol item);

			if (item == null)
			{
				return new List<IVsNavInfoNode>();
			}
			item.GetNavInfo(out IVsNavInfo navInfo);
			navInfo.EnumCanonicalNodes(out IVsEnumNavInfoNodes nodeEnumerator);
			if (nodeEnumerator == null)
			{
				return new List<IVsNavInfoNode>();
			}
			return EnumerateNodes(nodeEnumerator);
		}

		/// <summary>
		/// Builds a name from the fixed start string: namespaces end in '/', types in '.', files in
		/// their name plus '/', and members are appended bare. It returns null when there are no
		/// nodes or the last node is a type.
		/// </summary>
		public string BuildSymbolName()
		{
			var stringBuilder = new StringBuilder(StringTable2.ReadFragment44344Len14());
			bool firstItemIsPath = false;
			NavNodeKind previousKind = NavNodeKind.Type;
			int pathEndIndex = 0;
			IEnumerable<IVsNavInfoNode> enumerable = GetSelectedNodes();
			if (enumerable == null)
			{
				return null;
			}
			foreach (IVsNavInfoNode vsNavInfoNode in enumerable)
			{
				vsNavInfoNode.get_Type(out uint rawType);
				vsNavInfoNode.get_Name(out string text);

				var kind = (NavNodeKind) rawType;
				switch (kind)
				{
				case NavNodeKind.Type:
					stringBuilder.Append(text);
					stringBuilder.Append('.');
					break;
				case NavNodeKind.Namespace:
					// Joins consecutive namespaces with '.', so System then IO gives 'System.IO/'.
					if (stringBuilder[stringBuilder.Length - 1] == '/' && previousKind == NavNodeKind.Namespace)
					{
						stringBuilder[stringBuilder.Length - 1] = '.';
					}
					stringBuilder.Append(text);
					stringBuilder.Append('/');
					break;
				case NavNodeKind.Member:
					stringBuilder.Append(text);
					break;
				case NavNodeKind.File:
				{
					// A second file node trims the previous pathEndIndex characters, which is the
					// earlier file segment when it was the last thing appended. It then marks the
					// name as starting with a path.
					if (pathEndIndex > 0)
					{
						stringBuilder.Length -= pathEndIndex;
						firstItemIsPath = true;
					}
					string fileName;
					if (Path.IsPathRooted(text))
					{
						fileName = Path.GetFileNameWithoutExtension(text);
					}
					else
					{
						fileName = text;
					}
					stringBuilder.Append(fileName);
					stringBuilder.Append('/');
					pathEndIndex = fileName.Length + 1;
					break;
				}
				default:
					throw new IndexOutOfRangeException(StringTable2.ReadFragment233242Len86() + rawType);
				}
				previousKind = kind;
			}
			if (previousKind == NavNodeKind.Type)
			{
				return null;
			}
			return new DocUrlBuilder(firstItemIsPath).GetDocUrl(stringBuilder.ToString());
		}

		/// <summary>
		/// Lazy iterator: it resets the COM enumerator and fetches one node per step until a fetch
		/// returns zero.
		/// </summary>
		private static IEnumerable<IVsNavInfoNode> EnumerateNodes(IVsEnumNavInfoNodes source)
		{
			source.Reset();
			uint fetchedCount;
			do
			{
				var buffer = new IVsNavInfoNode[1];
				source.Next(1u, buffer, out fetchedCount);
				if (fetchedCount > 0u)
				{
					yield return buffer[0];
				}
			}
			while (fetchedCount > 0u);
		}
	}
}
