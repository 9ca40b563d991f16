/*
 * Exposes one flag of an enum value as a boolean option. Reading tests whether the field's bits
 * are all set in the reflector's value, and writing sets or clears those bits. Options built from
 * the same EnumReflector share and change one combined value. Name comes from the attribute when
 * it gives one, otherwise from the field key, and the display texts come from the base class.
 */
namespace DependencyTracker.Core
{
    internal class EnumFlagOption : LocalizedOptionBase, IOption
    {
        private readonly EnumReflector reflector;

        private readonly EnumField enumField;

        public virtual string Name
        {
            get
            {
                if (attribute != null && attribute.Name != null && attribute.Name.Length > 0)
                {
                    return attribute.Name;
                }
                return enumField.Key;
            }
        }

        public virtual bool Value
        {
            get
            {
                // Every bit of the field must be set; a field whose value is zero always reads
                // true, since anything AND zero equals zero.
                return (reflector.Value & enumField.Value) == enumField.Value;
            }
            set
            {
                if (value)
                {
                    reflector.Value |= enumField.Value;
                }
                else
                {
                    // Clearing ANDs with the complement mask, so a reflector value of 0b0110 and a
                    // field of 0b0010 leave 0b0100.
                    reflector.Value &= ~enumField.Value;
                }
            }
        }

        public virtual bool DefaultValue
        {
            get
            {
                if (attribute == null)
                {
                    return false;
                }
                return attribute.DefaultValue;
            }
        }

        public virtual bool UnsavedValue { get; set; }

        public virtual string FriendlyName => localizedFriendlyName;

        public virtual string HelpText => localizedHelpText;

        public virtual string Category => localizedCategory;

        public virtual string SubCategory => localizedSubCategory;

        protected override string ResourceKeyName => Name;

        public EnumFlagOption(EnumReflector helper, EnumField pair, OptionDescriptionAttribute attr, System.Resources.ResourceManager resourceManager)
        {
            reflector = helper;
            enumField = pair;
            // This seeds the pending value from the live flag before the texts load. Value does
            // not read attribute, so it can run before LoadLocalizedText stores it.
            UnsavedValue = Value;
            LoadLocalizedText(attr, resourceManager);
        }
    }
}
