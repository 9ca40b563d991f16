/*
 * Disposable, enumerable set of owner mappings; Join returns the mapping that pairs two owners,
 * and Split takes one mapping as input.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IMappableObject : IEnumerable<Mapping<IOwner>>, IDisposable
    {
        Mapping<IOwner> Join(IOwner owner1, IOwner owner2);

        void Split(Mapping<IOwner> mapping);
    }
}
