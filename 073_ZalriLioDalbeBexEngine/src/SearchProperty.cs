using System;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Defines a single, searchable property
    /// </summary>
    public class SearchProperty
    {
        /// <summary>
        /// Create a SearchProperty
        /// </summary>
        /// <param name="name">The name of this property</param>
        /// <param name="setGuid">Guid for the set which this property belongs to</param>
        /// <param name="id">Identifier for this property, within the set defined by the GUID</param>
        /// <param name="description">A description of this property</param>
        /// <param name="internalId">internalId</param>
        internal SearchProperty(string name, Guid setGuid, int id, string description, int internalId)
        {
            InternalID = internalId;
            Name = name;
            GuidOfSet = setGuid;
            IdInSet = id;
            Description = description;
        }

        /// <summary>
        /// Create a SearchProperty to mirror one serialized via NullableBinaryWriter
        /// </summary>
        /// <param name="reader">Serialization reader</param>
        internal SearchProperty(NullableBinaryReader reader)
        {
            // The version marker is read but not checked; it must still be consumed so that the
            // fields after it line up with the layout written by Serialize.
            var version = reader.ReadSingle();

            Name = reader.ReadString();
            // The Guid is stored as its string form, so this must stay in step with the
            // GuidOfSet.ToString() call in Serialize.
            GuidOfSet = new System.Guid(reader.ReadString());
            IdInSet = reader.ReadInt32();
            Description = reader.ReadString();
            InternalID = reader.ReadInt32();
        }

        /// <summary>
        /// Serialize to a NullableBinaryWriter
        /// </summary>
        /// <param name="writer">Serialization writer</param>
        internal void Serialize(NullableBinaryWriter writer)
        {
            // Layout version marker; the read order below must match the reader constructor field
            // for field.
            writer.Write(10.2f);
            
            writer.Write(Name);
            writer.Write(GuidOfSet.ToString());
            writer.Write(IdInSet);
            writer.Write(Description);
            writer.Write(InternalID);
        }

        /// <summary>
        /// The name of the property, as displayed to the user
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The GUID defining this property's parent SearchPropertySet
        /// </summary>
        public Guid GuidOfSet { get; private set; }

        /// <summary>
        /// The integer ID of this in the PropertySet denoted by `GuidOfSet`.
        /// The combination of `GuidOfSet` and `IDinSet` uniquely define this property.
        /// </summary>
        public int IdInSet { get; private set; }

        /// <summary>
        /// Describes this SearchProperty.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Round-tripped through serialization but left out of Equals and GetHashCode.
        /// </summary>
        public int InternalID { get; private set; }

        /// <summary>
        /// Overrideable equals operator for SearchProperty
        /// </summary>
        public override bool Equals(object obj)
        {
            var that = obj as SearchProperty;
            if (that == null)
            {
                return false;
            }

            // Identity covers Name, set Guid, id and Description; InternalID is ignored.
            return Name == that.Name
                   && GuidOfSet.Equals(that.GuidOfSet)
                   && IdInSet == that.IdInSet
                   && Description == that.Description;
        }

        /// <summary>
        /// Overrideable getHashCode
        /// </summary>
        public override int GetHashCode()
        {
            // Throws if Name or Description is null, although Equals accepts nulls there.
            return Name.GetHashCode() ^ GuidOfSet.GetHashCode() ^ IdInSet.GetHashCode() ^ Description.GetHashCode();
        }
    }
}
