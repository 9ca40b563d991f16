/*
 * An observable list of tab models that also serves as the tab host model, built empty or from an
 * existing sequence.
 */
namespace Reflector.Application.UserInterface.CustomControls.ViewModel
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    class DefaultTabHostModel : ObservableCollection<ITabModel>, ITabHostModel
    {
        public DefaultTabHostModel()
        {
        }

        public DefaultTabHostModel(List<ITabModel> list)
            : base(list)
        {
        }

        public DefaultTabHostModel(IEnumerable<ITabModel> collection) : base(collection)
        {
        }

        /// <summary>
        /// ObservableCollection keeps its PropertyChanged event protected, so this public event
        /// forwards subscriptions to the base event.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged
        {
            add { base.PropertyChanged += value; }
            remove { base.PropertyChanged -= value; }
        }
    }
}
