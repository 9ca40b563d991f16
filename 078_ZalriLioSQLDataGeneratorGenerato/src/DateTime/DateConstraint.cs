/*
 * Holds one date constraint, a constraint type paired with a column name, and round-trips it
 * through a named-field formatter. Serialize stores the enum by its name, and Deserialize reads
 * only version 1 data. Any other version returns false and leaves both properties unchanged.
 */
using System;
using ZalriLio.Legacy.Serialization;


namespace ZalriLio.SQLDataGenerator.Generators.DateTime
{
  public class DateConstraint : IZalriLioSerializable
  {
    /// <summary>
    /// Leaves ConstraintType at its default enum value and Column null until Deserialize or the
    /// setters fill them.
    /// </summary>
    public DateConstraint()
    {
    }

    public DateConstraint(DateConstraintType constraintType, string column)
    {
      this.ConstraintType = constraintType;
      this.Column = column;
    }

    public DateConstraintType ConstraintType { get; set; }
    public string Column { get; set; }

    public bool Deserialize(int versionId, ISerializeFormatter formatter)
    {
      bool succeeded = false;
      if (versionId == 1)
      {
        // Enum.Parse matches the stored name case-sensitively. It throws if the string is null or
        // names no DateConstraintType member.
        ConstraintType =(DateConstraintType) Enum.Parse(typeof (DateConstraintType), formatter.ReadString("DateConstraintType"));
        Column = formatter.ReadString("Column");
        // Success is reported only after both fields were read without an exception.
        succeeded = true;
      }
      return succeeded;
    }

    public void Serialize(ISerializeFormatter formatter)
    {
      formatter.Write("DateConstraintType", ConstraintType.ToString());
      formatter.Write("Column", Column);
    }

    /// <summary>
    /// Must agree with the single version that Deserialize accepts.
    /// </summary>
    public int Version
    {
      get { return 1; }
    }
  }
}
