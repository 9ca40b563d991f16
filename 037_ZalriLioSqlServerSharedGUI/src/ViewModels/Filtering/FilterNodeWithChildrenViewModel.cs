/*
 * Base for grouping nodes that hold an ordered list of children. Each add or remove keeps
 * subscriptions and the IsFirst and IsLast marks in step, then re-raises IsDefault and IsValid. A
 * change deep in the tree therefore travels up one level at a time to the root. Removing a node's
 * last child also removes the node from its parent.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using ZalriLio.Honeycomb.Wpf;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
	public abstract class FilterNodeWithChildrenViewModel : FilterNodeViewModel
	{
		private readonly RelayCommand m_RemoveChildCommand;

		public ObservableCollection<FilterNodeViewModel> Children { get; } = new ObservableCollection<FilterNodeViewModel>();

		protected FilterNodeWithChildrenViewModel(FilterNodeViewModel parent) : base(parent)
		{
			Children.CollectionChanged += ChildrenOnCollectionChanged;
			m_RemoveChildCommand = new RelayCommand(ExecRemoveChildCommand, CanExecRemoveChildCommand);
		}

		public override bool CanAdd => true;

		/// <summary>
		/// True with no children, since All over an empty list holds.
		/// </summary>
		public override bool IsValid => Children.All(child => child.IsValid);

		public ICommand RemoveChildCommand => m_RemoveChildCommand;

		private void ExecRemoveChildCommand(object obj)
		{
			var child = obj as FilterNodeViewModel;

			if (child != null)
				Children.Remove(child);

			// An emptied node is removed from its own parent, which can cascade several levels up.
			var parentNode = Parent as FilterNodeWithChildrenViewModel;

			if (parentNode != null && Children.Count == 0)
				parentNode.ExecRemoveChildCommand(this);
		}

		private bool CanExecRemoveChildCommand(object arg)
		{
			// Removal is refused when it would empty the tree: for an OR root holding one AND
			// holding one row, the AND asks the OR, which has one child and no parent, so the
			// answer is false.
			if (Children.Count > 1)
				return true;

			var parentNode = Parent as FilterNodeWithChildrenViewModel;

			return parentNode != null && parentNode.CanExecRemoveChildCommand(this);
		}

		private void ChildrenOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs ea)
		{
			if (ea.NewItems != null)
			{
				foreach (object newItem in ea.NewItems)
				{
					((FilterNodeViewModel)newItem).PropertyChanged += ChildOnPropertyChanged;
				}
			}
			if (ea.OldItems != null)
			{
				foreach (object oldItem in ea.OldItems)
				{
					((FilterNodeViewModel)oldItem).PropertyChanged -= ChildOnPropertyChanged;
				}
			}

			for (int i = 0; i < Children.Count; i++)
			{
				Children[i].IsFirst = i == 0;
				Children[i].IsLast = i == Children.Count - 1;
			}

			OnPropertyChanged("IsDefault");
			OnPropertyChanged("IsValid");

			// Lets WPF re-query CanExecute, since whether removal is allowed depends on child
			// counts up the tree.
			CommandManager.InvalidateRequerySuggested();
		}

		private void ChildOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			OnPropertyChanged("IsDefault");
			OnPropertyChanged("IsValid");
		}
	}
}
