/*
 * Returns an object's sysobject ID when it implements ISysobjectIdentifiable, and 0 for any other
 * object.
 */
using System.ComponentModel.Design;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.DalbeBex.Engine.ExtensionMethods
{
    static class DatabaseObjectExtensions
    {
        internal static int GetIdFromObject(this IDatabaseObject o)
        {
            var id = o as ISysobjectIdentifiable;
            if (id == null) return 0;
            return id.SysobjectID;
        }
    }
}
