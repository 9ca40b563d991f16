/*
 * Dialog view model holding one filter editor for each object type in
 * DifferenceFilter.ObjectTypes, each seeded from the given DifferenceFilter, with Update writing
 * the edits back into a filter. It subscribes to each editor's property changes so the OK command
 * is re-queried. OK stays enabled only while every editor is either default or valid. OK and
 * Cancel close the dialog service with true and false.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Services;
using ZalriLio.SqlServer.SharedGUI.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.Filter;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Filtering
{
	public class EditFilterViewModel : INotifyPropertyChanged
	{
		private readonly ZalriLio.SqlServer.SharedGUI.Utils.DelegateCommand m_CancelCommand;
		private readonly bool m_IsCaseSensitive;
		private readonly ZalriLio.SqlServer.SharedGUI.Utils.DelegateCommand m_OkCommand;
		private ObjectTypeFilterViewModel m_CurrentObjectTypeFilterViewModel;

		public ICommand OkCommand { get { return m_OkCommand; } }
		public ICommand CancelCommand { get { return m_CancelCommand; } }

		public ObservableCollection<ObjectTypeFilterViewModel> ObjectTypeFilters { get; } = new ObservableCollection<ObjectTypeFilterViewModel>();

		public EditFilterViewModel(ObjectType selectedObjectType, bool isCaseSensitive, DifferenceFilter differenceFilter, IDialogService dialogService)
		{
			m_IsCaseSensitive = isCaseSensitive;
			// The check runs over all editors, not just the one shown, so an invalid rule on
			// another type also keeps OK disabled.
			m_OkCommand = new ZalriLio.SqlServer.SharedGUI.Utils.DelegateCommand(
				o => dialogService.Close(true),
				o => ObjectTypeFilters.All(otf => otf.IsDefault || otf.IsValid));
			m_CancelCommand = new ZalriLio.SqlServer.SharedGUI.Utils.DelegateCommand(
				o => dialogService.Close(false));

			foreach (ObjectType objectType in DifferenceFilter.ObjectTypes)
			{
				DifferenceFilter.ObjectTypeFilter objectTypeFilter = differenceFilter.GetFilter(objectType);
				// The All entry gets a fixed label; every other type takes the singular name from
				// its description.
				string name = (objectType == ObjectType.All) ? "All object types in all schemas" : ObjectTypeDescription.GetDescription(objectType).NameSingular;
				var objectTypeFilterViewModel = new ObjectTypeFilterViewModel(objectType, name, isCaseSensitive, objectTypeFilter);
				ObjectTypeFilters.Add(objectTypeFilterViewModel);
				objectTypeFilterViewModel.PropertyChanged += ObjectTypeFilterViewModelOnPropertyChanged;

				// If no type equals selectedObjectType, no editor is selected and the property
				// stays null.
				if (selectedObjectType == objectType)
					CurrentObjectTypeFilterViewModel = objectTypeFilterViewModel;
			}
		}

		public ObjectTypeFilterViewModel CurrentObjectTypeFilterViewModel
		{
			get { return m_CurrentObjectTypeFilterViewModel; }
			set
			{
				if (Equals(value, m_CurrentObjectTypeFilterViewModel))
					return;

				m_CurrentObjectTypeFilterViewModel = value;
				OnPropertyChanged("CurrentObjectTypeFilterViewModel");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void Update(DifferenceFilter differenceFilter)
		{
			foreach (ObjectTypeFilterViewModel objectTypeFilterViewModel in ObjectTypeFilters)
			{
				// An untouched entry keeps the filter it opened with: the editor shows a type included or excluded whole alike.
				if (!objectTypeFilterViewModel.IsDirty)
					continue;
				// A touched editor that is default again, with a single blank row, is stored as
				// the whole type included or excluded by its mode, not as a blank condition.
				if (objectTypeFilterViewModel.IsDefault)
				{
					if (objectTypeFilterViewModel.FilterMode == FilterMode.IncludeIf)
						differenceFilter.SetObjectTypeInclude(objectTypeFilterViewModel.ObjectType);
					else
						differenceFilter.SetObjectTypeExclude(objectTypeFilterViewModel.ObjectType);
				}
				else
				{
					// The case sensitivity used here is the one fixed at construction, not a
					// per-call choice.
					differenceFilter.SetObjectTypeFilter(objectTypeFilterViewModel.ObjectType, objectTypeFilterViewModel.FilterMode == FilterMode.IncludeIf, objectTypeFilterViewModel.CreateFilterCondition(m_IsCaseSensitive));
				}
			}
		}

		private void ObjectTypeFilterViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			// Any editor property change may alter IsDefault or IsValid, so OK's availability is
			// re-queried on every one.
			m_OkCommand.RaiseCanExecuteChanged();
		}

		private void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
