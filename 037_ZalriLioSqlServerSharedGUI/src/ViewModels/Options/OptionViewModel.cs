/*
 * Wraps one UiOption for a checkbox list. Title, Category, Description and IsChecked are read from
 * the wrapped option, and IsChecked writes straight through to it, so GetOption returns the option
 * holding the user's current choice.
 */
using ZalriLio.Compare.CommonUI.Shared;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Options
{
	public class OptionViewModel : IOptionsListItemViewModel, INotifyPropertyChanged
	{
		private readonly UiOption m_Option;
		/// <summary>
		/// Editability is stored only in this view model, not on the UiOption, so a new view model
		/// for the same option starts with the constructor's value (true by default).
		/// </summary>
		private bool m_Editable;

		public OptionViewModel(UiOption uiOption, bool editable = true)
		{
			m_Option = uiOption;
			m_Editable = editable;
		}

		public string Title => m_Option.Title;
		public string Category => m_Option.Category;

		public bool IsChecked
		{
			get { return m_Option.IsSet; }
			set
			{
				if (value.Equals(m_Option.IsSet)) return;
				m_Option.IsSet = value;
				OnPropertyChanged();
			}
		}

		public bool IsEditable
		{
			get { return m_Editable; }
			set
			{
				if (value.Equals(m_Editable)) return;
				m_Editable = value;
				OnPropertyChanged();
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public UiOptionDescription Description => m_Option.Description;

		public UiOption GetOption()
		{
			return m_Option;
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
