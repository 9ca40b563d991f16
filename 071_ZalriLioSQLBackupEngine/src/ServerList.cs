using System;
using System.Collections.Generic;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    ///     Represents a list of SQL Server names.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         A <see cref="ServerList" /> provides a persistable list of known SQL-Servers.
    ///     </para>
    /// </remarks>
    internal class ServerList : List<string>, IPersistable
    {
        /// <summary>
        /// Entries are written as Server0…ServerN-1 followed by Count. LoadXml reads only the first
        /// Count entries.
        /// </summary>
        public void SaveXml(XmlPersistTarget target)
        {
            target["Type"] = "ServerList";
            var i = 0;
            foreach (var item in this)
            {
                target["Server" + i] = item;
                i++;
            }
            target["Count"] = i.ToString();
        }

        public void LoadXml(XmlPersistSource source)
        {
            var count = 0;
            if (Int32.TryParse(source["Count"], out count))
            {
                for (var i = 0; i < count; i++)
                {
                    // Null or empty entries are skipped, so the loaded list can be shorter than
                    // Count. If Count is missing or not a number, nothing is loaded.
                    if (!string.IsNullOrEmpty(source["Server" + i]))
                    {
                        Add(source["Server" + i]);
                    }
                }
            }
        }
    }

}
