/*
 * The view state shared by an object differences viewer: next and previous navigation
 * availability, line numbers, line differences, collapsible regions, find visibility and font
 * size. Each of these has a changed event. ShowFind has no setter, so find is shown with
 * SetFindVisible, which names the side and the phrase, and hidden with SetFindHidden.
 * GetFontSizeInEms converts a size choice to a float.
 */
using System;

using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;

namespace ZalriLio.SqlServer.SharedGUI.Controls.TextBoxes
{
	internal interface IObjectDiffState
	{
		bool NextDifferenceEnabled { get; set; }

		bool PrevDifferenceEnabled { get; set; }

		bool ShowLineNumbers { get; set; }

		bool ShowLineDifferences { get; set; }

		bool ShowCollapsibleRegions { get; set; }

		bool ShowFind { get; }

		FontSize FontSize { get; set; }

		event EventHandler NextDifferenceEnabledChanged;

		event EventHandler PrevDifferenceEnabledChanged;

		event EventHandler ShowLineNumbersChanged;

		event EventHandler ShowLineDifferencesChanged;

		event EventHandler ShowCollapsibleRegionsChanged;

		event EventHandler<ShowFindEventArgs> ShowFindChanged;

		event EventHandler FontSizeChanged;

		void SetFindVisible(bool leftSide, string findPhrase);

		void SetFindHidden();

		float GetFontSizeInEms(FontSize fontSize);
	}
}
