using System;
using System.Collections.Generic;
using ZalriLio.Profiler.Interop.ComPlus;

namespace ZalriLio.Profiler.ComPlus
{
	/// <summary>
	/// Describes a COM+ application.  Implements <see cref="IComparable"/> so we can
	/// easily sort a list of <see cref="ComPlusProcessInfo"/> objects.  <see cref="ComPlusProcessInfo"/>s are sorted first
	/// on Name and then, in the event of a tie, whether they are a server process or not.
	/// </summary>
	public class ComPlusProcessInfo : IComparable, IComparable<ComPlusProcessInfo>
	{
		private readonly string m_Name;
		private readonly bool m_IsServerProcess;

		/// <summary>
		/// Rejecting null lets CompareTo call m_Name.CompareTo directly.
		/// </summary>
		internal ComPlusProcessInfo(string name, bool isServerProcess)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name", "Cannot create new COM+ process information wrapper with a null name.");
			}
			m_Name = name;
			m_IsServerProcess = isServerProcess;
		}

		/// <summary>
		/// The COM+ application's name.
		/// </summary>
		public string Name
		{
			get
			{
				return m_Name;
			}
		}

		/// <summary>
		/// A server process is more common and is actually an instance of dllhost.exe.
		/// </summary>
		public bool IsServerProcess
		{
			get
			{
				return m_IsServerProcess;
			}
		}

		#region IComparable<ComPlusProcessInfo> Members

		public int CompareTo(object obj)
		{
			// Any object that is not a ComPlusProcessInfo makes the cast throw.
			return CompareTo((ComPlusProcessInfo)obj);
		}

		public int CompareTo(ComPlusProcessInfo other)
		{
			// string.CompareTo is culture-sensitive. On a name tie, false sorts before true, so a
			// non-server entry comes first.
			int comp = this.m_Name.CompareTo(other.Name);
			if (comp != 0)
			{
				return comp;
			}
			return this.m_IsServerProcess.CompareTo(other.m_IsServerProcess);
		}
		#endregion
	}

	/// <summary>
	/// Factory that creates and caches <see cref="ComPlusProcessInfo"/> objects.
	/// </summary>
	public static class ComPlusProcessInfoFactory
	{
		/// <summary>
		/// One lock guards both cached lists. The server list is built by a nested call that takes
		/// the same lock again, which Monitor allows on the same thread.
		/// </summary>
		private static readonly object syncRoot = new object();
		private static C5.ArrayList<ComPlusProcessInfo> m_ProcessInfos;
		private static C5.ArrayList<ComPlusProcessInfo> m_ServerProcessInfos;

		public static IList<ComPlusProcessInfo> GetComPlusProcessInfos(bool refresh)
		{
			lock (syncRoot)
			{
				if ((m_ProcessInfos == null) || refresh)
				{
					C5.ArrayList<ComPlusProcessInfo> list = new C5.ArrayList<ComPlusProcessInfo>();
					try
					{
						COMAdminCatalogClass catalog = new COMAdminCatalogClass();
						COMAdminCatalogCollection appCollection = catalog.GetCollection("Applications") as COMAdminCatalogCollection;

						if (appCollection != null)
						{
							appCollection.Populate();
							bool iteratorFailed = false;
							try
							{
								foreach (COMAdminCatalogObject app in appCollection)
								{
									try
									{
										// Activation equal to 1 marks a server process. A failure
										// reading one application skips only that application.
										list.Add(new ComPlusProcessInfo(((string)app.get_Value("Name")),
											(((int)app.get_Value("Activation")) == 1)));
									}
									catch (System.Runtime.InteropServices.COMException)
									{
									}
									catch (UnauthorizedAccessException)
									{
									}
								}
							}
							catch (System.Runtime.InteropServices.COMException)
							{
								// this happens pretty commonly.
								iteratorFailed = true;
							}
							catch (UnauthorizedAccessException)
							{
								iteratorFailed = true;
							}
							// Falls back to indexed access. The list is cleared first, so partial
							// enumerator results are not duplicated.
							if (iteratorFailed)
							{
								// try to load data without iterators
								list.Clear();
								for (int i=0,count = appCollection.Count; i<count; i++)
								{
									try
									{
										COMAdminCatalogObject app = appCollection[i] as COMAdminCatalogObject;
										if (app != null)
										{
											list.Add(new ComPlusProcessInfo(((string)app.get_Value("Name")),
												(((int)app.get_Value("Activation")) == 1)));
										}
									}
									catch (System.Runtime.InteropServices.COMException)
									{
									}
									catch (UnauthorizedAccessException)
									{
									}
									
								}
							}
						}
					}
					catch (System.Runtime.InteropServices.COMException)
					{
					}
					catch (InvalidCastException)
					{
					}
					catch (UnauthorizedAccessException)
					{
					}

					// Even after a failure the list, possibly partial or empty, is sorted and
					// cached. Later calls without refresh won't retry.
					list.Sort();
					m_ProcessInfos = list;
				}

				// Callers get the cached list itself, shared with every other caller.
				return m_ProcessInfos;
			}

		}

		public static IList<ComPlusProcessInfo> GetComPlusServerProcessInfos(bool refresh)
		{
			lock (syncRoot)
			{
				if ((m_ServerProcessInfos == null) || refresh)
				{
					C5.ArrayList<ComPlusProcessInfo> list = new C5.ArrayList<ComPlusProcessInfo>();

					// refresh is passed through so the server list is built from freshly read
					// data.
					foreach (ComPlusProcessInfo info in GetComPlusProcessInfos(refresh))
					{
						if (info.IsServerProcess)
						{
							list.Add(info);
						}
					}

					m_ServerProcessInfos = list;
				}

				return m_ServerProcessInfos;
			}
		}
	}
}
