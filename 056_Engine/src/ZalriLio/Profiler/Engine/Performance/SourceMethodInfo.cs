using System.IO;
using System.Collections;
using System.ComponentModel;

namespace ZalriLio.Profiler.Engine.Performance
{
	/// <summary>
	/// Contains information about a method found in a source file.
	/// </summary>
	public sealed class SourceMethodInfo
	{
		private MethodRecord info;

		internal SourceMethodInfo( MethodRecord methodInfo )
		{
			info = methodInfo;
		}

		/// <summary>
		/// String identifier for this method.
		/// </summary>
		public string UniqueKey
		{
			get{return info.GetUniqueKey();}
		}
	
		/// <summary>
		/// The full path to the source file this method can be found on.
		/// </summary>
		public string FullPath
		{
			get{return info.GetFileName();}
		}
		
		/// <summary>
		/// The name of the source file this method can be found on.
		/// </summary>
		public string FileName
		{
			get{return Path.GetFileName(FullPath);}
		}

		/// <summary>
		/// First line this method can be found on in the source file.
		/// </summary>
		public int FirstLine 
		{
			get
			{
				// Any negative value, including the -1 default, means no override, and the
				// record's line is used.
				if (firstLine>=0)
					return firstLine;
				else
					return info.GetLineNumber();
			}
			set
			{
				firstLine=value;
			}
		}

		private int firstLine = -1;

		/// <summary>
		/// Human readable name of the method.
		/// </summary>
		public string DisplayName
		{
			get{return info.GetDisplayName();}
		}
		
		/// <summary>
		/// Fully qualified name of the method, including type information.
		/// </summary>
		public string FullyQualifiedName
		{
			get{return info.GetFullName();}
		}
		
		/// <summary>
		/// ToString overload, equivalent to <see cref="SourceMethodInfo.DisplayName"/>.
		/// </summary>
		public override string ToString()
		{
			return DisplayName;
		}
	}

	/// <summary>
	/// Holds all the methods found in a certain source file.
	/// </summary>
	public sealed class SourceMethodInfos : CollectionBase
	{
		private string fileName;
		/// <summary>
		/// Hashtable of method keys and corresponding method infos.
		/// Used for duplicate checking.
		/// </summary>
		private Hashtable methods = new Hashtable();

		/// <summary>
		/// Constructs the list given the source file name,
		/// </summary>
		/// <param name="fileName"></param>
		public SourceMethodInfos( string fileName )
		{
			this.fileName = fileName;
		}
	
		/// <summary>
		/// Full path to the source file
		/// </summary>
		public string FileName
		{
			get{return fileName;}
		}
	
		/// <summary>
		/// Adds a method to this list.
		/// </summary>
		/// <param name="info"></param>
		public void Add( SourceMethodInfo info )
		{
			if (!methods.ContainsKey(info.UniqueKey))
			{
				methods.Add(info.UniqueKey,info);
				List.Add(info);
			}
		}

		/// <summary>
		/// Gets the method at the specified index.
		/// </summary>
		public SourceMethodInfo this[int index]
		{
			get{return (SourceMethodInfo)List[index];}
		}

		/// <summary>
		/// Gets the method matching a certain key.
		/// </summary>
		public SourceMethodInfo this[string uniqueKey]
		{
			// Returns null for an unknown key.
			get{return (SourceMethodInfo)methods[uniqueKey];}
		}

	}
}
