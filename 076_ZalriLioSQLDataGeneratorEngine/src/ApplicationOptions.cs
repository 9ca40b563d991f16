/*
 * Keeps the application's settings as a map of named values layered over a map of built-in
 * defaults, saved under the current user's registry hive. The private constructor fills the
 * defaults and then loads the stored values, so the single Options instance is ready on first use.
 * Every read goes through Value, which prefers a stored value, then a default, then null. The
 * typed properties parse the resulting strings into ints, bools and enums. Changes stay in memory
 * until StoreOptions writes them back to the registry.
 */
using System;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Utils;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine
{
	/// <summary>
	/// Stores app settings between sessions
	/// 
	/// call ApplicationOptions.Options to get the singleton instance
	/// </summary>
	public class ApplicationOptions
	{
		/// <summary>
		/// Created once when the class is first used, which runs InitializeOptions and so reads the
		/// registry at that moment.
		/// </summary>
		public static ApplicationOptions Options { get; } = new ApplicationOptions();

		/// <summary>
		/// Older registry locations, read only when the newer ones hold no values; StoreOptions
		/// writes only to c_RegistryLocation.
		/// </summary>
		const string c_RegistryLocationv1 = "Software\\ZalriLio\\SQL Data Generator 1";
		const string c_RegistryLocationv3 = "Software\\ZalriLio\\SQL Data Generator 3";
		const string c_RegistryLocation = "Software\\ZalriLio\\SQL Data Generator 4";

		/// <summary>
		/// Values set by callers or read from the registry, keyed by option name; registry reads
		/// put strings here.
		/// </summary>
		Dictionary<string, object> m_AppOptions;
		/// <summary>
		/// Built-in fallbacks filled once by InitializeOptions; they are never written to the
		/// registry and RestoreDefaults leaves them untouched.
		/// </summary>
		Dictionary<string, object> m_DefaultAppOptions;

		private ApplicationOptions()
		{
			InitializeOptions();
		}

		public InvalidRowBehaviour InvalidRowBehaviour
		{
			get
			{
				// Falls back to SkipRow when the stored string is missing or empty; a non-empty
				// string must match an enum member name or Enum.Parse throws.
				InvalidRowBehaviour result = InvalidRowBehaviour.SkipRow;
				var invalidRowBehaviourString = Value(NamedApplicationOptions.DefaultInvalidRowBehaviour) as string;
				if (!string.IsNullOrEmpty(invalidRowBehaviourString))
				{
					result = (InvalidRowBehaviour)Enum.Parse(typeof(InvalidRowBehaviour), invalidRowBehaviourString);
				}
				return result;
			}
			set { SetValue(NamedApplicationOptions.DefaultInvalidRowBehaviour, value.ToString()); }
		}

		public int PreviewNumberOfRows
		{
			// Numbers are kept as strings so they round-trip through the registry: the default
			// "100" parses to 100, and setting 250 stores "250".
			get { return Convert.ToInt32(Value(NamedApplicationOptions.PreviewNumberOfRows).ToString()); }
			set { SetValue(NamedApplicationOptions.PreviewNumberOfRows, Convert.ToString(value)); }
		}

		public DataSourceType DefaultDataSourceType
		{
			get
			{
				// Same pattern as InvalidRowBehaviour: an empty or missing string gives SQL,
				// otherwise the name is parsed.
				DataSourceType result = DataSourceType.SQL;
				var dataSourceType = Value(NamedApplicationOptions.DefaultDataSourceType) as string;
				if (!string.IsNullOrEmpty(dataSourceType))
				{
					result = (DataSourceType) Enum.Parse(typeof (DataSourceType), dataSourceType);
				}
				return result;
			}
			set { SetValue(NamedApplicationOptions.DefaultDataSourceType, value.ToString()); }
		}

		public PopulationType DefaultRowGenerationSettingsType
		{
			get
			{
				var result = PopulationType.RowCount;
				var rowGenerationSettingsType = Value(NamedApplicationOptions.DefaultRowGenerationSettingsType) as string;
				if (!string.IsNullOrEmpty(rowGenerationSettingsType))
				{
					result = (PopulationType)Enum.Parse(typeof(PopulationType), rowGenerationSettingsType);
				}
				return result;
			}
			set { SetValue(NamedApplicationOptions.DefaultRowGenerationSettingsType, value.ToString()); }
		}

		public int DefaultRowGenerationSettingsNumber
		{
			get { return Convert.ToInt32(Value(NamedApplicationOptions.DefaultRowGenerationSettingsNumber).ToString()); }
			set { SetValue(NamedApplicationOptions.DefaultRowGenerationSettingsNumber, Convert.ToString(value)); }
		}

		public int DefaultRowGenerationSettingsTimeInSeconds
		{
			get { return Convert.ToInt32(Value(NamedApplicationOptions.DefaultRowGenerationSettingsTime).ToString()); }
			set { SetValue(NamedApplicationOptions.DefaultRowGenerationSettingsTime, Convert.ToString(value)); }
		}

		public bool TreeViewIncludeGenerator
		{
			// Booleans are stored through Convert.ToString as "True" or "False", which
			// Convert.ToBoolean reads back without regard to case.
			get { return Convert.ToBoolean(Value(NamedApplicationOptions.TreeViewIncludeGenerator).ToString()); }
			set { SetValue(NamedApplicationOptions.TreeViewIncludeGenerator, Convert.ToString(value)); }
		}

		public bool DefaultSelectIncludeTable
		{
			get { return Convert.ToBoolean(Value(NamedApplicationOptions.DefaultSelectIncludeTable).ToString()); }
			set { SetValue(NamedApplicationOptions.DefaultSelectIncludeTable, Convert.ToString(value)); }
		}

		public bool ShowGenerationReportOnCompletion
		{
			get { return Convert.ToBoolean(Value(NamedApplicationOptions.ShowGenerationReportOnCompletion).ToString()); }
			set { SetValue(NamedApplicationOptions.ShowGenerationReportOnCompletion, Convert.ToString(value)); }
		}

		// Writes the application options to the registry.
		public void StoreOptions()
		{
			// CreateSubKey opens the key, creating it on the first save.
			using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(c_RegistryLocation, RegistryKeyPermissionCheck.ReadWriteSubTree))
			{
				foreach (var appOption in m_AppOptions) {
					// Every value is saved as a string, including the AppStartup enum, which Value
					// parses back.
					regKey.SetValue(appOption.Key, appOption.Value.ToString());
				}
				// Removes registry values that have no matching in-memory option, so saving after
				// RestoreDefaults clears all stored options and the defaults apply on the next
				// start.
				foreach (string valueName in regKey.GetValueNames()) {
					if (!m_AppOptions.ContainsKey(valueName)) {
						regKey.DeleteValue(valueName, false);
					}
				}
			}
		}

		public object DefaultValue(NamedApplicationOptions name)
		{
			return DefaultValue(name.ToString());
		}

		public object DefaultValue(string name)
		{
			// Throws KeyNotFoundException for a name never registered as a default, unlike Value,
			// which returns null.
			return m_DefaultAppOptions[name];
		}

		public object Value(NamedApplicationOptions name)
		{
			return Value(name.ToString());
		}

		public object Value(string name)
		{
			object value;
			// Lookup order is stored value, then default, then null, so a stored value always
			// hides the default.
			if (m_AppOptions.ContainsKey(name)) {
				value = m_AppOptions[name];
				// AppStartup comes back from the registry as a string, so it is parsed here to
				// match the enum type of its default.
				if (name == "AppStartup" && value is string) {
					value = (ApplicationStartup) Enum.Parse(typeof(ApplicationStartup), value as string);
				}
			}
			else if (m_DefaultAppOptions.ContainsKey(name)) {
				value = m_DefaultAppOptions[name];
			}
			else {
				value = null;
			}
			return value;
		}

		public void RestoreDefaults()
		{
			// Only the user values are dropped; Value then falls through to m_DefaultAppOptions
			// until new values are set.
			m_AppOptions.Clear();
		}

		public void SetValue(NamedApplicationOptions name, object value)
		{
			SetValue(name.ToString(), value);
		}

		public void SetValue(string name, object value)
		{
			// Indexer assignment adds or overwrites, and nothing reaches the registry until
			// StoreOptions.
			m_AppOptions[name] = value;
		}

		public void SetApplicationDefault(NamedApplicationOptions name, object value)
		{
			SetApplicationDefault(name.ToString(), value);
		}

		public void SetApplicationDefault(string objectName, object value)
		{
			// Add throws ArgumentException if the name already has a default, so each option can
			// be registered only once.
			m_DefaultAppOptions.Add(objectName, value);
		}

		/// <summary>
		/// Builds a subfolder path under the roaming application data folder and tries to create
		/// each level. Creation errors are swallowed, so the returned path may not exist.
		/// </summary>
		string PrivateZalriLioFolder(string name)
		{
			var appData = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			var sdgFolder = Path.Combine(appData, "ZalriLio", "SQL Data Generator");
			if (!Directory.Exists(sdgFolder)) {
				try {
					Directory.CreateDirectory(sdgFolder);
				}
				catch (Exception) {
				}
			}
			sdgFolder = Path.Combine(sdgFolder, name);
			if (!Directory.Exists(sdgFolder)) {
				try {
					Directory.CreateDirectory(sdgFolder);
				}
				catch (Exception) {
				}
			}
			return sdgFolder;
		}

		private void InitializeOptions()
		{
			m_AppOptions = new Dictionary<string, object>();
			m_DefaultAppOptions = new Dictionary<string, object>();

			// The shared generator and config folders are resolved relative to the application's
			// base directory.
			var appPath = AppDomain.CurrentDomain.BaseDirectory;

			const string privateGenerators = "Generators";
			const string privateConfig = "Config";
			var sharedGenerators = Path.Combine(appPath, privateGenerators);
			var sharedConfig = Path.Combine(appPath, privateConfig);
			// eg <application folder>\Generators
			SetApplicationDefault(NamedApplicationOptions.PathToGenerators, sharedGenerators);
			// eg <application folder>\Config
			SetApplicationDefault(NamedApplicationOptions.PathToConfig, sharedConfig);
			SetApplicationDefault(NamedApplicationOptions.InstallDir, appPath);
			// The data files the generators read (File List, File Import, $"file" in a regular
			// expression) ship beside the regular expression generators' definitions.
			SetApplicationDefault(NamedApplicationOptions.CustomDatafilesFolder, sharedConfig);
			
			SetApplicationDefault(NamedApplicationOptions.AppStartup, ApplicationStartup.NEW_PROJECT);

			SetApplicationDefault(NamedApplicationOptions.PreviewNumberOfRows, "100");
			SetApplicationDefault(NamedApplicationOptions.DefaultDataSourceType, DataSourceType.SQL.ToString());
			SetApplicationDefault(NamedApplicationOptions.DefaultRowGenerationSettingsType, PopulationType.RowCount.ToString());
			SetApplicationDefault(NamedApplicationOptions.DefaultRowGenerationSettingsNumber, "1000");
			SetApplicationDefault(NamedApplicationOptions.DefaultRowGenerationSettingsTime, "60");
			SetApplicationDefault(NamedApplicationOptions.TreeViewIncludeGenerator, false.ToString());
			SetApplicationDefault(NamedApplicationOptions.DefaultSelectIncludeTable, true.ToString());
			SetApplicationDefault(NamedApplicationOptions.DefaultInvalidRowBehaviour, InvalidRowBehaviour.SkipRow.ToString());
			// Evaluated at start-up, so the per-user folder is created, if possible, each time the
			// options are initialised.
			SetApplicationDefault(NamedApplicationOptions.SharedFolderConfig, PrivateZalriLioFolder("Config"));
			// The Python lookups run once at start-up and their results become defaults that
			// stored values can override.
			SetApplicationDefault(NamedApplicationOptions.PythonLibraryPaths, PythonUtils.GetPythonLibPaths());
			SetApplicationDefault(NamedApplicationOptions.DetectedPythonVersion, PythonUtils.GetPythonVersion());
			SetApplicationDefault(NamedApplicationOptions.ShowGenerationReportOnCompletion, true);
			// Registry values are loaded only after all defaults exist, so they layer over them.
			ReadOptions();
		}

		// Reads the name/value pairs from the given registry location
		// returns true if any values were found there.
		private bool ReadOptions(string registryLocation)
		{
			var optionsWritten = false;
			// Because CreateSubKey is used, an absent location is created empty and yields no
			// values rather than failing.
			using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(registryLocation, RegistryKeyPermissionCheck.ReadWriteSubTree)) {
				foreach (string valueName in regKey.GetValueNames()) {

					var value = regKey.GetValue(valueName, null) as string;
					// Any value name counts as found, even a non-string registry value that is
					// skipped below.
					optionsWritten = true;
					if (value != null) {
						m_AppOptions[valueName] = value;
					}
				}
			}
			return optionsWritten;
		}

		private void ReadOptions()
		{
			// Tries the current location, then v3, then v1, and stops at the first that holds any
			// value. For example, if the current key is empty and v3 has values, v1 is never read.
			if (!ReadOptions(c_RegistryLocation)) {
				if (!ReadOptions(c_RegistryLocationv3)) {
					ReadOptions(c_RegistryLocationv1);
				}
			}
		}
	}
}
