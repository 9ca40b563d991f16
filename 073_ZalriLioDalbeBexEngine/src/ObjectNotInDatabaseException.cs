using System;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// An object was looked up in a database that does not hold it. Deployment and the rename and
    /// split-table wizards catch it.
    /// </summary>
    [Serializable]
    public class ObjectNotInDatabaseException : DalbeBexException
    {
    }
}
