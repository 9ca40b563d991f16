using System;
using System.Collections.Generic;

namespace ZalriLio.SQLSourceControl.Engine.Model.Vcs
{
    /// <summary>
    /// Values keyed by a path relative to the scripts folder. Paths are compared ignoring case, as
    /// the file system of the scripts folder does.
    /// </summary>
    public class PathDictionary<T> : Dictionary<string, T>
    {
        public PathDictionary() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
