using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.Options
{
    /// <summary>
    /// Holds the options shown by its views (AddView). A view lists FilteredOptions and is told by
    /// the events when the whole set, the filter or one option's value changes; OptionChanged is
    /// raised with the option as sender.
    /// </summary>
    public class OptionController : Component
    {
        private readonly List<IOptionView> m_Views = new List<IOptionView>();
        private IList<IOption> m_Options;
        private string m_FilterPhrase;

        public event EventHandler FilterOptionsChanged;
        public event EventHandler AllOptionsChanged;
        public event EventHandler OptionChanged;
        public event EventHandler StartingUpdate;
        public event EventHandler FinishedUpdate;

        /// <summary>
        /// The options RestoreDefaults copies their values from, matched by Identifier.
        /// </summary>
        public IList<IOption> StandardDefaults { get; set; }

        public bool DefaultsInLocalMachine { get; set; }
        public string DefaultsRegistryKey { get; set; }
        public string DefaultsRegistryValue { get; set; }

        public IList<IOption> Options
        {
            get { return m_Options; }
            set
            {
                if (m_Options != null)
                    foreach (IOption option in m_Options)
                        option.ValueChanged -= OnOptionValueChanged;
                m_Options = value;
                if (m_Options != null)
                    foreach (IOption option in m_Options)
                        option.ValueChanged += OnOptionValueChanged;
                if (AllOptionsChanged != null)
                    AllOptionsChanged(this, EventArgs.Empty);
            }
        }

        public string FilterPhrase
        {
            get { return m_FilterPhrase; }
            set
            {
                m_FilterPhrase = value;
                if (FilterOptionsChanged != null)
                    FilterOptionsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The options whose title holds FilterPhrase (any case), in order. Section headers (an Image
        /// or null value) always pass; the views drop headers left without options.
        /// </summary>
        public IEnumerable<IOption> FilteredOptions
        {
            get
            {
                if (m_Options == null)
                    yield break;
                foreach (IOption option in m_Options)
                {
                    if (string.IsNullOrEmpty(m_FilterPhrase) || option.Value == null || option.Value is Image
                        || TitleForOption(option).IndexOf(m_FilterPhrase, StringComparison.CurrentCultureIgnoreCase) >= 0)
                        yield return option;
                }
            }
        }

        /// <summary>
        /// The option's title; the tree holds no title resources, so this is its Identifier.
        /// </summary>
        public string TitleForOption(IOption option)
        {
            return option.Identifier;
        }

        public void AddView(IOptionView view)
        {
            if (!m_Views.Contains(view))
            {
                m_Views.Add(view);
                view.Disposed += OnViewDisposed;
            }
        }

        public void RemoveView(IOptionView view)
        {
            if (m_Views.Remove(view))
                view.Disposed -= OnViewDisposed;
        }

        /// <summary>
        /// Sets each option to the value of the StandardDefaults option with the same Identifier,
        /// as one batch between StartingUpdate and FinishedUpdate; options with no default keep
        /// their value.
        /// </summary>
        public void RestoreDefaults()
        {
            if (m_Options == null || StandardDefaults == null)
                return;
            Dictionary<string, IOption> defaults = new Dictionary<string, IOption>();
            foreach (IOption option in StandardDefaults)
                defaults[option.Identifier] = option;
            if (StartingUpdate != null)
                StartingUpdate(this, EventArgs.Empty);
            try
            {
                foreach (IOption option in m_Options)
                {
                    IOption standard;
                    if (defaults.TryGetValue(option.Identifier, out standard) && !Equals(option.Value, standard.Value))
                        option.Value = standard.Value;
                }
            }
            finally
            {
                if (FinishedUpdate != null)
                    FinishedUpdate(this, EventArgs.Empty);
            }
        }

        private void OnOptionValueChanged(object sender, EventArgs e)
        {
            if (OptionChanged != null)
                OptionChanged(sender, e);
        }

        private void OnViewDisposed(object sender, EventArgs e)
        {
            RemoveView((IOptionView)sender);
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooked without raising AllOptionsChanged: the views are going away too.
            if (disposing && m_Options != null)
                foreach (IOption option in m_Options)
                    option.ValueChanged -= OnOptionValueChanged;
            base.Dispose(disposing);
        }
    }
}
