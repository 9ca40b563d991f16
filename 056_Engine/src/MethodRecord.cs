using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Performance;

internal class MethodRecord
{
	readonly bool _isInstrumented;

    // The name of this method, rebuilt from the parts of the raw name
    readonly string _fullName;

    // The "internal" id assigned to this method
    readonly ulong _id = ulong.MaxValue;

    // breakup of the raw name
    readonly string _returnType;
    readonly string _nameSpace;
    readonly string _className;
    internal readonly string methodName;
    internal readonly string signature;

    LineInfos _lineInfos = null;

    // The specific raw name this method was given
    internal string rawName;

    internal INameResolver nameResolver;

    private string _uniqueKey = null;

    internal ulong moduleId = ulong.MaxValue;
    internal ulong assemblyId = ulong.MaxValue;
    internal ulong appDomainId = ulong.MaxValue;

    /// <summary>
    /// The set of possible paths that this method might contain within it's bodies.
    /// </summary>
    private FileInfos fileInfos = new FileInfos();

    public static MethodRecord CreateMethod(ulong ID, string rawName, bool isInstrumented)
	{
		MethodRecord mi = new MethodRecord(ID, rawName, isInstrumented);
		return mi;
	}

	private MethodRecord(ulong ID, string rawName, bool isInstrumented)
	{
		this._id = ID;
		this.rawName = rawName;
		this._isInstrumented = isInstrumented;

		if (isInstrumented)
		{
			_lineInfos = new LineInfos();
		}

        // The ¬-separated form needs at least five parts: return type, namespace, class, method
        // and signature.
        if (rawName.IndexOf('¬') != -1)
        {
            // Rebuilt name example: "void¬NS¬C¬M¬(int)" becomes "void NS.C.M(int)".
            string[] splits = this.rawName.Split("¬".ToCharArray());

            this._returnType = splits[0];
            this._nameSpace = splits[1];
            this._className = splits[2];
            this.methodName = splits[3];
            this.signature = splits[4];

            this._fullName = this._returnType + " ";
            if ((this._nameSpace.Length != 0))
            {
                this._fullName = this._fullName + this._nameSpace + ".";
            }
            if ((this._className.Length != 0))
            {
                this._fullName = this._fullName + this._className + ".";
            }

            this._fullName = this._fullName + this.methodName + this.signature;
		}
		else
		{
            this._fullName = rawName;
			int firstSpace = _fullName.IndexOf(' ');
			// Throws when the name has no space or no '('.
			this._returnType = _fullName.Substring(0, firstSpace);

			string remainingName = _fullName.Substring(firstSpace + 1);
			int firstBracket = remainingName.IndexOf('(');
			this.signature = remainingName.Substring(firstBracket);

			remainingName = remainingName.Substring(0, firstBracket);

			int lastFullStop = remainingName.LastIndexOf('.');
			// For "void NS.C..ctor()" the name part is "NS.C..ctor"; the method name becomes
			// ".ctor" and the class part "NS.C".
			if ((lastFullStop > 0) && (remainingName[lastFullStop - 1] == '.'))
			{
				// Here rawName contains two adjacent full stops.  This will be due to
				// a weird .NET naming such as:
				// .ctor
				this.methodName = remainingName.Substring(lastFullStop);
				remainingName = remainingName.Substring(0, lastFullStop - 1);
			}
			else if (lastFullStop > 0)
			{
				this.methodName = remainingName.Substring(lastFullStop + 1);
				remainingName = remainingName.Substring(0, lastFullStop);
			}
			else
			{
				this.methodName = remainingName;
				remainingName = "";
			}

			// A name part without a dot is taken whole as the method name, leaving no class part.
			lastFullStop = remainingName.LastIndexOf('.');
			if (lastFullStop > 0)
			{
				this._className = remainingName.Substring(lastFullStop + 1);
				this._nameSpace = remainingName.Substring(0, lastFullStop);
			}
			else
			{
				this._className = remainingName;
				this._nameSpace = ("");
			}
		}
	}

    /// <summary>
    /// A shortened version of the fully qualified name (i.e. SomeType.DoStuff(Some, Args))
    /// </summary>
    public string GetDisplayName()
	{
        if (this._className.Length != 0)
        {
            return string.Format("{0}.{1}{2}", this._className, this.methodName, this.signature);
        }

		return string.Format("{0}{1}", this.methodName, this.signature);
	}

