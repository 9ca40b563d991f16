/*
 * Supplies a WPF user control and the view model it binds to for showing detailed differences. The
 * control's DataContext is retyped to the view model. The view model stores a synchronization
 * direction, a font size, an optional placeholder message and a sequence of top-level summary
 * items, and raises property-change notifications for each one and for two values derived from
 * them. A subclass fills the view model with fixed sample differences that SummaryViewItemBuilder
 * turns into summary items.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
	public partial class DetailedDiffsPanel : UserControl
	{
		/// <summary>
		/// Hides the base property so callers get the view model type. The getter casts, so a
		/// DataContext of any other non-null type throws InvalidCastException when read.
		/// </summary>
		public new DetailedDiffsPanelViewModel DataContext
		{
			get
			{
				return (DetailedDiffsPanelViewModel)base.DataContext;
			}
			set
			{
				base.DataContext = value;
			}
		}

		public DetailedDiffsPanel()
		{
			InitializeComponent();
		}
	}

	public class DetailedDiffsPanelViewModel : ViewModelBase
	{
		private SynchronizationDirection m_Direction;
		private FontSize m_FontSize;
		private MessageBoxViewModel m_PlaceholderMessage;
		private IEnumerable<TopLevelSummaryItem> m_SummaryItems;

		public SynchronizationDirection Direction
		{
			get
			{
				return m_Direction;
			}
			set
			{
				m_Direction = value;
				OnPropertyChanged("Direction");
			}
		}

		public MessageBoxViewModel PlaceholderMessage
		{
			get
			{
				return m_PlaceholderMessage;
			}
			set
			{
				m_PlaceholderMessage = value;
				OnPropertyChanged("PlaceholderMessage");
				// IsPlaceholder is computed from this field and has no setter of its own, so its
				// change is announced here; without this, bindings on it would not update.
				OnPropertyChanged("IsPlaceholder");
			}
		}

		public bool IsPlaceholder => PlaceholderMessage != null;

		public FontSize FontSize
		{
			get
			{
				return m_FontSize;
			}
			set
			{
				m_FontSize = value;
				OnPropertyChanged("FontSize");
				// FontSizePx is derived from FontSize, so it is announced alongside it for the
				// same reason.
				OnPropertyChanged("FontSizePx");
			}
		}

		public int FontSizePx
		{
			get
			{
				// Large maps to 14, Medium to 12 and Small to 10; any other value falls back to
				// 12.
				switch (FontSize)
				{
					case FontSize.Large:
						return 14;
					case FontSize.Medium:
						return 12;
					case FontSize.Small:
						return 10;
					default:
						return 12;
				}
			}
		}

		public IEnumerable<TopLevelSummaryItem> SummaryItems
		{
			get
			{
				return m_SummaryItems;
			}
			set
			{
				m_SummaryItems = value;
				OnPropertyChanged("SummaryItems");
			}
		}
	}
	public class DesignTimeDetailedDiffsPanelViewModel : DetailedDiffsPanelViewModel
	{
		public DesignTimeDetailedDiffsPanelViewModel()
		{
			FontSize = FontSize.Large;
			SummaryItems = CreateSummaryItems();
		}

		private static IEnumerable<TopLevelSummaryItem> CreateSummaryItems()
		{
			// Six sample differences: a changed flag, a nested value with extra context, a column
			// present on only one side and then only the other, a line-ending change, and a
			// one-sided nested addition.
			EqualityDifference diff1 = new EqualityDifference("Allow NULLs", true, false).AddContext("Column", "Col1").AddContext("Table", "[dbo].[MyTable]");
			EqualityDifference diff2 = new EqualityDifference("Nested thing", "Woah", "Wow").AddContext("Parent of nested thing", "Same", "Same").AddContext("Column", "Col1").AddContext("Table", "[dbo].[MyTable]");
			EqualityDifference diff3 = new EqualityDifference("Column", "Col2", null).AddContext("Table", "[dbo].[MyTable]");
			EqualityDifference diff4 = new EqualityDifference("Column", null, "Col3").AddContext("Table", "[dbo].[MyTable]");
			EqualityDifference diff5 = new EqualityDifference("Newlines", "a\r\nb", "a\nb").AddContext("Table", "[dbo].[MyTable]");
			EqualityDifference diff6 = new EqualityDifference("Nested addition", "Thing added", null).AddContext("Some context", "Context value").AddContext("Table", "[dbo].[MyTable]");

			return SummaryViewItemBuilder.CreateSummaryItems(new EqualityDifference[] { diff1, diff2, diff3, diff4, diff5, diff6 });
		}
	}
}
