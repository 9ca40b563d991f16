/*
 * The main window as the rest of the program sees it: its icon, dialog parent and grouping style.
 * Show and hide pairs, with matching visibility flags, cover the differences grid, the object
 * differences viewer, the filter panel and the whole content. It can also own other forms and set
 * the filter count.
 */
using System.Drawing;
using System.Windows.Forms;

using ZalriLio.Compare.CommonUI.Interfaces;

namespace ZalriLio.SqlServer.SharedGUI.Forms.MainForm
{
	public interface IMainForm
	{
		Icon Icon { get; }

		Form DialogParent { get; }

		GroupingStyle GroupingStyle { get; set; }

		bool DifferencesGridVisible { get; }

		bool ObjectDifferencesViewerVisible { get; }

		bool FilterPanelVisible { get; }

		void ShowDifferencesGrid();

		void HideDifferencesGrid();

		void ShowObjectDifferencesViewer();

		void HideObjectDifferencesViewer();

		void ShowFilterPanel();

		void HideFilterPanel();

		void ShowContent();

		void HideContent();

		void AddOwnedForm(Form form);

		void SetFilterCount(int filterCount);
	}
}
