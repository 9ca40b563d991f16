/*
 * Wraps one owner mapping as a display row, giving the names of its two owners and whether both
 * sides are present. Either side of the mapping (Obj1 or Obj2) may be null, and each name property
 * turns a null side into an empty string. Equality is decided by the wrapped mappings' CompareTo
 * rather than by the row instances.
 */
using System;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration
{
    public class OwnerMappingRow
    {
        private readonly Mapping<IOwner> m_OwnerMapping;

        internal OwnerMappingRow(Mapping<IOwner> mapping)
        {
            m_OwnerMapping = mapping;
        }

        public Mapping<IOwner> OwnerMapping
        {
            get
            {
                return m_OwnerMapping;
            }
        }

        public string LeftOwner
        {
            get
            {
                // A missing left owner shows as an empty string rather than null, so a bound cell
                // stays blank.
                return OwnerMapping.Obj1 != null ? OwnerMapping.Obj1.Name : "";
            }
        }

        public string RightOwner
        {
            get
            {
                return OwnerMapping.Obj2 != null ? OwnerMapping.Obj2.Name : "";
            }
        }

        public string Mapping
        {
            get
            {
                // Only a mapping with both sides set counts as mapped; for example, Obj1 set with
                // Obj2 null gives "Unmapped".
                return OwnerMapping.Obj1 != null && OwnerMapping.Obj2 != null ? "Mapped" : "Unmapped";
            }
        }

        #region Overrides

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Rows wrapping two null mappings are equal, and a null on only one side makes them
        /// unequal. Otherwise the result is that of the mapping's CompareTo, where 0 means equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var otherMapping = obj as OwnerMappingRow;

            if (otherMapping == null)
                return false;

            if (otherMapping.m_OwnerMapping == null && m_OwnerMapping == null)
                return true;
            if (otherMapping.m_OwnerMapping == null || m_OwnerMapping == null)
                return false;

            return m_OwnerMapping.CompareTo(otherMapping.m_OwnerMapping) == 0;

        }

        #endregion
    }
}
