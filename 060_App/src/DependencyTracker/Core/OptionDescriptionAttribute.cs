/*
 * Marks a field or enum member as a boolean option. It carries the option's display text, default
 * value and an optional name override, all fixed by the constructor overloads. Fields that an
 * overload does not set keep their initial values: empty strings for category, subcategory and
 * name, null for friendly name and help text, false for the default. Options treat an empty Name
 * as a cue to use the member's own name. They read FriendlyName, HelpText, Category and
 * SubCategory either as literal text or as resource keys.
 */
using System;
namespace DependencyTracker.Core
{
    /// <summary>
    /// Enum members are fields of their enum type, so this one target covers both the enum and the
    /// object-field options.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class OptionDescriptionAttribute : Attribute
    {
        private readonly string _friendlyName;

        private readonly string _helpText;

        private readonly bool _defaultValue;

        private readonly string _category = string.Empty;

        private readonly string _subCategory = string.Empty;

        /// <summary>
        /// An empty name makes the option fall back to its field key or field name.
        /// </summary>
        private readonly string _name = string.Empty;

        public string FriendlyName => this._friendlyName;

        public string HelpText => this._helpText;

        public string Category => this._category;

        public string SubCategory => this._subCategory;

        public bool DefaultValue => this._defaultValue;

        public string Name => this._name;

        public OptionDescriptionAttribute(string friendlyName, string helpText)
        {
            this._friendlyName = friendlyName;
            this._helpText = helpText;
        }

        public OptionDescriptionAttribute(string category, string friendlyName, string helpText)
        {
            this._category = category;
            this._friendlyName = friendlyName;
            this._helpText = helpText;
        }

        public OptionDescriptionAttribute(string category, string subCategory, string friendlyName, string helpText)
        {
            this._category = category;
            this._subCategory = subCategory;
            this._friendlyName = friendlyName;
            this._helpText = helpText;
        }

        public OptionDescriptionAttribute(string category, string subCategory, string friendlyName, string helpText, bool defaultValue)
        {
            this._category = category;
            this._subCategory = subCategory;
            this._friendlyName = friendlyName;
            this._helpText = helpText;
            this._defaultValue = defaultValue;
        }

        public OptionDescriptionAttribute(string category, string subCategory, string friendlyName, string helpText, bool defaultValue, string name)
        {
            this._category = category;
            this._subCategory = subCategory;
            this._friendlyName = friendlyName;
            this._helpText = helpText;
            this._defaultValue = defaultValue;
            this._name = name;
        }

        /// <summary>
        /// Friendly name and help text stay null here. With a resource manager, the lookup then
        /// skips the empty key and tries keys such as "&lt;name&gt;.FriendlyName".
        /// </summary>
        public OptionDescriptionAttribute(bool defaultValue, string name)
        {
            this._defaultValue = defaultValue;
            this._name = name;
        }

        /// <summary>
        /// Only the default is set, so the option is named after its member, and all texts come
        /// from fallback keys or stay empty.
        /// </summary>
        public OptionDescriptionAttribute(bool defaultValue)
        {
            this._defaultValue = defaultValue;
        }
    }
}
