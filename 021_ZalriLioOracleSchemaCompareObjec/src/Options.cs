/*
 * Holds the set of enabled comparison options as an enum-keyed flag collection and converts it to
 * and from text. Serialize writes every Option value, with disabled ones prefixed by '-', and the
 * version 2 path reads such lists back: it starts from the Default set and applies each entry in
 * order, expanding legacy names through two mapping tables. Storage options form a contiguous enum
 * range that the storage helpers query, with IncludeAllStorage acting as a switch for the whole
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Logging.Extensions;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils.Collections;


namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Options governing the execution of a comparison. These options can be persisted.
    /// </summary>
    [Serializable]
    public class Options : EnumCollection<Option>
    {
        #region Members / Properties

        public Options()
        {
        }

        /// <summary>
        /// Creates a new and valid <see cref="Options"/> object.
        /// Note that certain <see cref="Option">Options</see> modify the behaviour of others.
        /// </summary>
        /// <returns>An <see cref="Options"/> object.</returns>
        public static Options Default
        {
            get
            {
                // A fresh instance is built on each access, so callers can modify the result
                // without affecting later calls.
                return new()
                {
                    Option.IncludeScriptHeader,
                    Option.IgnoreWhitespace,
                    Option.IgnoreDoubleQuotes,
                    Option.FastDependencies,
                    Option.IgnoreCrossSchemaDependencies,
                    Option.IgnoreSequenceCurrentValue,
                    Option.IncludeSetDefineOff,
                    Option.IgnoreMviewStartWithValue,
                    Option.DetectRenamedColumns,
                    Option.IncludeCrossSchemaPermissions
                };
            }
        }

        /// <summary>
        /// Selection depends on the numeric order of the Option enum: only values from
        /// IncludeAllStorage to IncludeStorageClustering inclusive count, so a new storage option
        /// must be declared inside that range. This field must stay above OldOptionMapRemove,
        /// because static initializers run in textual order and that map reads StorageOptions.
        /// </summary>
        private static readonly List<Option> s_StorageOptions =
            new(
                Enum.GetValues(typeof(Option))
                    .Cast<Option>()
                    .Where(option => (int)option >= (int)Option.IncludeAllStorage && (int)option <= (int)Option.IncludeStorageClustering)
            );

        public static IEnumerable<Option> StorageOptions => s_StorageOptions;

        #endregion

        #region Constructors

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        protected Options(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            var version = info.GetInt32("version");
            switch (version)
            {
                case 1:
                    // Old Enum collection based serialization
                    Deserialize(info);
                    break;
                case 2:
                    // Version 2 stores the options as one comma-separated string under the
                    // "options" name.
                    Deserialize(info.GetString(SerializationName).Split(','));
                    break;
                default:
                    // Stored versions other than 1 and 2 throw.
                    throw new ArgumentException(string.Format("Options version {0} is not supported", version), nameof(info));
            }
        }

        public void Deserialize(int version, IEnumerable<string> optionList)
        {
            // Only the text-list format is accepted here; version 1 data goes through the
            // serialization constructor.
            if (version != 2)
            {
                throw new ArgumentException("version can only be 2", nameof(version));
            }
            Deserialize(optionList);
        }

        public void Deserialize(IEnumerable<string> optionList)
        {
            IEnumerable<string> invalidOptions;
            var ok = Deserialize(optionList, out invalidOptions);
            if (!ok)
            {
                // Unrecognised entries are logged, not thrown, and the valid entries in the same
                // list have already been applied.
                ZalriLio.Logging.SharedUtilsLog.SharedUtils.Logging.Logger.LogError("Options", "Unrecognised options: '" + string.Join("', '", invalidOptions) + "'");
            }
        }

        public bool Deserialize(IEnumerable<string> optionList, out IEnumerable<string> invalidOptions)
        {
            var invalidLocopts = new List<string>();

            // Default options are switched on first, so an entry missing from the list keeps its
            // default value, while a list written by Serialize names every option and so overrides
            // them all.
            foreach (var opt in Default)
            {
                this[opt] = true;
            }

            foreach (var o in optionList)
            {
                // A leading '-' disables the option, and TrimStart removes every leading '-', so
                // "--X" is read the same as "-X".
                var isPositive = !o.StartsWith("-");
                var opt = o.TrimStart('-');
                IEnumerable<Option> useOpts;
                // Legacy names are checked before the enum. For the removal map the sense is
                // inverted: "IgnoreStorage" sets every storage option false, and "-IgnoreStorage"
                // sets them all true.
                if (OldOptionMapRemove.TryGetValue(opt, out useOpts))
                {
                    foreach (var useOpt in useOpts)
                    {
                        this[useOpt] = !isPositive;
                    }
                }
                else
                {
                    IEnumerable<Option> useOptionsForRemovedLegacy;
                    if (OldOptionMapAdd.TryGetValue(opt, out useOptionsForRemovedLegacy))
                    {
                        foreach (var useOpt in useOptionsForRemovedLegacy)
                        {
                            // For example, "IncludeStorageTablespaceAndPartitioning" turns on both
                            // IncludeStorageTablespace and IncludeStoragePartitioning, and its '-'
                            // form turns both off.
                            this[useOpt] = isPositive;
                        }
                    }
                    else
                    {
                        Option locopt;
                        // Parsing ignores case, so "ignorewhitespace" sets IgnoreWhitespace.
                        if (Enum.TryParse<Option>(opt, true, out locopt))
                        {
                            this[locopt] = isPositive;
                        }
                        else
                        {
                            // The name is recorded without its '-' prefix.
                            invalidLocopts.Add(opt);
                        }
                    }
                }
            }
            invalidOptions = invalidLocopts;
            return invalidLocopts.Count == 0;
        }

        #endregion

        protected override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("version", Version);
            info.AddValue(SerializationName, Serialize().GetList(','));
        }

        public List<string> Serialize()
        {
            List<string> result = [];
            // Every enum value is written, enabled or not, so the output fully determines the set
            // when it is read back.
            foreach (Option option in Enum.GetValues(typeof(Option)))
            {
                if (this[option])
                {
                    result.Add(option.ToString());
                }
                else
                {
                    result.Add("-" + option.ToString());
                }
            }
            return result; 
        }

        protected override int Version
        {
            get { return 2; }
        }

        protected sealed override string SerializationName
        {
            get { return "options"; }
        }

        public bool HasStorageOption(params Option[] option)
        {
            // IncludeAllStorage makes any query true; otherwise the result is true when any listed
            // option is on, and with no arguments only IncludeAllStorage is checked.
            return this[Option.IncludeAllStorage] || option.Any(o => this[o]);
        }

        public bool HasAnyOtherStorageOption()
        {
            // IncludeAllStorage is excluded, so this tells whether individual storage options were
            // chosen.
            return StorageOptions
                .Where(o => o != Option.IncludeAllStorage)
                .Any(storageOption => this[storageOption]);
        }

        public bool HasAnyStorageOption()
        {
            return StorageOptions.Any(storageOption => this[storageOption]);
        }

        internal static Dictionary<string, IEnumerable<Option>>
            OldOptionMapAdd
        { get; } = new()
        {
            { "IncludeStorageTablespaceAndPartitioning", [Option.IncludeStorageTablespace, Option.IncludeStoragePartitioning] },
        };

        internal static Dictionary<string, IEnumerable<Option>>
            OldOptionMapRemove
        { get; } = new()
        {
            { "IgnoreStorage", StorageOptions },
        };

        public override string ToString()
        {
            return Serialize().GetList(',');
        }
    }
}
