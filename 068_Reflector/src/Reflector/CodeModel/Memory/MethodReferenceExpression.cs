/*
 * Represents naming a method, optionally on a target expression, and tracks extra IL offsets
 * folded into it. Equality covers the method and the target. The printed form is the target, a
 * dot, the name and the type arguments, and StartIlOffset takes the earliest known offset of the
 * node and its target.
 */
using System;
using System.Collections;
using System.IO;

namespace Reflector.CodeModel.Memory
{
    public class MethodReferenceExpression : Expression, IMethodReferenceExpression
    {
        private IMethodReference method;
        private IExpression target;
        /// <summary>
        /// Created only when the first elided offset is added; null means there are none.
        /// </summary>
        private ArrayList m_ElidedOffsets;

        public IMethodReference Method
        {
            get { return this.method; }
            set
            {
                if (this.method != value)
                {                    
                    this.method = value;
                }
            }
        }

        public IExpression Target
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

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj)) return true;

            IMethodReferenceExpression methodReferenceExpression = obj as IMethodReferenceExpression;
            if (methodReferenceExpression != null)
            {
                // Method must be non-null on this side.
                if (!this.Method.Equals(methodReferenceExpression.Method)) return false;
                // Target may be null, as ToString and StartIlOffset allow.
                if (!object.Equals(this.Target, methodReferenceExpression.Target)) return false;
                
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return this.Method.GetHashCode();
        }

        public override string ToString()
        {
            using (StringWriter writer = new StringWriter())
            {
                if (this.Target != null)
                {
                    writer.Write(this.Target.ToString());
                    writer.Write(".");
                }
                // Only the method name is written, not its parameters. For a target x, a method M
                // and one type argument printing as int, the result is x.M<int>.
                writer.Write(this.Method.Name);
                if (this.method.GenericArguments.Count > 0)
                {
                    writer.Write("<");
                    for (int i = 0; i < this.method.GenericArguments.Count; i++)
                    {
                        if (i != 0) writer.Write(", ");
                        writer.Write(this.method.GenericArguments[i].ToString());
                    }
                    writer.Write(">");
                }
                return writer.ToString();
            }
        }

        /// <summary>
        /// Negative offsets count as absent. The target's offset replaces the node's own when the
        /// own offset is negative or the target's is smaller; for example, own 8 and target 2 give
        /// 2.
        /// </summary>
        public override int StartIlOffset
        {
            get
            {
                int start = base.StartIlOffset;
                if (target != null)
                {
                    int m = target.StartIlOffset;
                    if (m >= 0)
                    {
                        if (start < 0 || m < start)
                            start = m;
                    }
                }

                return start;
            }
        }

        #region IElidedOffsetInfo Members

        /// <summary>
        /// Offsets are kept in insertion order, and duplicates are not filtered.
        /// </summary>
        public void AddElidedOffset(int offset)
        {
            if (m_ElidedOffsets == null)
                m_ElidedOffsets = new ArrayList();

            m_ElidedOffsets.Add(offset);
        }

        public int[] GetElidedOffsets()
        {
            if (m_ElidedOffsets == null)
                return new int[0];

            // Returns a new array on every call, empty when nothing was added, so callers may
            // change it freely.
            return (int[])m_ElidedOffsets.ToArray(typeof(int));
        }

        /// <summary>
        /// Appends the other node's offsets after any already held; a null source leaves this node
        /// unchanged.
        /// </summary>
        public void CopyElidedOffsets(IElidedOffsetInfo from)
        {
            if (from != null)
            {
                int[] src = from.GetElidedOffsets();
                for (int i = 0; i < src.Length; i++)
                {
                    int off = src[i];
                    this.AddElidedOffset(off);
                }
            }
        }

        #endregion
    }
}
