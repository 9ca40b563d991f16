/*
 * Holds the warnings raised during a comparison and exposes them as a read-only ICollection. Code
 * in this assembly adds through the internal Add, which builds each Warning, while the mutating
 * interface members throw NotSupportedException. WarningUtils builds column warnings whose extra
 * arguments follow the order Warning.GetWarningDescription reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Warnings
{
    public sealed class WarningCollection : ICollection<Warning> {
        /// <summary>
        /// Storage is a Set from the shared collections library; Count, Contains, CopyTo and
        /// enumeration all pass straight to it.
        /// </summary>
        private readonly Set<Warning> m_Warnings = new Set<Warning>();

        internal WarningCollection() {
        }

        /// <summary>
        /// The only way to add; extraArgs keeps the order given and is later read by position for
        /// the warning's type.
        /// </summary>
        internal void Add(WarningType type, ISchemaObjectDifference diff, params object[] extraArgs)
        {
            m_Warnings.Add(new Warning(type, diff, extraArgs));
        }

        public int Count {
            get { return m_Warnings.Count; }
        }

        bool ICollection<Warning>.IsReadOnly {
            get { return true; }
        }

        /// <summary>
        /// Explicit implementation keeps this off the public surface; callers going through
        /// ICollection get an exception, matching IsReadOnly returning true.
        /// </summary>
        void ICollection<Warning>.Add(Warning item)
        {
            throw new NotSupportedException();
        }

        void ICollection<Warning>.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection<Warning>.Contains(Warning item)
        {
            return m_Warnings.Contains(item);
        }

        void ICollection<Warning>.CopyTo(Warning[] array, int arrayIndex)
        {
            m_Warnings.CopyTo(array, arrayIndex);
        }

        bool ICollection<Warning>.Remove(Warning item)
        {
            throw new NotSupportedException();
        }

        public IEnumerator<Warning> GetEnumerator() {
            return m_Warnings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    internal static class WarningUtils {
        public static Warning CreateAddNotNullConstraintColumnWarning(ColumnDifference diff) {
            // The warning is attached to the parent difference so the description names the
            // containing object from its target side, while the column itself, target version
            // first, becomes ExtraArgs[0].
            ISchemaObjectDifference parent = diff.GetParent();

            return new Warning(
                WarningType.AddNotNullConstraintColumn,
                parent,
                diff.ObjectInTarget ?? diff.ObjectInSource);
        }

        /// <summary>
        /// Extra arguments are the source column and its datatype scripted as text, the
        /// column-then-value order the EnsureDataFormat description reads.
        /// </summary>
        public static Warning CreateEnsureDataFormatWarning(ColumnDifference diff) {
            return new Warning(
                WarningType.EnsureDataFormat,
                diff.GetParent(),
                diff.ObjectInSource,
                DatatypeScripter.ScriptDatatype(diff.ObjectInSource.Datatype));
        }
    }
}
