/*
 * Defines an abstract, serializable description of a SQL server connection. Concrete subclasses
 * supply the server and database names, validity, writeability, comparison with another source, a
 * typed copy and versioned serialization.
 */
using System;
using ZalriLio.Shared.Utils.IO.Serialization;
using ZalriLio.Legacy.Serialization;

namespace ZalriLio.Shared.SQL
{
    /// <summary>
    /// Abstract base for a data source. Represents a connection to a SQL server.
    /// </summary>
    [Serializable]
    public abstract class DataSource : IDataSource, IZalriLioSerializable, ICloneable
    {
        public abstract string ServerName { get; set; }
        public abstract string DatabaseName { get; set; }

        public abstract bool IsWriteable { get; }
        public abstract bool IsDifferentSource(IDataSource newDataSource);
        public abstract bool IsValid { get;}
        public abstract IDataSource Clone();

        #region Serialization/Deserialization

        /// <summary>
        /// Lets the non-generic ICloneable interface return the same typed copy as the abstract
        /// Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
        public abstract bool Deserialize(int versionId, ISerializeFormatter formatter);
        public abstract void Serialize(ISerializeFormatter formatter);
        
        public abstract int Version { get; }

        #endregion
    }
}
