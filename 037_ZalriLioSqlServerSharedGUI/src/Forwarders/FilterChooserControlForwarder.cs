/*
 * Forwards every member of the filter chooser interface to a control assigned later through a
 * property. No member checks for a missing target, so FilterChooserControl must be set before any
 * property, method or event accessor is used, or a NullReferenceException is thrown. Properties
 * keep no copy of their values here, and event add and remove accessors pass handlers straight to
 * the target's events, so both state and subscriptions live on that control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.SqlServer.SharedGUI.Controls.Filtering;
using ZalriLio.SqlServer.SharedGUI.Controls.Filtering.FilteringEventArgs;

namespace ZalriLio.SqlServer.SharedGUI.Forwarders
{
    // This class is a forwarder for IFilterChooserControl so that the control it forwards to can be set later
    internal class FilterChooserControlForwarder : IFilterChooserControl
    {
        /// <summary>
        /// Replacing the target does not move existing subscriptions: handlers added earlier stay
        /// on the old control, and removing them afterwards is sent to the new one, where they were
        /// never added.
        /// </summary>
        [PublicAPI]
        public IFilterChooserControl FilterChooserControl { get; set; }

        #region IFilterChooserControl members

        public void SetFilterCount(int filterCount)
        {
            FilterChooserControl.SetFilterCount(filterCount);
        }

        public bool Visible
        {
            get => FilterChooserControl.Visible;
            // Visibility, the custom-filter flag and the three fonts are read from and written to
            // the current target only, so values set before the target is replaced are not carried
            // over to the new one.
            set => FilterChooserControl.Visible = value;
        }

        public bool CustomFiltersEnabled
        {
            get => FilterChooserControl.CustomFiltersEnabled;
            set => FilterChooserControl.CustomFiltersEnabled = value;
        }

        public Font Font
        {
            get => FilterChooserControl.Font;
            set => FilterChooserControl.Font = value;
        }

        public Font BoldFont
        {
            get => FilterChooserControl.BoldFont;
            set => FilterChooserControl.BoldFont = value;
        }

        public Font TitleFont
        {
            get => FilterChooserControl.TitleFont;
            set => FilterChooserControl.TitleFont = value;
        }

        public event HelpEventHandler HelpRequested
        {
            // Every event below follows this pattern: add and remove go directly to the target's
            // event of the same name, and no handler list is kept in the forwarder.
            add => FilterChooserControl.HelpRequested += value;
            remove => FilterChooserControl.HelpRequested -= value;
        }

        public event EventHandler<ObjectTypeEventArgs> DisplayCustomFilterRulesDialogue
        {
            add => FilterChooserControl.DisplayCustomFilterRulesDialogue += value;
            remove => FilterChooserControl.DisplayCustomFilterRulesDialogue -= value;
        }

        public event EventHandler OpenFilter
        {
            add => FilterChooserControl.OpenFilter += value;
            remove => FilterChooserControl.OpenFilter -= value;
        }

        public event EventHandler SaveFilter
        {
            add => FilterChooserControl.SaveFilter += value;
            remove => FilterChooserControl.SaveFilter -= value;
        }

        public event EventHandler<FilterEventArgs> DeleteFilter
        {
            add => FilterChooserControl.DeleteFilter += value;
            remove => FilterChooserControl.DeleteFilter -= value;
        }

        public event EventHandler HideFilterChooser
        {
            add => FilterChooserControl.HideFilterChooser += value;
            remove => FilterChooserControl.HideFilterChooser -= value;
        }

        public event EventHandler<ObjectTypeFilterEventArgs> ObjectTypeModified
        {
            add => FilterChooserControl.ObjectTypeModified += value;
            remove => FilterChooserControl.ObjectTypeModified -= value;
        }

        public event EventHandler<ObjectTypeEventArgs> DeleteObjectTypeFilter
        {
            add => FilterChooserControl.DeleteObjectTypeFilter += value;
            remove => FilterChooserControl.DeleteObjectTypeFilter -= value;
        }

        public event EventHandler SelectNone
        {
            add => FilterChooserControl.SelectNone += value;
            remove => FilterChooserControl.SelectNone -= value;
        }

        public event EventHandler SelectAll
        {
            add => FilterChooserControl.SelectAll += value;
            remove => FilterChooserControl.SelectAll -= value;
        }

        public void LoadFilters(IEnumerable<IFilter> filters)
        {
            // The filters are handed to the target as given; the sequence is not enumerated or
            // copied here.
            FilterChooserControl.LoadFilters(filters);
        }

        #endregion
    }
}
