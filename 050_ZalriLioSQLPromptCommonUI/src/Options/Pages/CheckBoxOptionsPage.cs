using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    /// <summary>
    /// Written from the callers (DefaultOptionsFormFactory, OptionsForm): the plainest options page,
    /// one check box per boolean option, in the other pages' way: PopulateUi loads the staged
    /// options with the handlers detached, and each change is copied straight back.
    /// </summary>
    public abstract class CheckBoxOptionsPage : OptionsPageBase
    {
        private readonly FlowLayoutPanel _panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
        private readonly List<Tuple<CheckBox, Func<AllOptions, bool>, Action<AllOptions, bool>>> _checkBoxes = new List<Tuple<CheckBox, Func<AllOptions, bool>, Action<AllOptions, bool>>>();

        protected CheckBoxOptionsPage(AllOptions options) : base(options)
        {
            Controls.Add(_panel);
        }

        /// <summary>The tag names the option, as the designed pages' tags do ("Engine.QualifyObjectNames").</summary>
        protected void AddCheckBox(string text, string tag, Func<AllOptions, bool> get, Action<AllOptions, bool> set)
        {
            var checkBox = new CheckBox { Text = text, Tag = tag, AutoSize = true, Name = "_" + tag.Substring(tag.IndexOf('.') + 1) };
            _panel.Controls.Add(checkBox);
            _checkBoxes.Add(Tuple.Create(checkBox, get, set));
        }

        protected override void PopulateUi()
        {
            foreach (var entry in _checkBoxes)
            {
                entry.Item1.CheckedChanged -= UpdateOptionsFromUi;
                entry.Item1.Checked = entry.Item2(_options);
                entry.Item1.CheckedChanged += UpdateOptionsFromUi;
            }
        }

        private void UpdateOptionsFromUi(object sender, EventArgs e)
        {
            foreach (var entry in _checkBoxes)
            {
                entry.Item3(_options, entry.Item1.Checked);
            }
        }
    }
}
