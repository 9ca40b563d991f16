using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace ZalriLio.SQLDataCompare.CommandLine
{
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Strings
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Strings()
		{
		}

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (ReferenceEquals(resourceMan, null))
				{
					ResourceManager manager = new ResourceManager("ZalriLio.SQLDataCompare.CommandLine.Strings", typeof(Strings).Assembly);
					resourceMan = manager;
				}
				return resourceMan;
			}
		}

		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
		}

		internal static void SetCulture(CultureInfo culture)
		{
			resourceCulture = culture;
		}

		internal static string DataMigrationError
		{
			get { return ResourceManager.GetString("ERR_DATAMIGRATION", resourceCulture); }
		}

		internal static string InvalidComparisonKeysError
		{
			get { return ResourceManager.GetString("ERR_INVALIDCOMPARISONKEYS", resourceCulture); }
		}

		internal static string InvalidSettingError
		{
			get { return ResourceManager.GetString("ERR_INVALIDSETTING", resourceCulture); }
		}

		internal static string MissingDataSource2Error
		{
			get { return ResourceManager.GetString("ERR_MISSING_DATA_SOURCE_2", resourceCulture); }
		}

		internal static string MultiplePasswordsError
		{
			get { return ResourceManager.GetString("ERR_MULTIPLEPASSWORDS", resourceCulture); }
		}

		internal static string NoSuchColumnError
		{
			get { return ResourceManager.GetString("ERR_NOSUCHCOLUMN", resourceCulture); }
		}

		internal static string NoSuchKeyOrIndexError
		{
			get { return ResourceManager.GetString("ERR_NOSUCHKEYORINDEX", resourceCulture); }
		}

		internal static string UnexpectedSettingTypeError
		{
			get { return ResourceManager.GetString("ERR_UNEXPECTEDSETTINGTYPE", resourceCulture); }
		}

		internal static string ValueResolveError
		{
			get { return ResourceManager.GetString("ERR_VALUERESOLVE", resourceCulture); }
		}

		internal static string CheckingColumnsLog
		{
			get { return ResourceManager.GetString("LOG_CHECKINGCOLUMNS", resourceCulture); }
		}

		internal static string CheckingComparisonKeysLog
		{
			get { return ResourceManager.GetString("LOG_CHECKINGCOMPARISONKEYS", resourceCulture); }
		}

		internal static string DatabasesIdenticalLog
		{
			get { return ResourceManager.GetString("LOG_DBIDENTICAL", resourceCulture); }
		}

		internal static string LoadFromProjectLog
		{
			get { return ResourceManager.GetString("LOG_LOADFROMPROJECT", resourceCulture); }
		}

		internal static string RegisteringScriptsForDataMigrationLog
		{
			get { return ResourceManager.GetString("LOG_REGISTERINGSCRIPTSFORDATAMIGRATION", resourceCulture); }
		}

		internal static string UseComparisonOptionLog
		{
			get { return ResourceManager.GetString("LOG_USECOMPARISONOPTION", resourceCulture); }
		}

		internal static string UseMappingOptionLog
		{
			get { return ResourceManager.GetString("LOG_USEMAPPINGOPTION", resourceCulture); }
		}

		internal static string UseSqlOptionLog
		{
			get { return ResourceManager.GetString("LOG_USESQLOPTION", resourceCulture); }
		}

		internal static string TableObjectTypeText
		{
			get { return ResourceManager.GetString("OBJECTTYPE_TABLE", resourceCulture); }
		}

		internal static string ViewObjectTypeText
		{
			get { return ResourceManager.GetString("OBJECTTYPE_VIEW", resourceCulture); }
		}

		internal static string OperationCompletedStatus
		{
			get { return ResourceManager.GetString("STATUS_OPERATIONCOMPLETED", resourceCulture); }
		}

		internal static string NothingToCompareWarning
		{
			get { return ResourceManager.GetString("WARN_NOTHINGTOCOMPARE", resourceCulture); }
		}

		internal static string NoUniqueIdentifiersWarning
		{
			get { return ResourceManager.GetString("WARN_NOUNIQUEIDENTIFIERS", resourceCulture); }
		}

		internal static string UnrecognisedWarning
		{
			get { return ResourceManager.GetString("WARN_UNRECOGNISED", resourceCulture); }
		}
	}
}
