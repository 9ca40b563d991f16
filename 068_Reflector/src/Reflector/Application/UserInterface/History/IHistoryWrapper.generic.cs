/*
 * Generic navigation history: Back and Forward return items, the current item is settable, and
 * validity and both move-availability flags each have change events.
 */
using System;

namespace Reflector.Application.UserInterface.History
{
    internal interface IHistory<T>
    {
        event EventHandler Invalidated;
        bool IsValid { get; }

        event EventHandler CanGoBackChanged;
        bool CanGoBack { get; }

        event EventHandler CanGoForwardChanged;
        bool CanGoForward { get; }

        T Back();
        T Forward();

        event EventHandler<HistoryItemEventArgs<T>> CurrentItemChanged;
        T CurrentItem { get; set; }

        bool Validate(Predicate<T> validator);
    }
}
