/*
 * Tallies the outcome of comparing one table's rows: a count per row category, a running total of
 * rows that do not match, and a count per field of rows whose value differs. The internal Add
 * methods build the tallies as rows are classified, and the public DifferenceCount overloads read
 * them back, deriving TotalDifferent and All from the stored counts. It also records, for each
 * side, whether repeated keys were seen and whether a backing store is present. Clone makes a copy
 * whose arrays are separate from the original's.
 */
using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;

namespace ZalriLio.SQLDataCompare.Engine
{
   public sealed class DifferencesSummary
  {
    // for summary of Differences in a table:
    private bool m_hasBackingStore1;
    private bool m_hasBackingStore2;

    /// <summary>
    /// Copies both arrays element by element, so Add calls on the clone never change the original's
    /// counts; the private constructor is used because it allocates nothing that needs keeping.
    /// </summary>
    internal DifferencesSummary Clone()
    {
        DifferencesSummary ds = new DifferencesSummary();
        ds.m_hasBackingStore1 = m_hasBackingStore1;
        ds.m_hasBackingStore2 = m_hasBackingStore2;
        ds.m_repeatedKeysIn1 = m_repeatedKeysIn1;
        ds.m_repeatedKeysIn2 = m_repeatedKeysIn2;
        ds.m_allDifferentCount = m_allDifferentCount;
        ds.m_differences = new int[m_differences.Length];
        for (int i = 0; i < m_differences.Length; i++)
        {
            ds.m_differences[i] = m_differences[i];
        }
        ds.m_counts = new int[m_counts.Length];
        for (int i =0 ; i < m_counts.Length; i++)
        {
            ds.m_counts[i] = m_counts[i];
        }
        return ds;
    }

    public bool HasBackingStore1 
    {
      get { return m_hasBackingStore1; }
    }

    public bool HasBackingStore2  
    {
      get { return m_hasBackingStore2; }
    }

    /// <summary>
    /// One slot per field, sized by fieldCount at construction and indexed by
    /// FieldPair.FieldNumber.
    /// </summary>
    private int[] m_differences;
    /// <summary>
    /// Kept equal to the sum of the Different, In1 and In2 counts, because each of those Add
    /// methods also increments it and AddSame does not.
    /// </summary>
    private int m_allDifferentCount;
    [Obsolete("Please use DifferenceCount(Row.RowType.Different)")]
    public int Different
    {
      get { return DifferenceCount(Row.RowType.Different); }
    }

    /// <summary>
    /// Indexed by casting Same, In1, In2 and Different to int, so those four enum members must map
    /// into these four slots.
    /// </summary>
    private int[] m_counts = new int[4];
    [Obsolete("Please use DifferenceCount(Row.RowType.In2)")]
    public int In2
    {
      get { return DifferenceCount(Row.RowType.In2); }
    }

    [Obsolete("Please use DifferenceCount(Row.RowType.In1)")]
    public int In1
    {
      get { return DifferenceCount(Row.RowType.In1); }
    }

    [Obsolete("Please use DifferenceCount(Row.RowType.Same)")]
    public int Same
    {
      get { return DifferenceCount(Row.RowType.Same); }
    }

    private bool m_repeatedKeysIn1;
    private bool m_repeatedKeysIn2;
    /// <summary>
    /// Passing true reads the flag for the second side and false reads the flag for the first.
    /// </summary>
    public bool RepeatedKeys(bool runOnTwo)
    {
      if (runOnTwo)
      {
        return m_repeatedKeysIn2;
      }
      return m_repeatedKeysIn1;
    }

	  internal void pset_RepeatedKeysIn1(bool value)
	  {
		  m_repeatedKeysIn1 = value;
	  }

	  internal void pset_RepeatedKeysIn2(bool value)
	  {
		  m_repeatedKeysIn2 = value;
	  }

    private DifferencesSummary()
    {
    }
    internal DifferencesSummary(int fieldCount, bool hasBackingStore1, bool hasBackingStore2)
    {
      m_hasBackingStore1 = hasBackingStore1;
      m_hasBackingStore2 = hasBackingStore2;
      m_differences = new int[fieldCount];
    }

