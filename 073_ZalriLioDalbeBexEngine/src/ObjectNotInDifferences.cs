using System;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object was looked up in a set of differences that does not hold it. Deployment catches
    /// it while marking implicitly selected differences, and skips the object.
    /// </summary>
    [Serializable]
    public class ObjectNotInDifferences : DalbeBexException
    {
    }
}
