using System;
using System.Collections.Generic;
using System.Data;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators.Regexp
{
    // Reference to another column in the database, to be generated the same as elsewhere
    internal class RERef : RELeaf
    {
        private readonly string m_Name;
        private readonly IDataRecord m_Reference;

        public RERef(IDataRecord reference, string name)
        {
            m_Reference = reference;
            m_Name = name;
        }
 
        public override object Clone()
        {
            return new RERef(m_Reference, m_Name);
        }
        /// <summary>
        /// Always counts as one value, since the value comes from the current record and is not
        /// enumerated here.
        /// </summary>
        public override uint Count
        {
            get { return 1; }
        }
        public override IEnumerator<string> GetValues()
        {
            yield return GetValue();
        }
        public override string GetRandomValue(Random r)
        {
            return GetValue();
        }
        /// <summary>
        /// Reports 0 because the referenced value's length is unknown, so it does not limit repeat
        /// adjustment.
        /// </summary>
        public override int GetMaxLength(int extraRepeats)
        {
            return 0;
        }
        public override string Index(uint u)
        {
            if (u != 0) throw new ArgumentOutOfRangeException();
            return GetValue();
        }
        public override string Index(Chooser c)
        {
            return GetValue();
        }
        public override string ToString()
        {
            return string.Format("$[{0}]", m_Name);
        }

        /// <summary>
        /// Looks up the ordinal without throwing; exists reports whether the name was found.
        /// </summary>
        private int getIndex(out bool exists) 
        {
          int pos = -1;
          exists = false;
          if (m_Reference!= null) {
            try {
              pos = m_Reference.GetOrdinal(m_Name);
              exists = true;
            }
            catch (IndexOutOfRangeException) {
              // No position for this name - do nothing.
            }
          }
          return pos;
        }

        private string GetValue() {             
            // GetOrdinal is called without protection, so an unknown column name throws here.
            int position = m_Reference.GetOrdinal(m_Name);
            // doing a foo=m_Reference.GetValue(position) seems to be required to stable sample
            // the colum otherwise m_Reference will vary every time if called multiple times.
            m_Reference.GetValue(position);
            if (!m_Reference.IsDBNull(position))
            {
                
                return m_Reference.GetString(position);                
            }
            // A database NULL becomes a null string; StringAdd and StringConcat pass it on through
            // the whole expression.
            return null;
        }
    }
}
