/*
 * Holds a running-object-table display name and the DTE object registered under it, both fixed at
 * construction and exposed read-only.
 */
using _DTE = EnvDTE._DTE;
using ZalriLio.Profiler.VSLaunch;

internal class DteInstance
{
    private string _RunningObjectName;
    private _DTE _Dte;

    internal DteInstance(string runningObjectName, _DTE dte)
	{
		_RunningObjectName = runningObjectName;
		_Dte = dte;
	}

    public string RunningObjectName
    {
        get { return _RunningObjectName; }
    }

    public _DTE Dte
    {
        get { return _Dte; }
    }
}
