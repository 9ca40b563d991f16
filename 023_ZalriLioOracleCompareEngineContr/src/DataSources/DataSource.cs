using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources;

/// <summary>
/// Serialization writes only what subclasses add through GetObjectData(info); IsDirty and Database
/// are not written, and the serialization constructor restores nothing.
/// </summary>
[Serializable]
public abstract class DataSource : IDataSource, ISerializable, ICloneable
{
   public abstract DataSourceType DataSourceType { get; }

   public abstract IDatabaseIdentifier GetDatabaseIdentifier();

   /// <summary>Constructor</summary>
   protected DataSource()
   {
      // A new data source always starts dirty, so its metadata is loaded on first use.
      this.IsDirty = true;
   }

   /// <summary>
   /// Returns true if the source database metadata needs to be reloaded.
   /// </summary>
   public bool IsDirty { get; set; }

   /// <summary>Gets the schema database for this data source.</summary>
   public IOracleDatabase Database { get; set; }

   protected virtual void GetObjectData(SerializationInfo info)
   {
   }

   [EditorBrowsable(EditorBrowsableState.Never)]
   protected DataSource(SerializationInfo info, StreamingContext context)
   {
   }

   [EditorBrowsable(EditorBrowsableState.Never)]
   void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
   {
      this.GetObjectData(info);
   }

   /// <summary>Copies this DataSource (and its configuration).</summary>
   /// <returns>A copy of this DataSource.</returns>
   public DataSource Clone()
   {
      return (DataSource) MemberwiseClone();
   }

   /// <summary>
   /// Copies this DataSource (and its configuration).
   /// </summary>
   /// <returns>A copy of this DataSource.</returns>
   object ICloneable.Clone()
   {
      return this.Clone();
   }
}
