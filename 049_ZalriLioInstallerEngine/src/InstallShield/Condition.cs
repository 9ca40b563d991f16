/*
 * Decides one install-time test against the local machine: an OS platform and version match, a
 * file's existence, version, date or presence on the search path, registry keys or values, or the
 * highest installed version of products sharing an upgrade code. Evaluate dispatches on Type to
 * one private evaluator, which returns a bool and logs its result. For existence and registry
 * checks, Comparison AND keeps the raw result and any other value inverts it. Version and date
 * checks use Comparison as the relational operator instead. Folder and registry paths are resolved
 * through Expander.
 */
using System;
using System.IO;
using System.Linq;
using ZalriLio.Installer.Logging;
using ZalriLio.InstallerEngine.Installed;

namespace ZalriLio.InstallerEngine.InstallShield
{
	[Serializable]
	public sealed class Condition
	{
		private static readonly ILog s_Log = LogManager.GetLogger("Condition");
		/// <summary>
		/// Major and minor versions for OS conditions. In EvaluateOS, -1 acts as a wildcard.
		/// </summary>
		private readonly int m_Major;

		private readonly int m_Minor;

		private readonly PlatformID m_PlatformID;

		public Condition(ConditionType type, ConditionComparison comparison, string path, string fileName,
			string retValue, string upgradeCode)
		{
			Comparison = comparison;
			Type = type;
			Path = path;
			FileName = fileName;
			ReturnValue = retValue;
			try
			{
				// An upgrade code that fails to parse is swallowed, and UpgradeCode keeps its
				// default value. Only UpgradeCode conditions read it.
				UpgradeCode = new Guid(upgradeCode);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// OS conditions set only the platform and version. Comparison, Path, FileName and
		/// ReturnValue keep their defaults, and EvaluateOS reads none of them.
		/// </summary>
		public Condition(PlatformID platformId, int major, int minor)
		{
			Type = ConditionType.OSVersion;
			m_PlatformID = platformId;
			m_Major = major;
			m_Minor = minor;
		}

		internal string ReturnValue { get; }

		internal string FileName { get; }

		internal Guid UpgradeCode { get; }

		internal string Path { get; }

		internal ConditionType Type { get; }

		internal ConditionComparison Comparison { get; }

		public bool Evaluate()
		{
			bool returnVal;
			switch (Type)
			{
				case ConditionType.OSVersion:
					returnVal = EvaluateOS();
					break;
				case ConditionType.File:
					returnVal = EvaluateFile();
					break;
				case ConditionType.FileVersion:
					returnVal = EvaluateFileVersion(false);
					break;
				case ConditionType.FileVersionOrNotExists:
					returnVal = EvaluateFileVersion(true);
					break;
				case ConditionType.RegistryExists:
				case ConditionType.RegistryExact:
				case ConditionType.RegistryValueGreaterThan:
				case ConditionType.RegistryValueLessThan:
				case ConditionType.RegistryVsix:
					returnVal = EvaluateRegistry();
					break;
				// This type is accepted but always evaluates to false.
				case ConditionType.RunningUnderDOTNet:
					returnVal = false;
					break;
				case ConditionType.FileDate:
					returnVal = EvaluateFileDate();
					break;
				case ConditionType.FileInPath:
					returnVal = EvaluateFileInPath();
					break;
				case ConditionType.UpgradeCode:
					returnVal = EvaluateUpgradeCode();
					break;
				case ConditionType.MultipleRegistryExists:
					returnVal = EvaluateMultipleRegistry();
					break;
				default:
					// Reached only for a ConditionType value with no case above, such as an
					// undefined value cast from an integer.
					throw new ApplicationException("Unknown condition");
			}

			return returnVal;
		}

		private bool EvaluateFileInPath()
		{
			// The Path variable is split on the platform separator, and empty entries left by
			// doubled separators are dropped.
			string[] dirs = Environment.GetEnvironmentVariable("Path").Split(new[] { System.IO.Path.PathSeparator }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string dir in dirs)
			{
				try
				{
					// The first directory holding the file ends the search. Combine rejects
					// entries with invalid path characters; those are logged and skipped rather
					// than aborting the check.
					if (File.Exists(System.IO.Path.Combine(dir, FileName)))
						return Comparison == ConditionComparison.AND;
				}
				catch (ArgumentNullException ane)
				{
					s_Log.ErrorFormat("Null in File in Path {0}  - {1}", dir, FileName);
					s_Log.Error(ane);
				}
				catch (ArgumentException ae)
				{
					s_Log.ErrorFormat("Evaluate File in Path {0}  - {1}", dir, FileName);
					s_Log.Error(ae);
				}
			}

			// When the file is found nowhere, AND gives false and any other comparison gives true,
			// mirroring the found case.
			return !(Comparison == ConditionComparison.AND);
		}

		private bool EvaluateOS()
		{
			bool retVal = false;

			if (m_PlatformID == Environment.OSVersion.Platform)
			{
				// Example: major 6 with minor -1 matches any 6.x on the same platform. A platform
				// mismatch fails whatever the version.
				if ((m_Major == -1 || Environment.OSVersion.Version.Major == m_Major) && (m_Minor == -1 || Environment.OSVersion.Version.Minor == m_Minor))
					retVal = true;
			}

			s_Log.InfoFormat("CMD OS {0} V{1}.{2} Evals to {3}", Environment.OSVersion.Platform, Environment.OSVersion.Version.Major, Environment.OSVersion.Version.Minor, retVal);

			return retVal;
		}

		private bool EvaluateUpgradeCode()
		{
			// This default applies when no related product is installed or ReturnValue does not
			// parse. Less-than comparisons then succeed, treating an absent product as older than
			// any version, and all other comparisons fail.
			bool retVal = Comparison == ConditionComparison.LESS_THAN || Comparison == ConditionComparison.LESS_THAN_OR_EQUAL;
			var found = false;

			VersionId condition;
			var actual = new VersionId();

			var relatedProducts = MsiRelatedProducts.GetRelatedProducts(UpgradeCode);
			foreach (var related in relatedProducts)
			{
				var product = new InstalledMsiProperties(related);
				found = true;
				// Several related products may be installed, but only the highest version is
				// compared. With 1.0 and 2.0 installed, GREATER_THAN 1.5 gives true.
				if (product.Version > actual)
					actual = product.Version;
			}

			if (found && VersionId.TryParse(ReturnValue, out condition))
			{
				switch (Comparison)
				{
					case ConditionComparison.EQUAL:
						retVal = actual == condition;
						break;
					case ConditionComparison.LESS_THAN:
						retVal = actual < condition;
						break;
					case ConditionComparison.LESS_THAN_OR_EQUAL:
						retVal = actual <= condition;
						break;
					case ConditionComparison.GREATER_THAN:
						retVal = actual > condition;
						break;
					case ConditionComparison.GREATER_THAN_OR_EQUAL:
						retVal = actual >= condition;
						break;
					default:
						throw new ZalriLioInstallerException("Unknown comparison for version information");
				}
			}

			return retVal;
		}

		private bool EvaluateFileVersion(bool returnTrueIfFileNotExists)
		{
			bool result;
			// Path may contain bracketed folder tokens, which Expander resolves before FileName is
			// appended.
			string fileName = Expander.Folder(Path, FileName);
			s_Log.InfoFormat("CMD File Version {0} {1}", fileName, Comparison.ToString());

			VersionId version;
			if (VersionId.GetFileVersion(fileName, out version))
			{
				VersionId compareTo;
				if (VersionId.TryParse(ReturnValue, out compareTo))
				{
					switch (Comparison)
					{
						case ConditionComparison.EQUAL:
							result = version == compareTo;
							break;
						case ConditionComparison.LESS_THAN:
							result = version < compareTo;
							break;
						case ConditionComparison.LESS_THAN_OR_EQUAL:
							result = version <= compareTo;
							break;
						case ConditionComparison.GREATER_THAN:
							result = version > compareTo;
							break;
						case ConditionComparison.GREATER_THAN_OR_EQUAL:
							result = version >= compareTo;
							break;
						default:
							throw new ZalriLioInstallerException("Unknown comparison for version information");
					}
				}
				else
				{
					// An unparseable ReturnValue is treated the same as a missing file.
					result = returnTrueIfFileNotExists;
				}
			}
			else
			{
				result = returnTrueIfFileNotExists;
			}

			s_Log.InfoFormat("CMD File Eval {0}", result);
			return result;
		}

		private bool EvaluateFileDate()
		{
			bool result;
			string fileName = Expander.Folder(Path, FileName);
			s_Log.InfoFormat("CMD File Date {0} {1}", fileName, Comparison.ToString());
			// ReturnValue is read as an OLE Automation date counted in days, so the 1.5 tolerances
			// below mean a day and a half.
			double date;
			double compareTo;
			if (!Double.TryParse(ReturnValue, out compareTo))
				return false;

			try
			{
				if (!File.Exists(fileName))
					return false;
				// Any failure reading the file's timestamp, including access or path errors, makes
				// the condition false rather than throwing.
				date = File.GetLastWriteTimeUtc(fileName).ToOADate();
			}
			catch
			{
				// can't check this file !
				return false;
			}

			switch (Comparison)
			{
				case ConditionComparison.EQUAL:
					// On XP this can be slightly off (1 hour in some cases) Odd.
					// we have to use rounding to the nearest day, which in a lot of cases
					// results in the date EXACTLY the same.
					result = Math.Abs(date - compareTo) <= 1.5;
					break;
				case ConditionComparison.LESS_THAN:
					// Every comparison is widened by the tolerance. With compareTo 40000,
					// LESS_THAN still accepts a file dated 40001.4, and GREATER_THAN accepts one
					// dated 39998.6.
					result = date < compareTo + 1.5;
					break;
				case ConditionComparison.LESS_THAN_OR_EQUAL:
					// On XP this can be off by 1.5 day.
					result = date <= compareTo + 1.5;
					break;
				case ConditionComparison.GREATER_THAN:
					result = date > compareTo - 1.5;
					break;
				case ConditionComparison.GREATER_THAN_OR_EQUAL:
					result = date >= compareTo - 1.5;
					break;
				default:
					throw new ZalriLioInstallerException("Unknown comparison for date information");
			}

			s_Log.InfoFormat("CMD File Date {0} {1} Eval to {2}", fileName, Comparison.ToString(), result);
			return result;
		}

		private bool EvaluateRegistry()
		{
			// Declared outside the try so the finally block can close whatever subkey was opened.
			Microsoft.Win32.RegistryKey sourceK = null;
			var returnVal = false;
			try
			{
				string path;
				Microsoft.Win32.RegistryKey key = Expander.Registry(Path, out path);

				// The subkey is opened read-only. OpenSubKey returns null for a missing subkey,
				// which leaves returnVal false.
				sourceK = key.OpenSubKey(path, Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
				if (sourceK != null)
				{
					//or no valuename, check for key
					if (String.IsNullOrEmpty(FileName))
					{
						// With no value name, the key's existence alone satisfies every registry
						// type.
						returnVal = true;
					}
					else
					{
						switch (Type)
						{
							case ConditionType.RegistryExists:
							{
								// Value names are matched with ordinal, case-sensitive string
								// equality.
								foreach (string name in sourceK.GetValueNames())
									if (FileName == name)
									{
										returnVal = true;
									}

								break;
							}
							case ConditionType.RegistryExact:
							{
								object result = sourceK.GetValue(FileName);
								// The stored value is compared as text, so a DWORD of 1 matches
								// ReturnValue "1".
								if (result != null && result.ToString() == this.ReturnValue)
								{
									returnVal = true;
								}

								break;
							}
							case ConditionType.RegistryValueGreaterThan:
							case ConditionType.RegistryValueLessThan:
							{
								object result = sourceK.GetValue(FileName);
								if (result != null)
								{
									// DWORD values arrive boxed as int and are compared
									// numerically. A non-integer ReturnValue leaves the result
									// false.
									if (result is int)
									{
										int compareTo;
										if (Int32.TryParse(this.ReturnValue, out compareTo))
											returnVal = Type == ConditionType.RegistryValueGreaterThan ? (int)result > compareTo : (int)result < compareTo;
									}
									else
									{
										string s = result.ToString();
										try
										{
											// Other values are compared as versions, and both
											// directions include equality. For example, "2.0"
											// against ReturnValue "2.0" is true for both
											// greater-than and less-than.
											var sVersion = new Version(s);
											var valversion = new Version(ReturnValue);
											if (Type == ConditionType.RegistryValueGreaterThan)
												returnVal = sVersion >= valversion;
											else if (Type == ConditionType.RegistryValueLessThan)
												returnVal = sVersion <= valversion;
											else if (s == ReturnValue)
												returnVal = true;
										}
										catch
										{
											//well, fall back to string compares!
											if (s == ReturnValue)
												returnVal = true;
										}
									}
								}

								break;
							}
							case ConditionType.RegistryVsix:
							{
								// Value names are expected as the name, a comma, then a version.
								// With FileName "Ext" and ReturnValue "1.2", a value named
								// "Ext,1.4" satisfies the check and ends the scan.
								string prefix = FileName + ",";

								foreach (
									var details in
										System.Linq.Enumerable.Select(
											System.Linq.Enumerable.Where(sourceK.GetValueNames(), name => name.StartsWith(prefix)),
											name => name.Substring(prefix.Length))
									)
								{
									try
									{
										var sVersion = new Version(details);
										var valversion = new Version(ReturnValue);
										if (sVersion >= valversion)
										{
											returnVal = true;
											break;
										}
									}
									catch (Exception e)
									{
										// A suffix that is not a valid version is logged, and the
										// scan continues with the next name.
										s_Log.Error(e);
									}
								}

								break;
							}
						}
					}
				}
			}
			catch (System.Security.SecurityException se)
			{
				s_Log.Error(se);
			}
			finally
			{
				if (sourceK != null)
					sourceK.Close();
			}

			// A missing key or value yields true under any comparison other than AND.
			var evaluation = (Comparison == ConditionComparison.AND ? returnVal : !returnVal);
			s_Log.InfoFormat("CMD Registry {0} {1} {2} Eval {3}", Path, Type, Comparison.ToString(), evaluation);

			return evaluation;
		}

		private bool EvaluateMultipleRegistry()
		{
			bool hasKey = false;
			// Path holds several registry paths separated by semicolons or line breaks. Any one
			// matching path is enough.
			var paths = Path.Split(new[] { ';', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);

			foreach (var path in paths)
			{
				Microsoft.Win32.RegistryKey sourceK = null;
				Microsoft.Win32.RegistryKey key = null;

				try
				{
					string foundPath;
					key = Expander.Registry(path, out foundPath);

					sourceK = key.OpenSubKey(foundPath, Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree, System.Security.AccessControl.RegistryRights.ExecuteKey);
					if (sourceK != null)
					{
						if (!String.IsNullOrEmpty(FileName))
						{
							// When a value name is given, a key that lacks it is skipped and the
							// next path is tried.
							if (!sourceK.GetValueNames().Any(valueName => valueName == FileName))
								continue;
							hasKey = true;
						}
						else
						{
							hasKey = true;
							// Without a value name, the first existing key settles the result.
							break;
						}
					}
				}
				finally
				{
					if (sourceK != null)
						sourceK.Close();
					if (key != null)
						key.Close();
				}
			}

			var result = (Comparison == ConditionComparison.AND ? hasKey : !hasKey);
			s_Log.InfoFormat("CMD Multiple Registry {0} {1} {2} Eval {3}", Path, Type, Comparison.ToString(), result);

			return result;
		}

		private bool EvaluateFile()
		{
			string fileName = Expander.Folder(Path, FileName);
			bool exists = File.Exists(fileName);
			// AND means the file must exist. Any other comparison means it must be absent.
			bool retVal = Comparison == ConditionComparison.AND ? exists : !exists;
			s_Log.InfoFormat("CMD File exists {0} {1} Eval {2}", fileName, Comparison.ToString(), retVal);
			return retVal;
		}
	}
}
