using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ZalriLio.Shared.Utils.IO.Serialization;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.Legacy.Serialization;
using MirrorFile = ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.IO.MirrorFile;
using ZalriLio.DalbeBex.Engine.Filter;

internal sealed class FilterDefinition : IZalriLioSerializable
{
    private DifferenceFilter m_filter;
    private string m_filterName;
    private string m_filePath;
    private bool m_dirty;

    /// <summary>
    /// Text shown for this <see cref="FilterDefinition"/>
    /// </summary>
    public string DisplayName {
        get { return ToString(); }
    }

    public FilterDefinition(String name, DifferenceFilter filter) {
        m_filterName = name;
        if(filter != null) {
            // Stores a clone so later changes to the caller's filter do not reach this definition.
            m_filter = filter.Clone();
        }
    }

    public FilterDefinition(FilterDefinition nf) {
        // Shares the filter object with the source instead of cloning it.
        m_filter = nf.m_filter;
        m_filterName = nf.m_filterName;
        m_filePath = nf.m_filePath;
        m_dirty = nf.m_dirty;
    }

    public FilterDefinition() {
    }

    public void Reload() {
        // Replaces the state from the saved file and clears the dirty flag; FilePath must be set.
        FilterDefinition nf = Load(FilePath);
        m_filter = nf.m_filter;
        m_filterName = nf.m_filterName;
        m_filePath = nf.m_filePath;
        m_dirty = false;
    }
    
    /// <summary>
    /// The filter contained in this <see cref="FilterDefinition"/>
    /// </summary>
    public DifferenceFilter Filter {
        // Returns a clone so callers cannot change the stored filter.
        get { return m_filter == null ? null : m_filter.Clone(); }
        set {
            // A null value is ignored and the current filter is kept.
            if(value != null) {
                m_filter = value.Clone();
            }
        }
    }

    /// <summary>
    /// Has this <see cref="FilterDefinition"/> changed since it was last saved to disk.
    /// </summary>
    public bool IsDirty {
        get { return m_dirty; }
        set { m_dirty = value; }
    }

    /// <summary>
    /// Name assigned to this <see cref="FilterDefinition"/>
    /// </summary>
    public string Name {
        get { return m_filterName; }
        set {
            // Null or empty names are ignored and the current name is kept.
            if(!string.IsNullOrEmpty(value)) {
                m_filterName = value;
            }
        }
    }

    /// <summary>
    /// Path of where this <see cref="FilterDefinition"/> is stored on the local disk.
    /// </summary>
    public string FilePath {
        get { return m_filePath; }
        set { m_filePath = value; }
    }

    /// <summary>
    /// Flag that can be used to determine if this <see cref="FilterDefinition"/> is a
    /// temporary one.
    /// </summary>
    public bool IsTemp {
        get { return m_filePath == null; }
    }

    /// <summary>
    /// Reads a <see cref="FilterDefinition"/> 
    /// </summary>
    public static FilterDefinition Load(string fileName) {
        XMLSerializeFormatter formatter = new XMLSerializeFormatter();

        formatter.AddType("DalbeBexFilter", typeof(FilterDefinition));
        // The root element and type name must match the ones Save writes.
        FilterDefinition nf = (FilterDefinition)formatter.DeserializeRootObject(fileName, "NamedFilter", "DalbeBexFilter");
        nf.FilePath = fileName;
        return nf;
    }

    #region IZalriLioSerializable Members
    int IZalriLioSerializable.Version {
        get {
            return 1;
        }
    }

    void IZalriLioSerializable.Serialize(ISerializeFormatter formatter) {
        formatter.AddType("DifferenceFilter", typeof(DifferenceFilter));
        formatter.Write("FilterName", Name);
        // Filter must not be null here, since its type and version are read directly.
        formatter.Write("Filter", Filter.GetType(), Filter, ((IZalriLioSerializable)Filter).Version);
    }

    bool IZalriLioSerializable.Deserialize(int versionId, ISerializeFormatter formatter) {
        bool retValue = false;
        // Only version 1 is read; any other version returns false and leaves the fields unchanged.
        if(versionId == 1) {
            formatter.AddType("DifferenceFilter", typeof(DifferenceFilter));
            Name = formatter.ReadString("FilterName");
            Filter = formatter.ReadObject("Filter") as DifferenceFilter;
            retValue = true;
        }

        return retValue;
    }

    #endregion

    /// <summary>
    /// Writes this <see cref="FilterDefinition"/> to the disk.
    /// </summary>
    public bool Save(string fileName) {
        // The file is opened through MirrorFile, and Close(false) runs whether or not serializing
        // succeeds.
        using(MirrorFile dFile = new MirrorFile(fileName, Encoding.Unicode)) {
            try {
                XMLSerializeFormatter formatter = new XMLSerializeFormatter();
                formatter.AddType("DalbeBexFilter", typeof(FilterDefinition));

                formatter.SerializeRootObject(dFile.Open(), "NamedFilter", this, ((IZalriLioSerializable)this).Version);
                FilePath = fileName;
                m_dirty = false;
                return true;
            } catch {
                // Any error makes Save return false, and FilePath and the dirty flag stay
                // unchanged.
                return false;
            }
            finally {
                dFile.Close(false);
            }

        }
    }

    /// <summary>
    /// Returns the same hash for every definition, because Equals treats a null path or name as
    /// matching anything, so equal definitions always share a hash code.
    /// </summary>
    public override int GetHashCode() {
        return 0;
    }

    public override bool Equals(Object obj) {
        FilterDefinition nf = obj as FilterDefinition;
        if(nf == null)
            return false;
        // A null path or null name on either side counts as a match; names are compared without
        // case.
        return (nf.FilePath == this.FilePath || this.FilePath == null || nf.FilePath == null) &&
            (nf.Name == null || Name == null || nf.Name.ToLower() == Name.ToLower());
    }

    public override string ToString() {
        // "Custom*" is shown as it is, without another dirty star.
        if(this.Name == "Custom*") {
            return this.Name;
        } else {
            return string.Format("{0}{1}", Name, this.IsDirty ? "*" : "");
        }
    }
}
