/*
 * Forwards the main form interface to a form attached later through the MainForm property. Most
 * members tolerate a missing form: actions become no-ops through null-conditional calls,
 * visibility queries report false, the dialog parent is null and the grouping style is its default
 * value. Icon is the exception and needs the form to be set.
 */
using System.Drawing;
using JetBrains.Annotations;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;

namespace ZalriLio.SqlServer.SharedGUI.Forwarders
{
    internal class MainFormForwarder : IMainForm
    {
        public IMainForm MainForm { get; set; }

        #region IMainForm members

        [PublicAPI]
        public Icon Icon => MainForm.Icon;

        /// <summary>
        /// Null when no form is attached, so callers that use it as a dialog owner must handle
        /// having none.
        /// </summary>
        public System.Windows.Forms.Form DialogParent => MainForm?.DialogParent;

        public Compare.CommonUI.Interfaces.GroupingStyle GroupingStyle
        {
            get
            {
                if (MainForm != null)
                    return MainForm.GroupingStyle;
                // The enum's default, the member whose underlying value is 0; a style set while no
                // form is attached is dropped.
                return default(Compare.CommonUI.Interfaces.GroupingStyle);
            }
            set
            {
                if (MainForm != null)
                    MainForm.GroupingStyle = value;
            }
        }

        /// <summary>
        /// This and the other visibility queries report false with no form attached.
        /// </summary>
        public bool DifferencesGridVisible => MainForm != null && MainForm.DifferencesGridVisible;

        public void ShowDifferencesGrid()
        {
            MainForm?.ShowDifferencesGrid();
        }

        public void HideDifferencesGrid()
        {
            MainForm?.HideDifferencesGrid();
        }

        public bool ObjectDifferencesViewerVisible => MainForm != null && MainForm.ObjectDifferencesViewerVisible;

        public void ShowObjectDifferencesViewer()
        {
            MainForm?.ShowObjectDifferencesViewer();
        }

        public void HideObjectDifferencesViewer()
        {
            MainForm?.HideObjectDifferencesViewer();
        }

        public bool FilterPanelVisible => MainForm != null && MainForm.FilterPanelVisible;

        public void ShowFilterPanel()
        {
            MainForm?.ShowFilterPanel();
        }

        public void HideFilterPanel()
        {
            MainForm?.HideFilterPanel();
        }

        public void ShowContent()
        {
            MainForm?.ShowContent();
        }

        public void HideContent()
        {
            MainForm?.HideContent();
        }

        public void AddOwnedForm(System.Windows.Forms.Form form)
        {
            MainForm?.AddOwnedForm(form);
        }

        public void SetFilterCount(int filterCount)
        {
            MainForm?.SetFilterCount(filterCount);
        }

        #endregion
    }
}
