/*
 * Wraps one IOption to give the grouping and label strings used to list it, and exposes its
 * unsaved value as a selectable flag. MainType and SubType fall back to localized placeholder
 * text, and then to an empty string, so they never return null.
 */
namespace DependencyTracker.Core
{
    internal class OptionDescriptor
    {
        private readonly IOption option;

        public OptionDescriptor(IOption option)
        {
            this.option = option;
        }

        public IOption Option
        {
            get
            {
                return this.option;
            }
        }

        public string MainType
        {
            get
            {
                string category = this.Option.Category;
                // An empty category counts the same as a missing one, so both get the placeholder.
                if ((category == null) || (category.Length == 0))
                {
                    category = LocalizedStrings.GetText("Options.Category.Unknown");
                }
                // Covers the localized lookup itself yielding null.
                if (category == null)
                {
                    category = string.Empty;
                }
                return category;
            }
        }

        public string SubType
        {
            get
            {
                string subCategory = this.Option.SubCategory;
                if ((subCategory == null) || (subCategory.Length == 0))
                {
                    subCategory = LocalizedStrings.GetText("Options.SubCategory.Unknown");
                }
                if (subCategory == null)
                {
                    subCategory = string.Empty;
                }
                return subCategory;
            }
        }

        public string Title
        {
            get
            {
                // Only null falls back to Name; an empty FriendlyName is returned as is.
                if (this.Option.FriendlyName != null)
                {
                    return this.Option.FriendlyName;
                }
                return this.Option.Name;
            }
        }

        public string Description
        {
            get
            {
                if (this.Option.HelpText != null)
                {
                    return this.Option.HelpText;
                }
                // Never null, unlike Title, which returns Name when FriendlyName is null.
                return string.Empty;
            }
        }

        public bool Selected
        {
            get
            {
                // No state is kept here; reads and writes go straight to the wrapped option's
                // UnsavedValue.
                return this.Option.UnsavedValue;
            }
            set
            {
                this.Option.UnsavedValue = value;
            }
        }
    }
}
