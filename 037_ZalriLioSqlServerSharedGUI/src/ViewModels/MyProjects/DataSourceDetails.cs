/*
 * Holds a data source's type and two summary text lines as bindable state. Each setter raises
 * PropertyChanged only when the new value differs from the stored one.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalriLio.Compare.CommonUI.Shared;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.MyProjects
{
	public class DataSourceDetails : INotifyPropertyChanged
	{
		private string m_SummaryLineOne;
		private string m_SummaryLineTwo;

		DataSourceType m_Type;
		public DataSourceType Type {
			get
			{
				return m_Type;
			}
			set
			{
				if (m_Type == value)
				{
					return;
				}

				m_Type = value;
				// The name is passed as a literal here, while the other setters get theirs from
				// CallerMemberName, so renaming Type means changing this string as well.
				OnPropertyChanged("Type");
			}
		}

		public string SummaryLineOne
		{
			get { return m_SummaryLineOne; }
			set
			{
				if (m_SummaryLineOne == value) return;
				m_SummaryLineOne = value;
				OnPropertyChanged();
			}
		}

		public string SummaryLineTwo
		{
			get { return m_SummaryLineTwo; }
			set
			{
				if (m_SummaryLineTwo == value) return;
				m_SummaryLineTwo = value;
				OnPropertyChanged();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
