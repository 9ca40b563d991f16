/*
 * Wraps one reflected field of a container object as a boolean option. Value reads the field
 * through RawValue and converts it with Convert.ToBoolean. Writing converts the bool to the
 * field's declared type, so numeric fields can also back an option. A failed conversion reads as
 * false, and on write it is dropped without notice. UnsavedValue holds a pending copy that
 * OptionsPersister moves to and from Value.
 */
using System;
using System.Reflection;
using System.Resources;

namespace DependencyTracker.Core
{
    internal class FieldOption : LocalizedOptionBase, IOption
    {
        protected object container;

        protected Type containerType;

        protected FieldInfo field;

        protected bool unsavedValue;

        public virtual string Name
        {
            get
            {
                if (attribute != null && attribute.Name != null && attribute.Name.Length > 0)
                {
                    return attribute.Name;
                }
                // With no Name override in the attribute, the option is keyed by the reflected
                // field name.
                return this.field.Name;
            }
        }

        public virtual bool Value
        {
            get
            {
                try
                {
                    // Convert.ToBoolean maps nonzero numbers to true and a null field to false. A
                    // string field must hold "True" or "False" (case ignored); anything else
                    // throws and is read as false here.
                    return Convert.ToBoolean(RawValue);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            set
            {
                try
                {
                    // For an int field, true is stored as 1 and false as 0. If the field type
                    // cannot take a bool, the conversion throws and the field keeps its old value.
                    RawValue = Convert.ChangeType(value, this.field.FieldType);
                }
                catch (Exception)
                {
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

        public virtual bool UnsavedValue
        {
            get
            {
                return unsavedValue;
            }
            set
            {
                unsavedValue = value;
            }
        }

        public virtual string FriendlyName => localizedFriendlyName;

        public virtual string HelpText => localizedHelpText;

        public virtual string Category => localizedCategory;

        public virtual string SubCategory => localizedSubCategory;

        protected virtual object RawValue
        {
            get
            {
                // container is the object passed to the constructor, so every read and write goes
                // to that one instance.
                return this.field.GetValue(container);
            }
            set
            {
                this.field.SetValue(container, value);
            }
        }

        protected override string ResourceKeyName => Name;

        public FieldOption(Type containerType, object container, FieldInfo field, OptionDescriptionAttribute attr, ResourceManager resourceManager)
        {
            this.containerType = containerType;
            this.container = container;
            this.field = field;
            // This must come after field and container are set, because Value reads the field. The
            // pending value then starts equal to the live one.
            UnsavedValue = Value;
            LoadLocalizedText(attr, resourceManager);
        }
    }
}
