/*
 * Abstract base for connection data sources. Subclasses decide validity and dispatch to a visitor.
 * The two summary strings raise PropertyChanged only when their value really changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalriLio.SqlServer.SharedGUI.ViewModels.Connection.Visitors;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	/// <summary>
	///     Base for view models which produce a data source.
	/// </summary>
	public abstract class DataSourceViewModel : INotifyPropertyChanged
	{
		private string m_SummaryLineOne;
		private string m_SummaryLineTwo;

		public abstract bool IsValid();
		public abstract T Accept<T>(IDataSourceViewModelVisitor<T> dataSourceViewModelVisitor);

		public string SummaryLineOne
		{
			get => m_SummaryLineOne;
			set
			{
				// Ordinary string equality, so assigning the same text again, null to null
				// included, raises no notification.
				if (value == m_SummaryLineOne) return;
				m_SummaryLineOne = value;
				OnPropertyChanged(nameof(SummaryLineOne));
			}
		}

		public string SummaryLineTwo
		{
			get => m_SummaryLineTwo;
			set
			{
				if (value == m_SummaryLineTwo) return;
				m_SummaryLineTwo = value;
				OnPropertyChanged(nameof(SummaryLineTwo));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Virtual and protected internal so subclasses can intercept every notification before the
		/// event fires, for example to refresh the summary lines.
		/// </summary>
		protected internal virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
