/*
 * Represents a trigger as a PL/SQL object with an enabled flag and the schema, name and type of
 * its base object; the optional ccFlags value passes straight to PLSQLObject.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Trigger : PLSQLObject, ITrigger
    {
        internal Trigger(string schema, string name, ILiveDatabase database, string ccFlags = null)
            : base(schema, name, database, ccFlags)
        {
        }

        public bool Enabled { get; internal set; }

        public string BaseObjectSchema { get; internal set; }

        public string BaseObjectName { get; internal set; }

        private string m_BaseObjectType;

        public string BaseObjectType
        {
            get { return this.m_BaseObjectType; }
            // Trailing whitespace is trimmed, so "TABLE   " becomes "TABLE"; null is kept as null
            // rather than calling TrimEnd on it.
            internal set
            {
                if (value == null)
                {
                    this.m_BaseObjectType = null;
                }
                else
                {
                    this.m_BaseObjectType = value.TrimEnd();
                }
            }
        }
    }
}
