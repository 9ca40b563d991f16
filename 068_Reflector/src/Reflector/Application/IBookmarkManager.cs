/*
 * Exposes the bookmark collection plus ItemAdded and ItemRemoved events for observers.
 */
using System;

namespace Reflector.Application
{
    interface IBookmarkManager
    {
        event EventHandler ItemAdded;
        event EventHandler ItemRemoved;

        IBookmarkCollection Bookmarks { get; }
    }
}
