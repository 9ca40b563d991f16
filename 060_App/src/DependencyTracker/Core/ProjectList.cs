/*
 * Non-generic list of projects backed by an ArrayList, with an extra Current pointer. Every IList
 * member forwards to the ArrayList, so any object can be stored, not only an IProject. Current can
 * be set only to null or to an item already in the list. Its getter returns null once that item is
 * gone, so removing the current project needs no extra bookkeeping.
 */
namespace DependencyTracker.Core
{
    using System;
    using System.Collections;

    internal class ProjectList : IEnumerable, IList, ICollection, IProjectList
    {
        /// <summary>
        /// Remove and Clear leave this field unchanged; the Current getter checks membership on
        /// each read instead.
        /// </summary>
        private IProject current;

        protected ArrayList items = new ArrayList();

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        public IProject Current
        {
            get
            {
                // ArrayList.Contains matches by Equals, so an equal but distinct item in the list
                // also keeps Current valid.
                if (this.items.Contains(this.current))
                {
                    return this.current;
                }
                return null;
            }
            set
            {
                // Throws ArgumentException for a project not in the list, so it must be added
                // before it is made current.
                if ((value != null) && !this.items.Contains(value))
                {
                    throw new ArgumentException();
                }
                this.current = value;
            }
        }
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Replacing the current project here makes Current return null unless an equal item is
        /// still in the list.
        /// </summary>
        public object this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                this.items[index] = value;
            }
        }

        public void RemoveAt(int index)
        {
            this.items.RemoveAt(index);
        }

        public void Insert(int index, object item)
        {
            this.items.Insert(index, item);
        }

        public void Remove(object value)
        {
            this.items.Remove(value);
        }

        public bool Contains(object @object)
        {
            return this.items.Contains(@object);
        }

        public void Clear()
        {
            this.items.Clear();
        }

        public int IndexOf(object @object)
        {
            return this.items.IndexOf(@object);
        }

        public int Add(object value)
        {
            return this.items.Add(value);
        }

        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }
        public int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public void CopyTo(Array array, int index)
        {
            this.items.CopyTo(array, index);
        }

        public object SyncRoot
        {
            get
            {
                return null;
            }
        }
    }
}
