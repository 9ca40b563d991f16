/*
 * Describes one output column: its name, type and size, the internal source names it reads, and
 * the rule that turns their values into one result. Call applies that rule to the source values.
 * The rule is a plain copy of the first value, a coalesce of the first two, or a user-supplied
 * ITCFunction that also decides saveMe. The constructor used picks the rule, and the single-name
 * constructor always means a plain copy.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.Shared.SQL.Server;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal sealed class TableDefinitionComponents
    {
        internal interface ITCFunction
        {
            /// <summary>
            /// Receives the owning column and the source values, and must set saveMe itself.
            /// </summary>
            object GetValue(TableDefinitionComponents tdc, object[] args, out bool saveMe);
        }

        internal enum TDCFuncs
        {
            FuncNull,
            FuncCoalesce,
            FuncUser,
        }

        private readonly string m_Name;
        private readonly DBTypes m_Type;
        private readonly int m_Size;
        private readonly string[] m_InternalNames;

        private readonly TDCFuncs m_FunctionID;
        private readonly ITCFunction m_UserFunc;

        /// <summary>
        /// Shared setup. The public constructors set the internal names and the function id, and
        /// only the ITCFunction one sets m_UserFunc.
        /// </summary>
        private TableDefinitionComponents(string name, DBTypes type, int size)
        {
            m_Name = name;
            m_Type = type;
            m_Size = size;
            m_UserFunc = null;
        }

        internal TableDefinitionComponents(string name, DBTypes type, int size, string internalName)
            : this(name, type, size)
        {
            m_InternalNames = new string[] { internalName };
            m_FunctionID = TDCFuncs.FuncNull;
        }

        internal TableDefinitionComponents(string name, DBTypes type, int size, string[] internalNames, TDCFuncs func)
            : this(name, type, size)
        {
            m_InternalNames = internalNames;
            m_FunctionID = func;
        }

        internal TableDefinitionComponents(string name, DBTypes type, int size, string[] internalNames, ITCFunction func)
            : this(name, type, size, internalNames, TDCFuncs.FuncUser)
        {
            m_UserFunc = func;
        }

        /// <summary>
        /// objs needs at least one entry for a plain copy and two for a coalesce. Both built-in
        /// rules set saveMe to true; any other function id returns null with saveMe false.
        /// </summary>
        internal object Call(object[] objs, out bool saveMe)
        {
            switch (m_FunctionID)
            {
                case TDCFuncs.FuncNull:
                    saveMe = true;
                    return objs[0];
                case TDCFuncs.FuncCoalesce:
                    saveMe = true;
                    return Coalesce(objs[0], objs[1]);
                case TDCFuncs.FuncUser:
                    return m_UserFunc.GetValue(this, objs, out saveMe);
            }
            
                saveMe = false;
                return null;
        }

        /// <summary>
        /// Treats both null and DBNull.Value as missing, so Coalesce(DBNull.Value, 5) gives 5; o2
        /// comes back as is, even when it is missing too.
        /// </summary>
        internal static object Coalesce(object o1, object o2)
        {
            if (o1 == null || o1 == DBNull.Value)
            {
                return o2;
            }
            else
            {
                return o1;
            }
        }

        /// <summary>
        /// True only for a plain copy of exactly one internal name; a FuncNull column built with
        /// two names is not NoWork.
        /// </summary>
        internal bool NoWork { get { return ((m_FunctionID == TDCFuncs.FuncNull) && (m_InternalNames.Length == 1)); } }
        
        internal string Name { get { return m_Name;} }
        
        internal DBTypes Type { get { return m_Type; } }
        
        internal string[] InternalNames { get { return m_InternalNames; } }
    }
}
