using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Represents a named group of script statements.
    /// </summary>
    public class Region
    {
        private readonly List<string> m_Statements;
        private readonly string m_Name;

        public ReadOnlyCollection<string> Statements
        {
            get { return m_Statements.AsReadOnly(); }
        }

        public void Replace(int index, string newStatement)
        {
            m_Statements[index] = newStatement;
        }

        /// <summary>
        /// Instantiate a <see cref="Region"/> instance with a specified <param name="name"></param>.
        /// </summary>
        /// <param name="name">The region's name.</param>
        public Region(string name)
        {
            m_Name = name;
            m_Statements = new List<string>();
        }
        /// <summary>
        /// Instantiate a <see cref="Region"/> instance with the specified <param name="name"></param>
        /// and <param name="statement">statement</param>.
        /// </summary>
        /// <param name="name">The region's name.</param>
        /// <param name="statement">The first statement in the region being created.</param>
        public Region(string name, string statement)
        {
            m_Name = name;
            m_Statements = new List<string> { statement };
        }

        /// <summary>
        /// Instantiate a <see cref="Region"/> instance with the specified <param name="name"></param>
        /// and <param name="statements">collection of statements</param>.
        /// </summary>
        /// <param name="name">The region's name.</param>
        /// <param name="statements">Collection of statements to add to region.</param>
        public Region(string name, IEnumerable<string> statements)
            : this(name)
        {
            AddStatements(statements);
        }

        /// <summary>
        /// Retrieve the name of the current <see cref="Region"/>
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        public virtual string ComparisonKey
        {
            get { return m_Name; }
        }

        public int StatementCount
        {
            get { return m_Statements.Count; }
        }

        /// <summary>
        /// Adds a statement to the <see cref="Region"/>
        /// </summary>
        public void AddStatement(string statement)
        {
            m_Statements.Add(statement);
        }

        /// <summary>
        /// Adds a collection of statements to the <see cref="Region"/>
        /// </summary>
        public void AddStatements(IEnumerable<string> statements)
        {
            m_Statements.AddRange(statements);
        }

        /// <summary>
        /// Returns the <see cref="Region"/> object's statements as a concatenated string.
        /// </summary>
        public override string ToString()
        {
            return String.Join(Environment.NewLine, m_Statements.ToArray());
        }
    }

    public class RegionCollection : IList<Region>
    {
        private readonly List<Region> m_List = new List<Region>();

        protected internal RegionCollection() { }

        public int Count
        {
            get { return m_List.Count; }
        }
        protected internal void Add(Region r)
        {
            //Only add the region if it has statements within
            if (r.StatementCount > 0)
            {
                m_List.Add(r);
            }
        }
        public IEnumerator<Region> GetEnumerator()
        {
            return m_List.GetEnumerator();
        }
        public sealed override string ToString()
        {
            return string.Join(Environment.NewLine, this);
        }

        #region IList<Region> Members

        public Region this[int index]
        {
            get { return m_List[index]; }
            set { throw new NotSupportedException(); }
        }

        int IList<Region>.IndexOf(Region item)
        {
            return m_List.IndexOf(item);
        }

        void IList<Region>.Insert(int index, Region item)
        {
            throw new NotSupportedException();
        }

        void IList<Region>.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region ICollection<Region> Members

        bool ICollection<Region>.IsReadOnly
        {
            get { return true; }
        }

        void ICollection<Region>.Add(Region item)
        {
            throw new NotSupportedException();
        }

        internal void Insert(int index, Region item)
        {
            m_List.Insert(index, item);
        }

        void ICollection<Region>.Clear()
        {
            throw new NotSupportedException();
        }

        bool ICollection<Region>.Contains(Region item)
        {
            return m_List.Contains(item);
        }

        void ICollection<Region>.CopyTo(Region[] array, int arrayIndex)
        {
            m_List.CopyTo(array, arrayIndex);
        }

        bool ICollection<Region>.Remove(Region item)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IEnumerable<Region> Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }

    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public partial class RegionNames {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal RegionNames() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.Oracle.SchemaCompare.Scripters.RegionNames", typeof(RegionNames).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string BlockPLSQLIfObjectExists{get{return ResourceManager.GetString("BlockPLSQLIfObjectExists", resourceCulture);}}
        public static string Comments{get{return ResourceManager.GetString("Comments", resourceCulture);}}
        public static string Constraints{get{return ResourceManager.GetString("Constraints", resourceCulture);}}
        public static string Grants{get{return ResourceManager.GetString("Grants", resourceCulture);}}
        public static string ObjectCreation{get{return ResourceManager.GetString("ObjectCreation", resourceCulture);}}
        public static string PLSQLBody{get{return ResourceManager.GetString("PLSQLBody", resourceCulture);}}
        public static string PLSQLSpec{get{return ResourceManager.GetString("PLSQLSpec", resourceCulture);}}
        public static string PLSQLText{get{return ResourceManager.GetString("PLSQLText", resourceCulture);}}
        public static string SetDefineOffToScripter{get{return ResourceManager.GetString("SetDefineOffToScripter", resourceCulture);}}
        public static string SupplementalLogGroups{get{return ResourceManager.GetString("SupplementalLogGroups", resourceCulture);}}
        public static string TableProperties{get{return ResourceManager.GetString("TableProperties", resourceCulture);}}
        public static string UserGrants{get{return ResourceManager.GetString("UserGrants", resourceCulture);}}
    }

}
