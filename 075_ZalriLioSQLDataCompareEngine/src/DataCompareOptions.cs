using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Security.Permissions;
using ZalriLio.DalbeBex.Engine;
using System.Resources;
using ZalriLio.Shared.Utils;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Allows a field to have a name and description associated.
	/// </summary>	
	[AttributeUsage(AttributeTargets.Field), EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class OptionDescriptionAttribute : Attribute
	{

        /// <summary>
        /// Create a new OptionDescription description
        /// </summary>
		public OptionDescriptionAttribute(string friendlyName, string helpText)
		{
			// The arguments are resource keys rather than display text. ResourceManager.GetString
			// returns null for a missing key, so FriendlyName can be null.
			this.friendlyName = StringResources.GetString(friendlyName);
			this.helpText = StringResources.GetString(helpText);
		}

        /// <summary>
        /// friendly name
        /// </summary>
        public string FriendlyName { get { return friendlyName; } }
        /// <summary>
        /// Strings are looked up in the resources tied to EngineDataCompareOptions, so the keys
        /// must exist there.
        /// </summary>
        private static readonly ResourceManager StringResources = new ResourceManager(typeof(EngineDataCompareOptions));
        private string friendlyName;

        /// <summary>
        /// Help text for this option
        /// </summary>
		public string HelpText { get { return helpText; } }
		private string helpText;

	}
	#region EngineCompareOptions

	/// <summary>
	/// Represents container for various options, which can be set by the user.
	/// </summary>
    [Serializable]
	public sealed class EngineDataCompareOptions : ISerializable, ICloneable
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public EngineDataCompareOptions()
		{
            // ComparisonOptions is left at its zero value here, unlike the other two sets, which
            // take their Default values.
            mappingOptions = MappingOptions.Default;
			sqlOptions = SqlOptions.Default;
		}

		private void FireChanged()
		{
			// With no subscribers the field is null, and nothing is raised.
			if (changed != null)
			{
                changed(this, EventArgs.Empty);
			}
		}
        internal EventHandler changed;

		/// <summary>
		/// Full version of the constructor
		/// </summary>
		/// <param name="mappingOptions">Compare mapping options (corresponds to <see cref="MappingOptions" /> property)</param>
        /// <param name="comparisonOptions">Compare comparison options (corresponds to <see cref="ComparisonOptions" /> property)</param>
		/// <param name="sqlOptions">Compare SQL options (corresponds to <see cref="SqlOptions" /> property)</param>
        public EngineDataCompareOptions(MappingOptions mappingOptions, ComparisonOptions comparisonOptions, SqlOptions sqlOptions)
		{
			this.mappingOptions = mappingOptions;
            this.comparisonOptions = comparisonOptions;
			this.sqlOptions = sqlOptions;

		}


		/// <summary>
		/// <para>Mapping options define how the names of objects are treated when matching different objects.</para>
		/// </summary>
        public MappingOptions MappingOptions
		{
            get { return mappingOptions; }
            set
            {
                if (mappingOptions != value)
                {
                    // The event fires before the new value is stored, so a handler that reads this
                    // property still sees the old value. Assigning an equal value raises no event.
                    FireChanged();
                }
                mappingOptions = value;
            }
		}

        /// <summary>
        /// Returns array of available mapping options
        /// </summary>
        /// <returns>Array of available mapping options</returns>
        public static MappingOptions[] GetAvailableMappingOptions()
        {
            // A new array is built on each call, so callers may change the result without
            // affecting later calls.
            return (MappingOptions[])new MappingOptions[] { 
                MappingOptions.IgnoreCase,
                MappingOptions.IgnoreSpaces,
                MappingOptions.IgnoreUnderscores,
                MappingOptions.IncludeIndexedViews,
                MappingOptions.IncludeTimestamps,
                MappingOptions.IncludeIdentities
            };
        }

		/// <summary>
		/// How the data differences are identified and rows compared
		/// </summary>
        public ComparisonOptions ComparisonOptions
		{
            get { return comparisonOptions; }
            set
            {
                if (comparisonOptions != value)
                {
                    // The event fires before the new value is stored, so handlers still see the
                    // old comparison options.
                    FireChanged();
                }
                comparisonOptions = value;
            }
		}

        /// <summary>
        /// Returns array of comparison options
        /// </summary>
        /// <returns>Array of available comparison options</returns>
        public static ComparisonOptions[] GetAvailableComparisonOptions()
        {
            // A new array is built on each call, so callers may change it freely.
            return new ComparisonOptions[] {
                ComparisonOptions.TrimTrailingSpaces,
                ComparisonOptions.ForceBinaryCollation,
                ComparisonOptions.UseChecksumComparison,
                ComparisonOptions.CompressTemporaryFiles
            };
        }

		/// <summary>
		/// Special options relating to applying the differences found.
		/// </summary>
		public SqlOptions SqlOptions
		{
            get { return sqlOptions; }
            set
            {
                if (sqlOptions != value)
                {
                    // The event fires before the new value is stored, so handlers still see the
                    // old SQL options.
                    FireChanged();
                }
                sqlOptions = value;
            }
		}

        /// <summary>
        /// Returns array of available sql options
        /// </summary>
        /// <returns>Array of sql options</returns>
        public static SqlOptions[] GetAvailableSqlOptions()
        {
            // A new array is built on each call, so callers may change it freely.
            return (SqlOptions[])new SqlOptions[] {
                SqlOptions.DisableKeys,
                SqlOptions.DisableTriggers,
                SqlOptions.DropConstraintsAndIndexes,
                SqlOptions.UseTransactions,
                SqlOptions.TransportCLRBinary,
                SqlOptions.DDLTriggerDisable,
                SqlOptions.ReseedIdentity
            };
        }

        /// <summary>
        /// Names the program that wrote a synchronization script, in the script's comment header.
        /// </summary>
        public string ProductInfo { get; set; } = "SQL Data Compare Engine version " +
                                                  typeof(EngineDataCompareOptions).Assembly.GetName().Version;

		#region Private fields

		private MappingOptions mappingOptions;
		private ComparisonOptions comparisonOptions;
		private SqlOptions sqlOptions;

		#endregion

        #region Prepare string

        static char[] ignoreSpaceChars = GetIgnoreSpaceChars();
        static char[] ignoreUnderscoreChars = GetIgnoreUnderscoreChars();
        static char[] ignoreUnderscoreSpaceChars = GetIgnoreUnderscoreSpaceChars();

        private static char[] GetIgnoreSpaceChars()
        {
            return new char[] {
                ' ', '\u00A0', '\u2000', '\u2001', '\u2002', '\u2003', '\u2004', '\u2005',
                '\u2006', '\u2007', '\u2008', '\u2009', '\u200A', '\u200B', '\u3000'
            };
        }

        private static char[] GetIgnoreUnderscoreChars()
        {
            return new char[] {
                '_', '\u203F', '\u2040', '\uFE33', '\uFE34', '\uFE4D', '\uFE4E', '\uFE4F', '\uFF3F'
            };
        }

        private static char[] GetIgnoreUnderscoreSpaceChars()
        {
            return new char[] {
                '_', ' ', '\u203F', '\u2040', '\uFE33', '\uFE34', '\uFE4D', '\uFE4E', '\uFE4F', '\uFF3F',
                '\u00A0', '\u2000', '\u2001', '\u2002', '\u2003', '\u2004', '\u2005', '\u2006',
                '\u2007', '\u2008', '\u2009', '\u200A', '\u200B', '\u3000'
            };
        }

        /// <summary>
        /// The fullName flag selects whether the fully qualified name or the plain name is used as
        /// the matching key.
        /// </summary>
        internal static string PrepareString(MappingOptions mappingOptions, IDatabaseObject reader, bool fullName)
        {
            string name;
            if (fullName)
            {
                name = reader.FullyQualifiedName;
            }
            else
            {
                name = reader.Name;
            }
            return PrepareString(mappingOptions, name);
        }

		/// <summary>
		/// Prepare name ready for comparison.  The order in which we remove characters is indeterminate,
		/// but lower casing the string does not affect removal of characters.
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		public static string PrepareString(MappingOptions mappingOptions, string name)
		{
			// A null name is passed through as null rather than being turned into an empty string.
			if (name == null) return null;

			// Each flag is tested separately, so any combination of IgnoreSpaces,
			// IgnoreUnderscores and IgnoreCase applies independently.
			bool ignoreSpaces = (mappingOptions & MappingOptions.IgnoreSpaces) != 0;
			bool ignoreUnderscores = (mappingOptions & MappingOptions.IgnoreUnderscores) != 0;

			if (ignoreSpaces || ignoreUnderscores)
			{
				char[] charsToRemove;
				// The combined set must stay the union of the space and underscore sets, so a
				// character added to one of them must also be added here.
				if (ignoreSpaces && ignoreUnderscores)
				{
					charsToRemove = ignoreUnderscoreSpaceChars;
				}
				else if (ignoreSpaces)
				{
					charsToRemove = ignoreSpaceChars;
				}
				else
				{
					charsToRemove = ignoreUnderscoreChars;
				}

				int pos;
				// Each pass rescans from the start and removes one matching character. The loop
				// ends once no listed character is left, and a name made only of such characters
				// becomes an empty string rather than null. For example, "a _b" with both flags
				// set becomes "ab" after two passes.
				while ((pos = name.IndexOfAny(charsToRemove)) > -1)
				{
					name = name.Remove(pos, 1);
				}
			}


			// Lower casing runs after removal. The listed characters have no case forms, so the
			// order does not change the result. The invariant culture gives the same key whatever
			// the thread culture is.
			if ((mappingOptions & MappingOptions.IgnoreCase) != 0)
				name = name.ToLower(System.Globalization.CultureInfo.InvariantCulture);

			return name;
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// Implementation of the custom serialization for EngineCompareOptions class
		/// </summary>
		/// <param name="info">SerializationInfo object</param>
		/// <param name="context">Steaming context</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// A null info is rejected with an ArgumentException that carries a localised message.
			if (info == null)
				throw new ArgumentException(StringResources.GetString("ERR_NOT_NULL"), "info");

            // These keys are read back by the deserialisation constructor. Renaming them breaks
            // settings that were stored earlier.
            info.AddValue("mo", mappingOptions);
            info.AddValue("co", comparisonOptions);
			info.AddValue("so", sqlOptions);
		}

		/// <summary>
		/// Special constructor for deserialization
		/// </summary>
		/// <param name="info">Serialization info</param>
		/// <param name="context">Serialization context</param>
		internal EngineDataCompareOptions(SerializationInfo info, StreamingContext context)
		{
			// The keys "mo", "co" and "so" must match the ones written in GetObjectData, or older
			// serialised settings will not load.
			mappingOptions = (MappingOptions)info.GetInt32("mo");
			comparisonOptions = (ComparisonOptions)info.GetInt32("co");
			sqlOptions = (SqlOptions)info.GetInt32("so");
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Creates copy of the EngineCompareOptions object
		/// </summary>
		/// <returns>Copy of the object</returns>
		public object Clone()
		{
			// Only the three option values are copied. Handlers attached to changed stay with the
			// original object.
			return new EngineDataCompareOptions(mappingOptions, comparisonOptions, sqlOptions);
		}

		#endregion

        private static readonly ResourceManager StringResources = new ResourceManager(typeof(EngineDataCompareOptions));
	}
    #endregion 

}
