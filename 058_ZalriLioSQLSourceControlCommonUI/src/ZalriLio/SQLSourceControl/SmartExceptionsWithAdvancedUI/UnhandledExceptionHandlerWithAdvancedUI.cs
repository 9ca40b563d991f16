/*
 * Installs an unhandled-exception handler. For reported exceptions it adds a log file to the
 * report, then environment and feature-usage properties, then the simple properties of the
 * exception and each inner exception, then the exception's Data entries, and finally shows a modal
 * reporting dialog. Each enrichment step catches its own failure and records the error text as a
 * custom property, so one failing source does not stop the dialog. Security exceptions get their
 * own form, and fatal exceptions go to a message box. The report and fatal paths both first check
 * the executing assembly's full-name suffix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using Ninject;
using ZalriLio.SharedSSMS.Util;
using ZalriLio.SQLSourceControl.Logging;
using SmartAssembly.SmartExceptionsCore;
using ZalriLio.SQLSourceControl.Engine.Diff;
using Application = System.Windows.Forms.Application;
using ZalriLio.SQLSourceControl.Engine.Utils;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.SmartExceptionsWithAdvancedUI
{
	public class UnhandledExceptionHandlerWithAdvancedUI : UnhandledExceptionHandler
	{
		protected override void OnSecurityException(SecurityExceptionEventArgs e)
		{
			(new SecurityExceptionForm(e)).ShowDialog();
		}

		protected override void OnReportException(ReportExceptionEventArgs e)
		{
			var exception = e.Exception;

			// This runs before anything is attached, so a name mismatch aborts reporting with
			// BadImageFormatException and no dialog appears.
			if (!IsProperlySigned)
				throw new BadImageFormatException();

			string logFile;
			// If the file name can't be obtained or attaching it throws, a LogFileMissing property
			// records why and the report still goes ahead.
			if (LogManager.TryGetLogFileName(out logFile))
			{
				try
				{
					e.AttachFile("LogFile", logFile);
				}
				catch (Exception logFileException)
				{
					e.AddCustomProperty("LogFileMissing", logFileException.ToString());
				}
			}
			else
			{
				e.AddCustomProperty("LogFileMissing", "Failed to get the log file name.");
			}

			AddCustomProperties(e);	

			try 
			{
				// Walks the inner-exception chain, adding one Inner to the key prefix per level. A
				// property P becomes ExceptionProperty.P on the outer exception and
				// ExceptionInnerProperty.P on its first inner exception.
				var currentException = exception;
				var propertyKeyAndValuePrefix = "Exception";
				while (currentException != null)
				{
					foreach (var keyAndValue in GetSimplePropertiesAndValues(currentException))
					{
						e.AddCustomProperty(propertyKeyAndValuePrefix + "Property." + keyAndValue.Key, keyAndValue.Value);
					}

					currentException = currentException.InnerException;
					propertyKeyAndValuePrefix += "Inner";
				}
			}
			catch (Exception propertyRetrievalException)
			{
				// A failure partway through keeps the properties already added and records only
				// the error.
				e.AddCustomProperty("PropertiesMissing", propertyRetrievalException.ToString());
			}
			
			try
			{
				// Only the outermost exception's Data dictionary is read. Keys get a Data: prefix
				// and null values stay null.
				foreach (var key in exception.Data.Keys)
				{
					var value = exception.Data[key];
					e.AddCustomProperty("Data:" + key, ToSafeString(value));
				}
			}
			catch (Exception dataException)
			{
				e.AddCustomProperty("DataMissing", dataException.ToString());
			}

			// Shown last, after every property is attached, and disposed once the dialog closes.
			using (var form = new ExceptionReportingForm(this, e))
			{
				form.ShowDialog();
			}
		}

		private static void AddCustomProperties(ReportExceptionEventArgs e)
		{
			// Values are deferred Funcs so that a getter that throws affects only its own entry.
			// The loop below then stores that exception's text under the same key.
			var simpleProperties = new List<KeyValuePair<string, Func<string>>>
			{
				new KeyValuePair<string, Func<string>>("MachineName", () => Environment.MachineName),
				new KeyValuePair<string, Func<string>>("UserName", () => Environment.UserName),
				new KeyValuePair<string, Func<string>>("Domain", () => Environment.UserDomainName),
				new KeyValuePair<string, Func<string>>("MachineID", GetMachineSpecificUniqueIdentifier),
				new KeyValuePair<string, Func<string>>("OS", () => Environment.OSVersion.VersionString),
				new KeyValuePair<string, Func<string>>("CLRversion", () => Environment.Version.ToString()),
				new KeyValuePair<string, Func<string>>("Timezone", () => TimeZone.CurrentTimeZone.StandardName),
				new KeyValuePair<string, Func<string>>("SsmsVersion", () => VersionUtils.RunningSsmsVersion.ToString())
			};
			
			// Feature-usage properties come from the Ninject service locator. If resolving it
			// throws, the error is recorded and only the environment properties are reported.
			IReportedGlobalProperties featureUsageUtils = null;
			try
			{
				featureUsageUtils = NinjectExtensions.ServiceLocator.Get<IReportedGlobalProperties>();
			}
			catch (Exception featureUsageUtilsException)
			{
				e.AddCustomProperty("FeatureUsageUtilsException", featureUsageUtilsException.ToString());
			}
			if (featureUsageUtils != null)
			{
				simpleProperties.AddRange(new List<KeyValuePair<string, Func<string>>>
				{
					new KeyValuePair<string, Func<string>>("ConnectionModel", () => featureUsageUtils.DevModel),
					new KeyValuePair<string, Func<string>>("CaseSensitivity", () => featureUsageUtils.CaseSensitivity),
					new KeyValuePair<string, Func<string>>("VCS", () => featureUsageUtils.Vcs),
					new KeyValuePair<string, Func<string>>("SqlServerBuild", () => featureUsageUtils.SqlServerBuild),
					new KeyValuePair<string, Func<string>>("CompatibilityLevel", () => featureUsageUtils.CompatibilityLevel),
					new KeyValuePair<string, Func<string>>("DatabaseUser", () => featureUsageUtils.User),
					new KeyValuePair<string, Func<string>>("MultipleSSMSEnabled", () => featureUsageUtils.IsMultipleSSMSSupportEnabled.ToString()),
				});
			}

			foreach (var nameAndValueFunc in simpleProperties)
			{
				try
				{
					e.AddCustomProperty(nameAndValueFunc.Key, nameAndValueFunc.Value());
				}
				catch (Exception extraInfoException)
				{
					e.AddCustomProperty(nameAndValueFunc.Key, extraInfoException.ToString());
				}
			}
		}

		static string ToSafeString(object value)
		{
			// Null stays null instead of becoming an empty string.
			return (value == null) ? null : value.ToString();
		}


		/// <summary>
		/// Yields name and value pairs for the exception type's public non-indexed properties of
		/// type string, int, short, long, bool, byte or any enum. Iteration is lazy, so a getter
		/// that throws surfaces inside the caller's loop.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, string>> GetSimplePropertiesAndValues(Exception ex)
		{
			foreach (var info in ex.GetType().GetProperties())
			{
				if (info.GetIndexParameters().Length != 0)
					continue;

				// These names are skipped whatever their type.
				switch (info.Name)
				{
				case "StackTrace":
				case "Source":
				case "Message":
				case "IsTransient":
				case "HelpLink":
					continue;
				}

				if (!(info.PropertyType == typeof(string)
					|| info.PropertyType == typeof(int)
					|| info.PropertyType == typeof(short)
					|| info.PropertyType == typeof(long)
					|| info.PropertyType == typeof(bool)
					|| info.PropertyType == typeof(byte)
					|| info.PropertyType.IsEnum))
				{
					continue;
				}

				var value = info.GetValue(ex, null);
				yield return new KeyValuePair<string, string>(info.Name, ToSafeString(value));
			}
		}

		protected override void OnFatalException(FatalExceptionEventArgs e)
		{
			// The same assembly-name check as the report path; on a mismatch the fatal message box
			// is never shown.
			if (!IsProperlySigned)
				throw new BadImageFormatException();

			MessageBox.Show(e.FatalException.ToString(), "{1fe9e38e-05cc-46a3-ae48-6cda8fb62056} Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// True only when the executing assembly's full name ends with the fixed suffix.
		/// </summary>
		static bool IsProperlySigned
		{
			get { return Assembly.GetExecutingAssembly().FullName.EndsWith("7f465a1c156d4d57"); }
		}

		/// <summary>
		/// Returns true once the handler is attached. On SecurityException it shows a permissions
		/// form instead and returns false; if that form itself throws, the error goes to a message
		/// box.
		/// </summary>
		public static bool AttachApp()
		{
			try
			{
				AttachExceptionHandler(new UnhandledExceptionHandlerWithAdvancedUI());
				return true;
			}
			catch (SecurityException)
			{
				try
				{
					Application.EnableVisualStyles();
					var form = new SecurityExceptionForm(new SecurityExceptionEventArgs(
						String.Format("{0} cannot initialize itself because some permissions are not granted.\n\nYou probably try to launch {0} in a partial-trust situation. It's usually the case when the application is hosted on a network share.\n\nYou need to run {0} in full-trust, or at least grant it the UnmanagedCode security permission.\n\nTo grant this application the required permission, contact your system administrator, or use the Microsoft .NET Framework Configuration tool.", "SQL Source Control"), false)) { ShowInTaskbar = true };
					form.ShowDialog();
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.ToString(), "{1fe9e38e-05cc-46a3-ae48-6cda8fb62056} Fatal Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				return false;
			}
		}

		private static string GetMachineSpecificUniqueIdentifier()
		{
			// Returns the physical address of the first interface, in enumeration order, that is
			// not PPP, loopback or SLIP. Returns NO CARD when no network is available or no
			// interface qualifies.
			if (!NetworkInterface.GetIsNetworkAvailable()) 
				return "NO CARD";
			
			foreach(var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
			{
				if(networkInterface.NetworkInterfaceType != NetworkInterfaceType.Ppp &&
				   networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
				   networkInterface.NetworkInterfaceType != NetworkInterfaceType.Slip)
				   return networkInterface.GetPhysicalAddress().ToString();
			}

			return "NO CARD";
		}
	}
}
