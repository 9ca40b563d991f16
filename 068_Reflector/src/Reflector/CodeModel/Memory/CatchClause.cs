/*
 * Holds a catch handler as a variable, an optional filter condition and a body, plus an IL offset,
 * along with an array-backed collection of such clauses. The collection replaces its array with a
 * new one on every insertion or removal. Enumerators and CopyTo results taken earlier therefore
 * keep seeing the old contents, while the indexer setter writes into the current array in place.
 */
using System;
using System.Collections;

namespace Reflector.CodeModel.Memory
{
    public class CatchClause : ICatchClause
    {
        private IVariableDeclaration variable;
        private IExpression condition;
        private IBlockStatement body;
        public IVariableDeclaration Variable
        {
            get { return this.variable; }
            set { this.variable = value; }
        }
        public IExpression Condition
        {
            get { return this.condition; }
            set { this.condition = value; }
        }
        public IBlockStatement Body
        {
            get { return this.body; }
            set { this.body = value; }
        }
        /// <summary>
        /// Condition may be null on either side: two null conditions match, but one null and one
        /// set do not. Variable and Body are compared directly.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (this == obj)
                return true;
            ICatchClause catchClause = obj as ICatchClause;
            if (catchClause != null)
            {
                if (!this.Variable.Equals(catchClause.Variable))
                    return false;
                if (this.Condition != null)
                {
                    if (!this.Condition.Equals(catchClause.Condition))
                        return false;
                }
                else if (catchClause.Condition != null)
                {
                    return false;
                }
                if (!this.Body.Equals(catchClause.Body))
                    return false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Uses only the body, which equal clauses must share.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Body.GetHashCode();
        }

        /// <summary>
        /// Defaults to -1, which StartIlOffset treats as unset.
        /// </summary>
        private int m_IlOffset = -1;
        public int IlOffset
        {
            get { return m_IlOffset; }
            set { m_IlOffset = value; }
        }

        /// <summary>
        /// Uses the clause's own offset when it is set, otherwise the body's start offset if that
        /// is non-negative, and otherwise the negative own value. Example: own offset -1 with a
        /// body at 20 gives 20.
        /// </summary>
        public int StartIlOffset
        {
            get
            {
                if (IlOffset >= 0)
                    return IlOffset;
                else if (null != body && (body.StartIlOffset >= 0))
                    return body.StartIlOffset;
                else
                    return IlOffset;
            }
        }
    }

    public class CatchClauseCollection : ICatchClauseCollection
    {
        private ICatchClause[] array = new ICatchClause[0];

        public IEnumerator GetEnumerator()
        {
            return this.array.GetEnumerator();
        }
        public int Count
        {
            get { return this.array.Length; }
        }
        public void CopyTo(Array array, int index)
        {
            Array.Copy(this.array, 0, array, index, this.array.Length);
        }
        public void CopyTo(ICatchClause[] array, int index)
        {
            Array.Copy(this.array, 0, array, index, this.array.Length);
        }
        public bool IsSynchronized
        {
            get { return false; }
        }
        public object SyncRoot
        {
            get { return this; }
        }
        public void Clear()
        {
            this.array = new ICatchClause[0];
        }
        /// <summary>
        /// Each Add copies the whole array into one that is a slot longer, so n adds cost O(n
        /// squared) copying in total.
        /// </summary>
        public void Add(ICatchClause value)
        {
            int length = this.array.Length;
            ICatchClause[] array = new ICatchClause[length + 1];
            Array.Copy(this.array, 0, array, 0, length);
            array[length] = value;
            this.array = array;
        }
        /// <summary>
        /// Grows the array once by value.Count and lets the source copy itself into the tail. The
        /// source's elements must be storable in an ICatchClause array.
        /// </summary>
        public void AddRange(ICollection value)
        {
            int length = this.array.Length;
            ICatchClause[] array = new ICatchClause[length + value.Count];
            Array.Copy(this.array, 0, array, 0, length);
            value.CopyTo(array, length);
            this.array = array;
        }
        /// <summary>
        /// Array.IndexOf matches using Equals, so this removes the first structurally equal clause,
        /// not necessarily the same instance. If nothing matches, the array is left untouched.
        /// </summary>
        public void Remove(ICatchClause value)
        {
            int index = Array.IndexOf(this.array, value, 0, this.array.Length);
            if (index >= 0)
                this.RemoveAt(index);
        }
        /// <summary>
        /// The index must lie in 0..Count-1. Example: removing index 1 of four copies element 0,
        /// then moves elements 2 and 3 down into slots 1 and 2.
        /// </summary>
        public void RemoveAt(int index)
        {
            ICatchClause[] array = new ICatchClause[this.array.Length - 1];
            Array.Copy(this.array, 0, array, 0, index);
            Array.Copy(this.array, index + 1, array, index, this.array.Length - index - 1);
            this.array = array;
        }
        /// <summary>
        /// The index may range from 0 to Count, where Count appends. Example: inserting at 1 into
        /// three elements copies element 0, places the value at slot 1, then shifts elements 1 and
        /// 2 to slots 2 and 3.
        /// </summary>
        public void Insert(int index, ICatchClause value)
        {
            ICatchClause[] array = new ICatchClause[this.array.Length + 1];
            if (index > 0)
                Array.Copy(this.array, 0, array, 0, index);
            array[index] = value;
            if (this.array.Length - index > 0)
                Array.Copy(this.array, index, array, index + 1, this.array.Length - index);
            this.array = array;
        }
        /// <summary>
        /// Like Remove, this method and IndexOf use the clauses' Equals rather than reference
        /// identity.
        /// </summary>
        public bool Contains(ICatchClause value)
        {
            return (Array.IndexOf(this.array, value, 0, this.array.Length) != -1);
        }
        public int IndexOf(ICatchClause value)
        {
            return Array.IndexOf(this.array, value, 0, this.array.Length);
        }
        public ICatchClause this[int index]
        {
            get { return this.array[index]; }
            set { this.array[index] = value; }
        }
    }
}
