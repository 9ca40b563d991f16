/*
 * Data holders for a results tree. ResultsNode pairs an IProfilerResults with an id, a parent id,
 * a display name and an image kind. ThreadResultsNode narrows a node to one CLR thread or to all
 * threads, and ResultsNodeCollection stores nodes and finds one by its results object.
 */
using System;
using ZalriLio.Profiler.Engine;

internal class ResultsNode
{
	#region Member variables

	private int id;
	private int parentID;
	private string text;
	private int images;
	private Guid guid;
	private IProfilerResults results;

	#endregion

	public static string BuildDisplayName(IProfilerResults results)
	{
		// For example, description "Demo" and file "C:\runs\first.dat" give "Demo <created time>
		// first". An empty FileName puts "*" where the name would go.
		string caption = results.Project.Description + " "+results.CreatedTime.ToString()+" ";
		if (results.FileName.Length==0)
			caption+="*";
		else
			caption+=System.IO.Path.GetFileNameWithoutExtension(results.FileName);

		return caption;
	}
	public ResultsNode(IProfilerResults results, int ID, int parentID)
	{
		this.text = BuildDisplayName(results);// create a results string
		id = ID;
		this.parentID = parentID;
		this.guid =results.Guid;
		this.results = results;
		// Kind is 0 for timeline results and 1 for any other type; ThreadResultsNode sets it to 2.
		if (results.Type==ProfilerResultsType.Timeline)
			images = 0;
		else
			images = 1;
	}

	public IProfilerResults Results
	{
		get
		{
			return results;
		}
	}
	public Guid Guid
	{
		get { return guid; }
	}
	#region public properties

	public int Id
	{
		get { return  id; }
		set { id=value; }
	}
	public int ParentId
	{
		get { return parentID; }
	}
	public int Kind
	{
		get { return images; }
		set { images=value; }
	}
	public string DisplayName
	{
		get { return text; }
		set { text = value; }
	}
	#endregion
}
internal sealed class ThreadResultsNode : ResultsNode
{
	/// <summary>
	/// -1 stands for all threads, and IsAllThreads tests for it.
	/// </summary>
	private int fixedThreadID=-1;

	public ThreadResultsNode(IProfilerResults results, int ID, int parentID, int threadID) : base (results, ID, parentID)
	{
		fixedThreadID=threadID;
		// The base constructor has already set a kind and name from the results; both are
		// overwritten here.
		this.Kind=2;
		if (threadID==-1)
			this.DisplayName="All Threads";
		else
			this.DisplayName="CLR Thread "+threadID;
	}
	public int FixedThreadID
	{
		get
		{
			return fixedThreadID;
		}
	}
	public bool IsAllThreads
	{
		get { return fixedThreadID==-1;}
	}
}

internal sealed class ResultsNodeCollection : System.Collections.CollectionBase
{
	public ResultsNodeCollection()
	{
	}

	#region public methods

	public void ClearAll()
	{
		Clear();
	}

	public void Add(ResultsNode result)
	{
		this.List.Add(result);
	}

	public ResultsNode this[int index]
	{
		get { return (ResultsNode)this.List[index]; }
	}

	/// <summary>
	/// Compares by reference, since == on an interface type compares references. Returns the first
	/// node holding that results object, or null.
	/// </summary>
	public ResultsNode FindByResults(IProfilerResults results)
	{
		foreach(ResultsNode result in this)
		{
			if (result.Results==results)
			{
				return result;
			}
		}
		return null;
	}
	#endregion
}
