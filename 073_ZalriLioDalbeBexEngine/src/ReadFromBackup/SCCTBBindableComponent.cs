/*
 * Wraps a subclass's GetTheValue so that a value flagged not to be saved comes back as null with
 * saveMe false, and most failures yield null instead of throwing.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    abstract internal class SCCTBBindableComponent : SCBindableBase, IGetValue
    {
        public abstract object GetTheValue(string propertyName, out bool save);

        public override object GetValue(string propertyName, TableDefinition tblDefn, out bool saveMe)
        {
            saveMe = true;
            try
            {
                bool save;
                object value = GetTheValue(propertyName, out save);
                if (!save)
                {
                    saveMe = false;
                    return null;
                }
                return value;
            }
            catch (Exception x)
            {
                // Out-of-memory is rethrown; any other exception falls through to return null with
                // saveMe left true, so the component is still saved as null.
                if (x is OutOfMemoryException)
                    throw;
            }

            return null;
        }
    }
}
