/*
 * Refers to a property by name on a target expression, keeping elided IL offsets and compile-time
 * type positions. Equality needs the same name and an equal target, the hash comes from the name,
 * and ToString gives "target.Name". StartIlOffset takes the target's known offset in preference to
 * the node's own.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Memory
{	
    public class DynamicPropertyReferenceExpression : Expression, IDynamicPropertyReferenceExpression
    {
        #region Variable Declarations
        /// <summary>
        /// Target is read without a null check by StartIlOffset, Equals and ToString, so it must be
        /// set before those run.
        /// </summary>
        private IExpression target;
        private string propertyReference;
        private int[] compileTimeTypePositions;
        private ArrayList m_ElidedOffsets;
        #endregion
		
        #region override int StartIlOffset
        public override int StartIlOffset
        {
            get
            {
                // A negative target offset counts as unknown and defers to the base: target 15
                // gives 15, target -1 gives the base value. A known target offset is returned even
                // if the base offset is smaller.
                int offset = target.StartIlOffset;
                if (offset >= 0)
                    return offset;

                return base.StartIlOffset;
            }
        }
        #endregion

        #region IDynamicPropertyReferenceExpression Members

        public IExpression Target
        {
            get { return target; }
            set
            {
                if (target != value)
                {
                    target = value;
                }
            }
        }

        public string PropertyName
        {
            get { return propertyReference; }
            set
            {
                if (propertyReference != value)
                {
                    propertyReference = value;
                }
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
            IDynamicPropertyReferenceExpression propertyReferenceExpr = obj as IDynamicPropertyReferenceExpression;
            if (propertyReferenceExpr != null)
            {
                // Compared with string.Equals, so names match ordinally and case-sensitively;
                // PropertyName must be non-null.
                if (!PropertyName.Equals(propertyReferenceExpr.PropertyName))
                {
                    return false;
                }
                if (!Target.Equals(propertyReferenceExpr.Target))
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion
        #region override int GetHashCode()
        /// <summary>
        /// Equal nodes have equal names, so hashing on the name alone stays consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return PropertyName.GetHashCode();
        }
        #endregion
        #region override string ToString()
        public override string ToString()
        {
            // For target t and property P this yields "t.P".
            return string.Concat(Target.ToString(), ".", PropertyName);
        }
        #endregion

        #region IElidedOffsetInfo Members

        public void AddElidedOffset(int offset)
        {
            if (m_ElidedOffsets == null)
                m_ElidedOffsets = new ArrayList();
            m_ElidedOffsets.Add(offset);
        }

        /// <summary>
        /// A null source is ignored; offsets are appended from a snapshot array, so duplicates are
        /// kept.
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
        /// Returns a new array each call, empty if none were recorded, so the stored list cannot be
        /// changed through it.
        /// </summary>
        public int[] GetElidedOffsets()
        {
            if (m_ElidedOffsets == null)
                return new int[0];

            return (int[])m_ElidedOffsets.ToArray(typeof(int));
        }

        #endregion
        #endregion
        /// <summary>
        /// Value indicating the constant argument positions that define the expression’s compile-type CLR program element.
        /// </summary>
        /// <value>The compile-time type positions.</value>
        public int[] CompileTimeTypePositions
        {
            get { return this.compileTimeTypePositions; }
            set { this.compileTimeTypePositions = value; }
        }
    }
}
