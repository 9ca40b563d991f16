/*
 * Base class for objects that fill one row of a result dictionary from their own values, column by
 * column, following a table definition.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal abstract class SCBindableBase : IBindable
    {
        public abstract object GetValue(string propertyName, TableDefinition tblDefn, out bool saveMe);

        #region Implementation of IBindable

        bool IBindable.Bind(TableDefinition tblDefn, IDictionary<string, object> dict)
        {
            //clear the object
            dict.Clear();
            //build up the dictionary
            var callArguments = new List<object>(10);
            // The dictionary is cleared first, so after a false return it holds only the columns
            // that were bound before the failure.
            foreach (var o in tblDefn)
            {
                if (o.NoWork)
                {
                    bool saveMe;
                    // NoWork columns copy the value of their first internal name straight into the
                    // row.
                    var columnValue = GetValue(o.InternalNames[0], tblDefn, out saveMe);
                    if (!saveMe)
                    {
                        return false;
                    }
                    else
                    {
                        // The text NULL stands for a missing value and is stored as null; the same
                        // rule applies to each call argument below.
                        if (columnValue is string && (string)columnValue == "NULL")
                        {
                            columnValue = null;
                        }
                        dict.Add(o.Name, columnValue);
                    }
                }
                else
                {
                    // The argument list is reused for each computed column, so it is cleared
                    // before that column's inputs are gathered in InternalNames order.
                    callArguments.Clear();
                    foreach (var s in o.InternalNames)
                    {
                        bool saveMe;
                        object val = GetValue(s, tblDefn, out saveMe);
                        if (!saveMe)
                        {
                            return false;
                        }
                        if (val is string && (string)val == "NULL") { val = null; }
                        callArguments.Add(val);
                    }

                    //now we can add the value to the dictionary
                    bool tmpSaveMe;
                    var ret = o.Call(callArguments.ToArray(), out tmpSaveMe);
                    if (!tmpSaveMe)
                    {
                        return false;
                    }
                    // Adding a second column with the same Name throws ArgumentException.
                    dict.Add(o.Name, ret);
                }
            }

            return true;
        }

        #endregion
    }
}
