/*
 * Holds a project name and a GUID string, both fixed by the constructor.
 */
using System;

class ProjectIdentity
{
	public ProjectIdentity(string projectName, string guidString)
	{
		_Name = projectName;
		_GUID = guidString;
	}

	private readonly string _Name;
	public string ProjectName
	{
		get { return _Name; }
	}

	private readonly string _GUID;
	public string Guid
	{
		get { return _GUID; }
	}
}
