/*
 * Adds events for additions, removals and clearing, plus Remove and Contains overloads that take a
 * string identifier and return bool.
 */
namespace Reflector
{
    using System;

    public interface ICommandBarCollection2 : ICommandBarCollection, System.Collections.ICollection, System.Collections.IEnumerable
    {
        // Events
        event System.EventHandler<CommandBarCollectionEventArgs> CommandBarAdded;
        event System.EventHandler<CommandBarCollectionEventArgs> CommandBarRemoved;
        event EventHandler Cleared;

        // Methods
        bool Remove(string identifier);
        bool Contains(string identifier);
    }
}