    /// <summary>
    /// Presets the Same count with both backing-store flags set and the total at zero; for example,
    /// (3, 10) makes DifferenceCount(Row.RowType.All) return 10.
    /// </summary>
    internal DifferencesSummary(int fieldCount, int same)
      : this(fieldCount, true, true)
    {
      m_counts[(int)Row.RowType.Same] = same;
    }

    /// <summary>
    /// Changes only the per-field tally, leaving the row counts and total to AddDifferent; a
    /// FieldNumber at or beyond fieldCount throws IndexOutOfRangeException here, unlike the read
    /// overloads, which guard it.
    /// </summary>
    internal void AddDifference(FieldPair fieldPair)
    {
      m_differences[fieldPair.FieldNumber]++;
    }

    internal void AddDifferent()
    {
      m_counts[(int)Row.RowType.Different]++;
      m_allDifferentCount++;
    }

    internal void AddIn1()
    {
      m_counts[(int)Row.RowType.In1]++;
      m_allDifferentCount++;
    }

    internal void AddIn2()
    {
      m_counts[(int)Row.RowType.In2]++;
      m_allDifferentCount++;
    }

    internal void AddSame()
    {
      m_counts[(int)Row.RowType.Same]++;
    }

    public int DifferenceCount()
    {
      return m_allDifferentCount;
    }
    /// <summary>
    /// TotalDifferent and All are derived rather than stored; with Same 5, In1 2, In2 1 and
    /// Different 3, TotalDifferent is 6 and All is 11. Any other value throws DalbeBexException.
    /// </summary>
    public int DifferenceCount(Row.RowType rowType)
    {
      switch (rowType)
      {
        case Row.RowType.Same:
          return (m_counts[(int)Row.RowType.Same]);
        case Row.RowType.In1:
          return (m_counts[(int)Row.RowType.In1]);
        case Row.RowType.In2:
          return (m_counts[(int)Row.RowType.In2]);
        case Row.RowType.Different:
          return (m_counts[(int)Row.RowType.Different]);
        case Row.RowType.TotalDifferent:
          return m_allDifferentCount;
        case Row.RowType.All:
          return (m_allDifferentCount +
            m_counts[(int)Row.RowType.Same]);
        default:
          throw new DalbeBexException("Unrecognized RowType.");

      }
    }

    /// <summary>
    /// For Different this returns the field's own tally, or 0 when FieldNumber lies beyond the
    /// array; row-level categories ignore the field.
    /// </summary>
    public int DifferenceCount(Row.RowType rowType, FieldPair fieldPair)
    {
      if (fieldPair == null)
      {
        throw new ArgumentException("DifferencesSummary.DifferenceCount must called with fieldPair.");
      }

      if (rowType == Row.RowType.Different)
      {
        if (fieldPair.FieldNumber >= m_differences.Length)
          return 0;

        return (m_differences[fieldPair.FieldNumber]);
      }

      switch (rowType)
      {
        case Row.RowType.Same:
          return (m_counts[(int)Row.RowType.Same]);
        case Row.RowType.In1:
          return (m_counts[(int)Row.RowType.In1]);
        case Row.RowType.In2:
          return (m_counts[(int)Row.RowType.In2]);
        case Row.RowType.Different:
          // same as above so we never get here
          return (m_differences[fieldPair.FieldNumber]);
        // Delegates to the single-argument overload, so the result is the field's differing rows
        // plus the rows found on only one side.
        case Row.RowType.TotalDifferent:
          return (DifferenceCount(fieldPair));
        case Row.RowType.All:
          return (DifferenceCount(fieldPair) +
            m_counts[(int)Row.RowType.Same]);
        default:
          throw new DalbeBexException("Unrecognized RowType.");

      }
    }

    /// <summary>
    /// With field 2 differing in 4 rows, In1 2 and In2 1, this returns 7; if FieldNumber is out of
    /// range, it returns 3.
    /// </summary>
    public int DifferenceCount(FieldPair fieldPair)
    {
      if (fieldPair == null)
      {
        throw new ArgumentException("DifferencesSummary.DifferenceCount must called with fieldPair.");
      }

      if (fieldPair.FieldNumber >= m_differences.Length)
        return (m_counts[(int)Row.RowType.In1] + m_counts[(int)Row.RowType.In2]);
      return (m_differences[fieldPair.FieldNumber] +
        m_counts[(int)Row.RowType.In1] + m_counts[(int)Row.RowType.In2]);
    }

  }
}
