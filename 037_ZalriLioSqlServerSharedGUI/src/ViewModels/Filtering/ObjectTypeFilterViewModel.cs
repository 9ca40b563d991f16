/*
 * Editor state for one object type's filter: an include or exclude mode plus a tree of filter
 * nodes. The constructor reads the mode and condition from a DifferenceFilter entry. It builds the
 * tree from the condition's AND, OR and Condition parts or, when there is none, makes a default
 * tree of an OR holding an AND holding one blank row. Any change in the tree reaches the root
 * node's PropertyChanged, where IsValid, IsDefault and CanSave are re-raised and IsDirty is
 * recalculated. A FilterMode change also recalculates IsDirty.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Filter;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
	public partial class ObjectTypeFilterViewModel : INotifyPropertyChanged
	{
		private readonly bool m_IsCaseSensitive;
		private readonly DifferenceFilter.ObjectTypeFilter m_OriginalFilter;
		private readonly FilterMode m_OriginalFilterMode;
		private FilterMode m_FilterMode;
		private bool m_IsDirty;

		public ObservableCollection<FilterNodeViewModel> Children { get; } = new ObservableCollection<FilterNodeViewModel>();

		public ObjectTypeFilterViewModel(ObjectType objectType, string name, bool isCaseSensitive, DifferenceFilter.ObjectTypeFilter filter)
		{
			ObjectType = objectType;
			Name = name;
			m_IsCaseSensitive = isCaseSensitive;
			// Include with a condition shows IncludeIf; an include with no condition, and any
			// exclude, show ExcludeIf.
			FilterMode = filter.Include && filter.Filter != null ? FilterMode.IncludeIf : FilterMode.ExcludeIf;

			m_OriginalFilter = filter;
			m_OriginalFilterMode = FilterMode;

			FilterNodeViewModel rootNode;
			// A True condition lets everything pass, so it gets the same blank tree as no
			// condition.
			if (m_OriginalFilter.Filter == null || m_OriginalFilter.Filter is True<FilterableObjectId>)
			{
				rootNode = CreateDefaultFilterNodeViewModel();
			}
			else
			{
				rootNode = CreateFilterNodeViewModel(null, m_OriginalFilter.Filter);
			}
			// Only the root is subscribed; deeper changes arrive because each grouping node
			// re-raises its children's changes.
			rootNode.PropertyChanged += RootOnPropertyChanged;
			Children.Add(rootNode);

			CalculateIsDirty();
		}

		public ObjectType ObjectType { get; }
		public string Name { get; }

		public bool IsValid => Children.All(child => child.IsValid);

		/// <summary>
		/// Default only with a single root that is itself default; for an OR root, that means one
		/// default child.
		/// </summary>
		public bool IsDefault => Children.Count == 1 && Children[0].IsDefault;

		public bool CanSave => IsValid || IsDefault;

		public FilterMode FilterMode
		{
			get { return m_FilterMode; }
			set
			{
				if (value == m_FilterMode)
					return;

				m_FilterMode = value;
				CalculateIsDirty();
				OnPropertyChanged("FilterMode");
			}
		}

		public bool IsDirty
		{
			get { return m_IsDirty; }
			set
			{
				if (value == m_IsDirty)
					return;

				m_IsDirty = value;
				OnPropertyChanged("IsDirty");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public IFilterCondition<FilterableObjectId> CreateFilterCondition(bool caseSensitive)
		{
			FilterNodeViewModel rootNode = Children.FirstOrDefault();
			return rootNode != null
				? rootNode.CreateFilterCondition(caseSensitive)
				: True<FilterableObjectId>.Value;
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Rebuilds the tree recursively. AND and OR become grouping nodes whose children are
		/// converted in the engine's order, and a Condition becomes a row. Any other condition type
		/// throws.
		/// </summary>
		private static FilterNodeViewModel CreateFilterNodeViewModel(FilterNodeViewModel parent, IFilterCondition<FilterableObjectId> filter)
		{
			var andCondition = filter as AND<FilterableObjectId>;
			var orCondition = filter as OR<FilterableObjectId>;
			var condition = filter as Condition;

			if (andCondition != null)
			{
				var andNodeViewModel = new AndFilterNodeViewModel(parent);

				foreach (IFilterCondition<FilterableObjectId> child in andCondition)
				{
					andNodeViewModel.Children.Add(CreateFilterNodeViewModel(andNodeViewModel, child));
				}

				return andNodeViewModel;
			}
			if (orCondition != null)
			{
				var orNodeViewModel = new OrFilterNodeViewModel(parent);

				foreach (IFilterCondition<FilterableObjectId> child in orCondition)
				{
					orNodeViewModel.Children.Add(CreateFilterNodeViewModel(orNodeViewModel, child));
				}

				return orNodeViewModel;
			}
			if (condition != null)
			{
				return new ConditionFilterNodeViewModel(parent, condition);
			}

			throw new ArgumentException("Unknown filter type " + filter.GetType().FullName);
		}

		private static FilterNodeViewModel CreateDefaultFilterNodeViewModel()
		{
			var orFilterNodeViewModel = new OrFilterNodeViewModel(null);
			var andFilterNodeViewModel = new AndFilterNodeViewModel(orFilterNodeViewModel);
			orFilterNodeViewModel.Children.Add(andFilterNodeViewModel);
			var conditionFilterNodeViewModel = new ConditionFilterNodeViewModel(andFilterNodeViewModel);
			andFilterNodeViewModel.Children.Add(conditionFilterNodeViewModel);

			return orFilterNodeViewModel;
		}

		private void RootOnPropertyChanged(object sender, PropertyChangedEventArgs ea)
		{
			OnPropertyChanged("IsValid");
			OnPropertyChanged("IsDefault");
			OnPropertyChanged("CanSave");

			CalculateIsDirty();
		}
	}
}
