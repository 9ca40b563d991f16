/*
 * Abstract base for the nodes of a filter rule tree. Each node has a fixed Parent, reports
 * IsDefault and IsValid, builds an engine condition from itself, and tells whether a stored
 * condition equals its own. A parent that owns children sets IsFirst and IsLast from outside. The
 * add-child command calls two virtual hooks; by default it can never run and does nothing, so only
 * nodes that override them accept children.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.DalbeBex.Engine.Filter;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
	public abstract class FilterNodeViewModel : INotifyPropertyChanged
	{
		private readonly DelegateCommand m_AddChildCommand;
		private bool m_IsFirst;
		private bool m_IsLast;

		protected FilterNodeViewModel(FilterNodeViewModel parent)
		{
			Parent = parent;
			m_AddChildCommand = new DelegateCommand(ExecAddChildCommand, CanExecAddChildCommand);
		}

		public abstract bool IsDefault { get; }

		public abstract bool IsValid { get; }

		public abstract string NodeType { get; }

		public virtual bool CanAdd => false;

		public bool IsFirst
		{
			get { return m_IsFirst; }
			set
			{
				if (value == m_IsFirst)
					return;

				m_IsFirst = value;
				OnPropertyChanged("IsFirst");
			}
		}

		public bool IsLast
		{
			get { return m_IsLast; }
			set
			{
				if (value == m_IsLast)
					return;

				m_IsLast = value;
				OnPropertyChanged("IsLast");
			}
		}

		public abstract bool Matches(bool caseSensitive, IFilterCondition<FilterableObjectId> filterCondition);

		public abstract IFilterCondition<FilterableObjectId> CreateFilterCondition(bool caseSensitive);

		public ICommand AddChildCommand => m_AddChildCommand;

		public FilterNodeViewModel Parent { get; }

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void ExecAddChildCommand(object obj)
		{
		}

		protected virtual bool CanExecAddChildCommand(object arg)
		{
			return false;
		}

		/// <summary>
		/// Protected so derived nodes can raise IsDefault and IsValid, which their parents and the
		/// object type editor listen for.
		/// </summary>
		protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
