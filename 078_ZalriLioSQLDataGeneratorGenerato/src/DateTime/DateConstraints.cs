/*
 * A list of DateConstraint that serializes itself as one named list entry. Serialize and
 * Deserialize both register the type aliases with the formatter before touching the list.
 * Deserialize appends the items it reads to whatever the list already holds, so loading into a
 * non-empty instance keeps the old entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Legacy.Serialization;


namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
  public class DateConstraints : List<DateConstraint>, IZalriLioSerializable
  {
    /// <summary>
    /// Chains to the enumerable constructor with an empty list, giving an empty collection.
    /// </summary>
    public DateConstraints() : this(new List<DateConstraint>())
    {
    }

    public DateConstraints(IEnumerable<DateConstraint> list) : base(list)
    {
    }

    #region IZalriLioSerializable Members

    /// <summary>
    /// Registers the list type and the element type under the names written to the stream. The two
    /// methods call this first so the formatter can map those names in either direction.
    /// </summary>
    private void AddTypes(ISerializeFormatter formatter)
    {
      formatter.AddType("DateConstraintList", typeof (List<DateConstraint>));
      formatter.AddType("DateConstraint", typeof (DateConstraint));
    }

    public bool Deserialize(int versionId, ISerializeFormatter formatter)
    {
      bool succeeded = false;
      AddTypes(formatter);
      if (versionId == 1)
      {
        // The value is cast through object to List<DateConstraint>. The cast throws if the
        // formatter returns any other type, and a null result makes AddRange throw.
        IEnumerable<DateConstraint> list = (List<DateConstraint>) (object) formatter.ReadList("DateConstraintList");
        AddRange(list);
        succeeded = true;
      }
      return succeeded;
    }

    public void Serialize(ISerializeFormatter formatter)
    {
      AddTypes(formatter);
      // Writes this collection itself through the non-generic IList view, under the same name that
      // Deserialize reads.
      formatter.Write("DateConstraintList", (IList) this);
    }

    public int Version
    {
      get { return 1; }
    }

    #endregion
  }
}
