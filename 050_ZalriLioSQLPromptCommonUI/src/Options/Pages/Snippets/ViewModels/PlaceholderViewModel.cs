/*
 * Holds one snippet placeholder's name and default value for editing, with change notification
 * through ViewModelBase.SetField. A rename is applied only when every handler attached to
 * ValidatingPlaceholderName accepts it. The format check is attached in the constructor, and an
 * owning collection can attach more. After an accepted rename, NameChanged reports the old and new
 * names.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels
{
    public class PlaceholderViewModel : ViewModelBase
    {
        private string _defaultValue;
        private string _name;

        public event Action<string, string> NameChanged;
        public event Func<string, bool> ValidatingPlaceholderName;

        public PlaceholderViewModel(ISnippetPlaceholder placeholder) : this(placeholder.Name, placeholder.DefaultValue) { }

        public PlaceholderViewModel(string name, string defaultValue)
        {
            _name = name;
            DefaultValue = defaultValue;

            // Attached at construction so every instance rejects badly formed names even when no
            // owner has subscribed.
            ValidatingPlaceholderName += PlaceholderNameIsValid;
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (NameIsValid(value))
                {
                    var oldName = _name;
                    SetField(ref _name, value);
                    // oldName was read before SetField, so handlers get the name as it was before
                    // the rename.
                    OnNameChanged(oldName, _name);
                }
            }
        }

        private bool NameIsValid(string value)
        {
            // Each delegate is called on its own, because invoking a multicast Func returns only
            // the last result; one false rejects the name, and Any stops at that first false.
            if (ValidatingPlaceholderName != null && ValidatingPlaceholderName.GetInvocationList().Cast<Func<string, bool>>().Any(validationFunction => !validationFunction(value)))
            {
                return false;
            }

            return true;
        }

        public string DefaultValue
        {
            get { return _defaultValue; }
            set { SetField(ref _defaultValue, value); }
        }

        internal static bool PlaceholderNameIsValid(string name)
        {
            // Wrapping the name in dollar signs and anchoring the pattern means the whole $name$
            // token must match, not just part of it.
            return Regex.IsMatch(string.Format("${0}$", name), string.Format("^{0}$", SnippetPlaceholdersContainerFactory.UserDefinedSnippetPlaceholderRegex));
        }

        public PlaceholderViewModel Clone()
        {
            // The copy gets only the built-in format check; validators and NameChanged handlers
            // attached to this instance are not carried over.
            return new PlaceholderViewModel(Name, DefaultValue);
        }

        private void OnNameChanged(string oldName, string newName)
        {
            NameChanged?.Invoke(oldName, newName);
        }
    }
}
