/*
 * Names a method by string on a target expression, keeping elided IL offsets and compile-time type
 * positions the same way the other dynamic expression nodes do. Equality uses the method name and
 * the target, hashing uses the name alone, and StartIlOffset picks the earlier of the node's own
 * and the target's known offsets.
 */
using System;
using System.IO;
using System.Collections;

namespace Reflector.CodeModel.Memory
{	
    public class DynamicMethodReferenceExpression : Expression, IDynamicMethodReferenceExpression
    {
        #region Variable Declarations
        private string methodName;
        private IExpression target;
        private int[] compileTimeTypePositions;
        private ArrayList m_ElidedOffsets;
        #endregion
	
        #region IDynamicMethodReferenceExpression Members

        public string MethodName
        {
            get { return methodName; }
            set
            {
                if (methodName != value)
                {
                    methodName = value;
                }
            }
        }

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

        #endregion

        #region Overridden Methods
        #region override bool Equals(object)

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            IDynamicMethodReferenceExpression methodReferenceExpr = obj as IDynamicMethodReferenceExpression;
            if (methodReferenceExpr != null)
            {
                // Names compare with string.Equals, which is ordinal and case-sensitive, so "Foo"
                // and "foo" differ; MethodName and Target must both be non-null.
                if (!MethodName.Equals(methodReferenceExpr.MethodName))
                {
                    return false;
                }

                return Target.Equals(methodReferenceExpr.Target);            
            }
            return false;
        }
        #endregion
        #region override int GetHashCode()
        /// <summary>
        /// Consistent with Equals because equal nodes have equal method names.
        /// </summary>
        public override int GetHashCode()
        {
            return MethodName.GetHashCode();
        }
        #endregion

        /// <summary>
        /// For target t and name M the result is "t.M".
        /// </summary>
        public override string ToString()
        {
            string text;
            using (StringWriter writer = new StringWriter())
            {
                writer.Write(Target.ToString());
                writer.Write(".");
                writer.Write(MethodName);
                text = writer.ToString();
            }
            return text;
        }
        #endregion

        /// <summary>
        /// Unlike DynamicBinaryExpression, the base offset is the starting point and the target
        /// only lowers it. With base -1 and target 20 the result is 20; with base 8 and target 20
        /// it stays 8; a null target or negative target offset leaves the base value.
        /// </summary>
        public override int StartIlOffset
        {
            get
            {
                int result = base.StartIlOffset;

                if (target != null)
                {
                    int offset = target.StartIlOffset;
                    if ((offset >= 0) && (result < 0 || offset < result))
                        result = offset;
                }

                return result;
            }
        }

        public void AddElidedOffset(int offset)
        {
            if (m_ElidedOffsets == null)
                m_ElidedOffsets = new ArrayList();
            m_ElidedOffsets.Add(offset);
        }

        /// <summary>
        /// A null source is ignored; the source's offsets are copied from a snapshot array, so
        /// duplicates accumulate if the same source is copied twice.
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
        /// Gives a new array each call, empty when none were added.
        /// </summary>
        public int[] GetElidedOffsets()
        {
            if (m_ElidedOffsets == null)
                return new int[0];

            return (int[])m_ElidedOffsets.ToArray(typeof(int));
        }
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