    /// <summary>
    /// The first file registered for this method, or null if there is none.
    /// </summary>
    public FileInfo GetPrimaryFile()
    {
        if (fileInfos.Count == 0)
        {
            return null;
        }

        return fileInfos[0];
    }

    /// <summary>
    /// Returns the file info for the file path.
    /// </summary>
    /// <param name="filePath">File path for which to search.</param>
    /// <returns>FileInfo if present, null otherwise.</returns>
    public FileInfo FindFileInfo(string filePath)
    {
        foreach (FileInfo info in this.fileInfos)
        {
            if (info.FileName.ToLower() == filePath.ToLower())
            {
                return info;
            }
        }

        return null;
    }

    /// <summary>
    /// The first line number that the method appears on.
    /// </summary>
    public int GetLineNumber()
    {
        // Throws when there are no line infos, e.g. for a method that is not instrumented.
        return this._lineInfos[0].StartCodeLine;
    }

    /// <summary>
    /// The path of the program including the file that this method was declared in
    /// i.e. c:\Inetpub\wwwroot\aspstress\Default.aspx.cs
    /// </summary>
    public string GetFileName()
    {
        if (this.fileInfos.Count == 0)
        {
            return string.Empty;
        }

        return this.fileInfos[0].FileName;
    }

    /// <summary>
    /// The id assigned to this method.
    /// </summary>
    public ulong GetId()
    {
        return this._id;
    }

    /// <summary>
    /// The name of the method built from its parts.
    /// </summary>
    public string GetFullName()
    {
        return this._fullName;
    }

    /// <summary>
    /// True if the method is explicit instrumented, false otherwise.
    /// </summary>
    public bool IsInstrumented()
    {
        return this._isInstrumented;
    }

    /// <summary>
    /// The name of the AppDomain that this method and type live in
    /// </summary>
    public string ResolveAppDomainName()
    {
        // nameResolver must be set before any Resolve method is called.
        return this.nameResolver.GetAppDomainName(this.appDomainId);
    }

    public string ResolveAssemblyName()
    {
        return this.nameResolver.GetAssemblyName(this.assemblyId);
    }

    public string ResolveModuleName()
    {
        return this.nameResolver.GetModuleName(this.assemblyId, this.moduleId);
    }

    public string ResolveModuleMvid()
    {
        return this.nameResolver.GetModuleMVID(this.assemblyId, this.moduleId);
    }

    /// <summary>
    /// The fully qualified name for this method using it's module.
    /// </summary>
    public string GetUniqueKey()
    {
        // Built once and cached; the lock stops two threads from building it at the same time.
        lock (this)
        {
            if (this._uniqueKey == null)
            {
                this._uniqueKey = string.Format("{0}¬{1}¬{2}", this.ResolveAssemblyName(), this.GetFullName(), this.ResolveModuleMvid());
            }

            return this._uniqueKey;
        }
    }

    /* LineCode Methods */
    public LineInfos GetLineInfos()
    {
        return this._lineInfos;
    }

    public void SetLineInfos(LineInfos value)
    {
        this._lineInfos = value;
    }

    /// <summary>
    /// Retrieve the set of filenames possible for this method.
    /// </summary>
    public string[] GetFileNames()
    {
        string[] names = new string[this.fileInfos.Count];
        for (int i = 0; i < this.fileInfos.Count; i++)
        {
            names[i] = this.fileInfos[i].FileName;
        }

        return names;
    }

    /// <summary>
    /// Adds a file with its hash info to the method
    /// </summary>
    public void AddFile(string fileName, FileHash fileHash)
    {
        this.fileInfos.Add(new FileInfo(fileName, fileHash));
    }

    /// <summary>
    /// The portion of the name prior to the first space.
    /// </summary>
    public string GetReturnType()
    {
        return this._returnType;
    }

    /// <summary>
    /// the portion of the name appearing between the fullstops (i.e. System.Web) 
    /// would be the NameSpace value
    /// </summary>
    public string GetNamespace()
    {
        return this._nameSpace;
    }

    /// <summary>
    /// The portion of the name appearing prior to the method name - i.e. in 
    /// the example System.Web.UI.Page.IsPostBack the class name is Page
    /// </summary>
    public string GetClassName()
    {
        return this._className;
    }

    /// <summary>
    /// All of the files that are registered to this method.
    /// </summary>
    public FileInfos GetFiles()
    {
        return this.fileInfos;
    }

    public void SetFiles(FileInfos value)
    {
        this.fileInfos = value;
    }
}
