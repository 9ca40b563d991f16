using System;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Map an object from database 1 to an object from database 2, to indicate that they represent the same
    /// object as defined by a matching algorithm. The objects may exist only in one database and have no counterpart in
    /// the other.
    /// Also is an indication of whether the user wants to include this as part of a sql comparison session, and provide
    /// for user messages about this mapping.
    /// </summary>
    /// <typeparam name="T">The type of the object this mapping maps between</typeparam>
    public class Mapping<T> : IComparable<Mapping<T>>, ICloneable where T : class, IDatabaseObject
    {
        private readonly T m_obj1;
        private readonly T m_obj2;

        private bool m_Include;
        protected Messages m_Messages = new Messages();

        /// <summary>
        /// Create a Mapping between two objects
        /// </summary>
        /// <param name="obj1">The object from database 1 to map</param>
        /// <param name="obj2">The object from database 2 to map</param>
        public Mapping(T obj1, T obj2)
        {
            m_obj1 = obj1;
            m_obj2 = obj2;
            // Only a mapping with objects on both sides starts out included; one-sided mappings
            // start out excluded.
            if (m_obj1 != null && m_obj2 != null)
            {
                m_Include = true;
            }
        }


        public override string ToString()
        {
            return string.Format("Obj1: {0}, Obj2: {1}", Obj1, Obj2);
        }

        /// <summary>
        /// The messages associated with this mapping, covering the reasons for considering it to be a match,
        /// and a user-friendly console string, etc...
        /// </summary>
        public Messages Messages => m_Messages;

        /// <summary>
        /// Copy-constructor for a Mapping. Lets us copy a const mapping, and then work on the new copy.
        /// </summary>
        /// <param name="copy">The mapping to copy</param>
        public Mapping(Mapping<T> copy)
        {
            // Messages are not copied; the copy starts with an empty Messages collection.
            m_Include = copy.m_Include;
            m_obj1 = copy.m_obj1;
            m_obj2 = copy.m_obj2;
        }

        /// <summary>
        /// Read access to object 1
        /// </summary>
        public T Obj1 => m_obj1;

        /// <summary>
        /// Read access to object2.
        /// </summary>
        public T Obj2 => m_obj2;

        /// <summary>
        /// Find out if the user wants to include the mapping as part of a sql compare session
        /// This can be accessed and written to by the options page/synchronisation form, or 
        /// used programmatically
        /// </summary>
        public virtual bool Include
        {
            get { return m_Include; }
            set { m_Include = value; }
        }

        /// <summary>
        /// Compares this mapping with another.
        /// </summary>
        /// <param name="obj">The mapping to compare against</param>
        public virtual int CompareTo(Mapping<T> obj)
        {
            // Check for null.
            if (obj == null)
                throw new ArgumentException("Argument must not be null", "obj");

            // Orders by FullyQualifiedName, using obj1 where it exists and obj2 otherwise.
            if (m_obj1 != null && obj.m_obj1 != null)
                return m_obj1.FullyQualifiedName.CompareTo(obj.m_obj1.FullyQualifiedName);

            if (m_obj1 != null && obj.m_obj1 == null)
            {
                int val = m_obj1.FullyQualifiedName.CompareTo(obj.m_obj2.FullyQualifiedName);
                // On a name tie, the mapping that has an obj1 sorts before one that exists only in
                // database 2, which keeps the ordering total.
                if (val == 0)
                    return -1;
                return val;
            }
            if (m_obj1 == null && obj.m_obj1 != null)
            {
                int val = m_obj2.FullyQualifiedName.CompareTo(obj.m_obj1.FullyQualifiedName);
                if (val == 0)
                    return 1;
                return val;
            }
            if (m_obj1 == null && obj.m_obj1 == null)
                return m_obj2.FullyQualifiedName.CompareTo(obj.m_obj2.FullyQualifiedName);

            // Empty mappings are not legal
            throw new MappingException("Unexpected mapping comparison");
        }

        /// <summary>
        /// Create a clone of this Mapping
        /// </summary>
        public virtual Mapping<T> Clone()
        {
            return new Mapping<T>(this);
        }

        #region ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }
        
        #endregion
    }
}
