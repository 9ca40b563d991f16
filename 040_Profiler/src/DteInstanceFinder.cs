using _DTE = EnvDTE._DTE;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using ZalriLio.Profiler.VSLaunch;

internal static class DteInstanceFinder
{
	/// <summary>
	/// Retrieves the ROT (Running Object Table) from the windows api.
	/// See the ROT here: http://msdn.microsoft.com/en-us/library/ms684228(VS.85).aspx
	/// </summary>
	[DllImport("ole32.dll")]
	private static extern int GetRunningObjectTable(int reserved, out IRunningObjectTable prot);

	/// <summary>
	/// Creates a binding context (i.e. a data structure that stores information about a particular binding operation). 
	/// See here: http://msdn.microsoft.com/en-us/library/ms688081.aspx
	/// </summary>
	[DllImport("ole32.dll")]
	private static extern int CreateBindCtx(int reserved, out IBindCtx ppbc);

	/// <summary>
	/// Gets all the objects registered in the running object table, keyed by display name.
	/// </summary>
	/// <returns>An <see cref="IDictionary{TKey,TValue}"/> of running objects.</returns>
	private static IDictionary<string, object> GetRunningObjects()
	{
		IDictionary<string, object> runningObjects = new Dictionary<string, object>();
		try
		{
			IRunningObjectTable runningObjectTable;
			GetRunningObjectTable(0, out runningObjectTable);
			if (runningObjectTable != null)
			{
				IEnumMoniker enumMoniker;
				runningObjectTable.EnumRunning(out enumMoniker);
				enumMoniker.Reset();

				var monikersFetched = new IMoniker[1];
				while (enumMoniker.Next(1, monikersFetched, IntPtr.Zero) == 0)
				{
					// ReSharper disable RedundantAssignment
					IBindCtx ctx;
					CreateBindCtx(0, out ctx);
					// ReSharper restore RedundantAssignment
					try
					{
						string runningObjectName;
						monikersFetched[0].GetDisplayName(ctx, null, out runningObjectName);
						object runningObjectValue;
						runningObjectTable.GetObject(monikersFetched[0], out runningObjectValue);
						runningObjects[runningObjectName] = runningObjectValue;
					}
					catch (COMException)
					{}
				}
			}
		}
		// ReSharper disable EmptyGeneralCatchClause
		catch (COMException)
		{}
		catch (SEHException)
		{}
		// ReSharper restore EmptyGeneralCatchClause

		return runningObjects;
	}

    /// <summary>
	/// Gets all the running DTE objects for a given Visual Studio version.
	/// </summary>
	/// <param name="majorVersion">The major product version - e.g. 8</param>
	/// <param name="minorVersion">The minor product version - e.g. 0</param>
	/// <returns>An <see cref="IList{T}"/> of matching DTEs</returns>
	public static IList<DteInstance> FindVisualStudioInstances(int majorVersion, int minorVersion)
	{
		var dteRops = new List<DteInstance>();

		IDictionary<string, object> runningObjects = GetRunningObjects();
        string versionString = string.Format("{0}.{1}", majorVersion, minorVersion);
		foreach (string runningObjectKey in runningObjects.Keys)
		{
			if (runningObjectKey.StartsWith("!VisualStudio.DTE", false, CultureInfo.CurrentUICulture) && runningObjectKey.IndexOf(versionString) >= 0)
			{
				_DTE dte = runningObjects[runningObjectKey] as _DTE;
				if (dte != null)
				{
					dteRops.Add(new DteInstance(runningObjectKey, dte));
				}
			}
		}

	    return dteRops;
	}
}
