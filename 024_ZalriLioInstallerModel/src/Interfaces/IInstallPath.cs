/*
 * A target path that can be compared with other install paths through IEquatable.
 */
using System;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IInstallPath : IEquatable<IInstallPath>
    {
        string Path { get; }
    }
}
