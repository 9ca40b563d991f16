/*
 * Indexes a dynamic property reference with a list of index expressions, and tracks elided IL
 * offsets like the other dynamic nodes. Equality requires an equal target and the same indices in
 * the same order; hashing uses the target only. StartIlOffset lowers the node's own offset to the
 * smallest known offset among the target and indices.
 */
using System;
using System.IO;
using System.Globalization;
using System.Collections;

namespace Reflector.CodeModel.Memory
{
    public class DynamicPropertyIndexerExpression : Expression, IDynamicPropertyIndexerExpression
    {
        #region Variable Declarations
        private IDynamicPropertyReferenceExpression target;
        private IExpressionCollection indices;
        private ArrayList m_ElidedOffsets;
        #endregion
		
        #region IDynamicPropertyIndexerExpression Members

        public IDynamicPropertyReferenceExpression Target
        {
            get { return this.target; }
            set
            {
                if (this.target != value)
                {
                    this.target = value;
                }
            }
        }

        /// <summary>
        /// Created on first read so callers can add indices without setting a collection; reading
        /// it never returns null.
        /// </summary>
        public IExpressionCollection Indices
        {
            get
            {
                if (this.indices == null)
                    this.indices = new ExpressionCollection();

                return this.indices;
            }
        }

        #endregion

        #region Overridden Methods
        #region override bool Equals(object)

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            IDynamicPropertyIndexerExpression propertyIndexerExpr = obj as IDynamicPropertyIndexerExpression;
            if (propertyIndexerExpr != null)
            {
                if (!Target.Equals(propertyIndexerExpr.Target))
                {
                    return false;
                }
                // Counts are compared first so the element loop below never indexes past the
                // shorter list; [a,b] and [b,a] are unequal because positions matter.
                if (Indices.Count != propertyIndexerExpr.Indices.Count)
                {
                    return false;
                }
                for (int i = 0; i < Indices.Count; i++)
                {
                    if (!Indices[i].Equals(propertyIndexerExpr.Indices[i]))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }
        #endregion
        #region override int GetHashCode()
        public override int GetHashCode()
        {
            return Target.GetHashCode();
        }
        #endregion
        #region override string ToString()
        /// <summary>
        /// Writes the target's own target, not the property name: with inner target x and indices 1
        /// and 2 the text is "x[1, 2]". Each index is written through its ToString.
        /// </summary>
        public override string ToString()
        {
            string text;
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write(Target.Target.ToString());
                writer.Write("[");
                for (int i = 0; i < Indices.Count; i++)
                {
                    if (i != 0)
                    {
                        writer.Write(", ");
                    }
                    writer.Write(Indices[i]);
                }
                writer.Write("]");
                text = writer.ToString();
            }
            return text;
        }
        #endregion

        #region IHasIlOffset Members
        /// <summary>
        /// A conservative estimate as to the start offset of this expression.
        /// Base expressions may ask this of the property instead
        /// of looking at the il offset as not all
        /// nodes know about the il offset. (Removed nodes).
        /// </summary>
        public override int StartIlOffset
        {
            get
            {
                // Starts from this node's own offset and lowers it to the smallest known target
                // or index offset.
                int result = base.StartIlOffset;

                // When the running result is unknown (negative) the target's offset replaces it
                // even if that is negative too; otherwise it is taken only if known and smaller.
                if (target != null)
                {
                    int targetOffset = target.StartIlOffset;
                    if (result < 0 || (targetOffset >= 0 && targetOffset < result))
                        result = targetOffset;
                }

                // Reads the field rather than Indices so an unused collection is not created.
                // Trace: base -1, target 10, index offsets 4 and -1 give 10, then 4, and the -1 is
                // skipped, so 4. With base and target both -1 and indices -1 then 7, the result
                // goes -1, -1, 7.
                if (indices != null)
                {
                    foreach (IExpression index in indices)
                    {
                        int offset = index.StartIlOffset;
                        if (result >= 0)
                        {
                            if (offset < 0)
                                continue;
                            if (offset >= result)
                                continue;
                        }
                        result = offset;
                    }
                }

                return result;
            }
        }
        #endregion

        #endregion
        #region IElidedOffsetInfo Members

        public void AddElidedOffset(int offset)
        {
            if (m_ElidedOffsets == null)
                m_ElidedOffsets = new ArrayList();
            m_ElidedOffsets.Add(offset);
        }

        /// <summary>
        /// A null source is ignored; the source's offsets are appended in their order from a
        /// snapshot array.
        /// </summary>
        public void CopyElidedOffsets(IElidedOffsetInfo from)
        {
            if (from != null)
            {
                int[] copyList = from.GetElidedOffsets();
                for (int index = 0; index < copyList.Length; index++)
                {
                    int offset = copyList[index];
                    AddElidedOffset(offset);
                }
            }
        }

        /// <summary>
        /// Returns a new array each time, empty when nothing was recorded.
        /// </summary>
        public int[] GetElidedOffsets()
        {
            if (m_ElidedOffsets == null)
                return new int[0];

            return (int[])m_ElidedOffsets.ToArray(typeof(int));
        }

        #endregion
    }
}
