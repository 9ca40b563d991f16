namespace ZalriLio.DalbeBex.Engine.Filter
{
    using System;
    using System.IO;
    using ZalriLio.Legacy.Serialization;
    using ZalriLio.DalbeBex.Engine.IO;
    using ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.IO;
    using System.Text;

    /// <summary>
    ///     NamedFilter - Associates a filter with a name, also provides some level of IO.
    /// </summary>
    public sealed class NamedFilter : IZalriLioSerializable
    {
        private const string TYPE_NAME  = "DalbeBexFilter";
        private const string ROOT_NAME  = "NamedFilter";
        private const string DESCRIPTION = "This filter can be loaded using the SQL Compare UI or used with a SQL Compare command line session using the /filter switch";

        private const string FILTER_NAME_ROOT = "FilterName";
        private const string FILTER_ROOT      = "Filter";

        private DifferenceFilter m_Filter;
        private String           m_Name;

        /// <summary>Sets the flag for whether the filter has any unsaved changes</summary>
        public bool IsDirty { get; set; }

        public string DisplayName { get { return ToString(); } }

        /// <summary>
        ///     Construct from a name and a filter
        /// </summary>
        /// <param name="name"></param>
        /// <param name="filter"></param>
        public NamedFilter(String name, DifferenceFilter filter)
        {
            // The filter is cloned, so later changes by the caller do not reach this named filter.
            // A null filter leaves m_Filter null.
            m_Name = name;
            if (filter != null)
                m_Filter = filter.Clone();
        }

        /// <summary>
        ///     Copy Constructor
        /// </summary>
        /// <param name="nf">Named Filter to Clone</param>
        public NamedFilter(NamedFilter nf)
        {
            m_Filter = nf.m_Filter;
            m_Name = nf.m_Name;
            FileName = nf.FileName;
            IsDirty = nf.IsDirty;
        }

        /// <summary>
        ///     Default Constructor
        /// </summary>
        public NamedFilter( )
        { }

        /// <summary>
        ///     Reloads the filter from disk losing all local state in the process
        /// </summary>
        public void ReloadFromDisk()
        {
            // The file is loaded in full first, and only then are the fields replaced. The result
            // matches the disk and IsDirty is cleared.
            var loadedFilter = LoadFromDisk(FileName);

            m_Filter = loadedFilter.m_Filter;
            m_Name = loadedFilter.m_Name;
            FileName = loadedFilter.FileName;
            IsDirty = false;
        }

        /// <summary>
        ///     Get a Clone of the <see cref="DifferenceFilter"/> in use by this <see cref="NamedFilter"/>
        /// </summary>
        /// <remarks>
        ///     This property provides a deep copy of the <see cref="DifferenceFilter"/> in use
        ///     by this <see cref="NamedFilter"/>. This ensures individual conditions may be added/removed 
        ///     from the <see cref="DifferenceFilter"/> and that the <see cref="NamedFilter"/> is marked as
        ///     <see cref="IsDirty"/> as a consequence of this action. (Normally, the actual 
        ///     <see cref="DifferenceFilter"/> would be passed back, but it becomes impossible to track when the filter is 'dirtied'.
        /// </remarks>
        public DifferenceFilter Filter
        {
            // Both the getter and the setter clone. Callers never hold the stored instance, so
            // every change must go back through the setter. A null value is ignored.
            get { return m_Filter == null ? (DifferenceFilter)null : m_Filter.Clone();  }
            set { if (value != null) m_Filter = value.Clone(); }
        }

        /// <summary>
        ///     <see cref="Name"/> associated with this named filter
        /// </summary>
        public String Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                // A null or empty name is ignored and the previous name is kept.
                if (!String.IsNullOrEmpty(value))
                {
                    m_Name = value;
                }
            }
        }

        /// <summary>
        ///     FileName backing this NamedFilter.
        /// </summary>
        public String FileName { get; set; }

        /// <summary>
        ///     True if this named filter has no underlying file
        /// </summary>
        public Boolean UnsavedFilter
        {
            get
            {
                // This depends only on FileName, not on IsDirty.
                return FileName == null;
            }
        }

        /// <summary>
        ///     Load a <see cref="NamedFilter"/> from disk, using the file path
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static NamedFilter LoadFromDisk(String fileName)
        {
            XMLSerializeFormatter formatter = new XMLSerializeFormatter();
            // The type name must be registered before deserialising, so that the root element maps
            // to NamedFilter. FileName is not stored in the XML, so it is set after loading.
            formatter.AddType(TYPE_NAME, typeof(NamedFilter));
            NamedFilter filter = (NamedFilter)formatter.DeserializeRootObject(fileName, ROOT_NAME, TYPE_NAME);
            filter.FileName = fileName;

            return filter;
        }

        #region IZalriLioSerializable Members

        int IZalriLioSerializable.Version
        {
            get { return 1; }
        }

        void IZalriLioSerializable.Serialize(ISerializeFormatter formatter)
        {
            formatter.AddType("DifferenceFilter", typeof(DifferenceFilter));
            formatter.WriteDescription(DESCRIPTION);
            formatter.Write(FILTER_NAME_ROOT, Name);
            // The filter is written with its own version, so that its own Deserialize can choose
            // how to read it.
            formatter.Write(FILTER_ROOT, Filter.GetType(), Filter, ((IZalriLioSerializable)Filter).Version);
        }

        bool IZalriLioSerializable.Deserialize(int versionId, ISerializeFormatter formatter)
        {
            bool descriptionMatches = false;
            // Only version 1 is understood. Any other version returns false and leaves the fields
            // untouched.
            if (versionId == 1)
            {
                formatter.AddType("DifferenceFilter", typeof(DifferenceFilter));
                Name = formatter.ReadString(FILTER_NAME_ROOT);
                // If the stored object is not a DifferenceFilter, the as-cast gives null. The
                // setter then ignores it and the previous filter is kept.
                Filter = formatter.ReadObject(FILTER_ROOT) as DifferenceFilter;
                descriptionMatches = true;
            }
            return descriptionMatches;
        }

        public bool SaveToDisk(String fileName)
        {
            // FileName and IsDirty change only when writing succeeds. Any exception makes the
            // method return false instead of propagating.
            using (MirrorFile mirrorFile = new MirrorFile(fileName, Encoding.UTF8))
            {
                try
                {
                    SaveToTextWriter(mirrorFile.Open());
                    FileName = fileName;
                    IsDirty = false;
                    return true;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    mirrorFile.Close(false);
                }
            }
        }

        public void SaveToTextWriter(TextWriter textWriter)
        {
            XMLSerializeFormatter formatter = new XMLSerializeFormatter();
            formatter.AddType(TYPE_NAME, typeof(NamedFilter));
            formatter.SerializeRootObject(textWriter, ROOT_NAME, this, ((IZalriLioSerializable)this).Version);
        }

        #endregion

        #region Utility Functions

        /// <summary>
        ///     Hashcode consistent with <see cref="Equals"/>. A null name or file name matches any other
        ///     value there, so no field can be used here.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        ///     Equality determined by name equality and, if available, file name.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            var other = obj as NamedFilter;
            if (other == null)
                return false;

            // The default NamedFilter is called "Custom*".
            // This asterisk is there to indicate it's modified. It's not semantically in the name
            // of the NamedFilter however, so equality tests must be able to guess what the correct
            // name is even if one thats in the list is marked '*'
            var isEqual = (other.FileName == FileName ||
                           FileName == null ||
                           other.FileName == null) &&
                          (other.Name == null ||
                           Name == null ||
                           other.Name.ToLower() == Name.ToLower());

            return isEqual;
        }

        /// <summary>
        ///     String representation of a filter.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // "Custom*" already carries the modified mark, so it is returned as is and never gets
            // a second asterisk.
            if (Name == "Custom*")
            {
                return Name;
            }

            // A dirty filter shows a trailing asterisk, so "Mine" becomes "Mine*".
            return String.Format("{0}{1}", Name, IsDirty ? "*" : "");
        }
        #endregion
    }
}
