/*
 * Holds a replaceable wrapped history, with an event tied to changing it.
 */
using System;

namespace Reflector.Application.UserInterface.History
{
    internal interface IHistoryWrapper<T>
    {
        event EventHandler WrappedChanged;

        IHistory<T> Wrapped { get; set; }
    }
}
