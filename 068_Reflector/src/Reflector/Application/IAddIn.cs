/*
 * Describes a disposable add-in by its name, location and packages.
 */
using System;

namespace Reflector.Application
{
    interface IAddIn : IDisposable
    {
        string Name { get; }
        string Location { get; }
        IPackageCollection Packages { get; }
    }
}
