/*
 * Exposes when an object was last changed, as a read-only DateTime.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.Model.Interfaces
{
    public interface IHasLastModifiedDate
    {
        DateTime LastModified { get; }
    }
}
