/*
 * Fills in an option's friendly name, help text, category and subcategory. The texts come either
 * from a ResourceManager or straight from the OptionDescriptionAttribute. Subclasses supply
 * ResourceKeyName, which is both the prefix for fallback resource keys and the friendly name of
 * last resort. LoadLocalizedText reads ResourceKeyName, so it must run after the subclass has what
 * that property needs. Until it runs, all four texts are empty strings.
 */
using System;
using System.Resources;

namespace DependencyTracker.Core
{
    internal abstract class LocalizedOptionBase
    {
        protected const string FriendlyNameKey = "FriendlyName";

        protected const string HelpTextKey = "HelpText";

        protected const string CategoryKey = "Category";

        protected const string SubCategoryKey = "SubCategory";

        protected OptionDescriptionAttribute attribute;

        protected string localizedCategory = string.Empty;

        protected string localizedFriendlyName = string.Empty;

        protected string localizedHelpText = string.Empty;

        protected string localizedSubCategory = string.Empty;

        /// <summary>
        /// Both subclasses here return their Name, which can read attribute. That is why attribute
        /// is stored first inside LoadLocalizedText.
        /// </summary>
        protected abstract string ResourceKeyName { get; }

        public void LoadLocalizedText(OptionDescriptionAttribute optionAttribute, ResourceManager resourceManager)
        {
            attribute = optionAttribute;
            if (resourceManager != null && attribute != null)
            {
                localizedFriendlyName = this.GetLocalizedString(resourceManager, attribute.FriendlyName, FriendlyNameKey);
                if (localizedFriendlyName == null || localizedFriendlyName.Length == 0)
                {
                    // If neither resource key yields text, the option shows its key name rather
                    // than a blank label.
                    localizedFriendlyName = this.ResourceKeyName;
                }
                localizedHelpText = this.GetLocalizedString(resourceManager, attribute.HelpText, HelpTextKey);
                localizedCategory = this.GetLocalizedString(resourceManager, attribute.Category, CategoryKey);
                localizedSubCategory = this.GetLocalizedString(resourceManager, attribute.SubCategory, SubCategoryKey);
            }
            else
            {
                // Without a resource manager, the attribute's strings are used as given, so they
                // may be null, unlike the resource path, which returns empty strings.
                localizedFriendlyName = attribute.FriendlyName;
                localizedHelpText = attribute.HelpText;
                localizedCategory = attribute.Category;
                localizedSubCategory = attribute.SubCategory;
            }
        }

        protected string GetLocalizedString(ResourceManager resourceManager, string resourceKey, string suffix)
        {
            string text = null;
            // The attribute's own text is first tried as a resource key. An empty key is skipped,
            // and an exception from the lookup counts as not found.
            if (resourceKey != null && resourceKey.Length > 0)
            {
                try
                {
                    text = resourceManager.GetString(resourceKey);
                }
                catch (Exception)
                {
                    text = null;
                }
            }
            if (text == null || text.Length == 0)
            {
                try
                {
                    // For ResourceKeyName "ShowAll" and suffix "HelpText", the fallback key is
                    // "ShowAll.HelpText".
                    text = resourceManager.GetString(string.Format("{0}.{1}", this.ResourceKeyName, suffix));
                }
                catch (Exception)
                {
                    text = null;
                }
            }
            // The result is never null: when both lookups miss, the caller gets an empty string.
            if (text == null)
            {
                text = string.Empty;
            }
            return text;
        }
    }
}
