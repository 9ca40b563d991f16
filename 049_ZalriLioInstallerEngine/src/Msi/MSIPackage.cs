/*
 * Opens a Windows Installer package and returns a handle for reading properties, evaluating
 * conditions and running single actions, with the built-in UI switched off for the object's
 * lifetime. The constructor saves the old UI level and opens the handle; if opening fails, it puts
 * the level back before throwing. Dispose closes the handle and restores the level. GetProperty,
 * DoAction and EvaluateExpression all work on that one handle.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using ZalriLio.Installer.Logging;

namespace ZalriLio.InstallerEngine.Msi
{
	/// <summary>
	/// http://msdn.microsoft.com/en-us/library/windows/desktop/aa372062(v=vs.85).aspx
	/// </summary>
	public class MSIPackage : IDisposable
	{
		private static readonly ILog s_Log = LogManager.GetLogger("MSIPackage");
		private readonly MSIInstaller.MsiInstallUILevel m_OldLevel;
		private IntPtr m_Handle;
		private bool m_IsDisposed;
        private IntPtr m_Parent = IntPtr.Zero;

        [DllImport("msi", CharSet = CharSet.Auto)]
        internal static extern MSIInstaller.MsiInstallUILevel MsiSetInternalUI(MSIInstaller.MsiInstallUILevel level, ref IntPtr parentWindow);

        public MSIPackage(string msiPath)
		{
			// Path.Combine keeps a rooted path as is, so "C:\p\a.msi" passes through while "a.msi"
			// becomes the current directory plus "\a.msi".
			var fullPath = Path.Combine(Directory.GetCurrentDirectory(), msiPath);
			m_OldLevel = MsiSetInternalUI(MSIInstaller.MsiInstallUILevel.None, ref m_Parent);
			MsiErrorCode result = MsiOpenPackageEx(fullPath, 0, out m_Handle);
			if (result != MsiErrorCode.Success)
			{
				// Dispose never runs for an object whose constructor throws, so the UI level is
				// restored here.
				MsiSetInternalUI(m_OldLevel, ref m_Parent);
				throw new MsiException(result, msiPath);
			}
		}

		public void Dispose()
		{
			if (!m_IsDisposed)
			{
				m_IsDisposed = true;
				MsiCloseHandle(m_Handle);
				m_Handle = IntPtr.Zero;
				MsiSetInternalUI(m_OldLevel, ref m_Parent);
			}
		}

		public string GetProperty(string key)
		{
			// Two-call pattern: the first call, with an empty buffer and size 0, reports MoreData
			// and writes the value length without the terminator into valueSize. For example,
			// "1033" gives 4, the capacity becomes 5 and the second call fills the buffer. Any
			// first result other than MoreData, Success included, ends in the exception.
			var stringBuilder = new StringBuilder(0);
			var valueSize = 0;
			var result = MsiGetProperty(m_Handle, key, stringBuilder, ref valueSize);
			if (result == MsiErrorCode.MoreData)
			{
				valueSize++;
				stringBuilder.Capacity = valueSize;
				var resultWithData = MsiGetProperty(m_Handle, key, stringBuilder, ref valueSize);
				if (resultWithData == MsiErrorCode.Success)
				{
					return stringBuilder.ToString();
				}
				result = resultWithData;
			}

			throw new ZalriLioInstallerException($"Failed to get property {key}. {result.Describe()}");
		}

		#region P/Invokes

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa370828(v=vs.85).aspx
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        [DllImport("msi")]
		private static extern MsiErrorCode MsiCloseHandle(IntPtr handle);

        /// <summary>
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa370919(v=vs.85).aspx
        /// </summary>
        /// <param name="dbpath"></param>
        /// <param name="options"></param>
        /// <param name="msihandle"></param>
        /// <returns></returns>
        [DllImport("msi", CharSet = CharSet.Auto)]
        static extern MsiErrorCode MsiOpenPackageEx(string dbpath, uint options, out IntPtr msihandle);

        /// <summary>
		/// http://msdn.microsoft.com/en-us/library/windows/desktop/aa370361(v=vs.85).aspx
		/// </summary>
		[DllImport("msi", CharSet = CharSet.Auto)]
		static extern MsiErrorCode MsiGetProperty(IntPtr handle, string key, StringBuilder value, ref int stringsize);

		[DllImport("msi", CharSet = CharSet.Auto)]
		static extern MsiErrorCode MsiDoAction(IntPtr hInstall, string szAction);

		[DllImport("msi.dll", CharSet = CharSet.Auto)]
		static extern MsiCondition MsiEvaluateCondition(IntPtr hInstall, string szCondition);

		#endregion

		internal bool DoAction(string action)
		{
			var doActionResult = MsiDoAction(m_Handle, action);
			s_Log.Info($"Action '{action}' returned result {doActionResult}");
			// Only Success counts as true; the actual code is kept only in the log line.
			return doActionResult == MsiErrorCode.Success;
		}

		internal bool EvaluateExpression(string expression)
		{
			var evaluateResult = MsiEvaluateCondition(m_Handle, expression);
			s_Log.Info($"Condition '{expression}' returned result {evaluateResult}");
			// MsiCondition.None counts as met together with True; any other result, such as False,
			// gives false.
			return evaluateResult == MsiCondition.True || evaluateResult == MsiCondition.None;
		}
	}
}
