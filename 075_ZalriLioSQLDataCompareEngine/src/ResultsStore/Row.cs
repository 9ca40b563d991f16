using System;

namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
   /// <summary>
   /// Immutable snapshot of one stored row; values, bookmark and offset are fixed when the store
   /// reads the row back.
   /// </summary>
   public sealed class Row
   {
      internal Row(int index, int bookmark, RowType rowType, object[] values, Int64 offset, byte[] rowDifferences)
      {
         m_Index = index;
         m_Bookmark = bookmark;
         m_Values = values;
         m_Offset = offset;
         m_RowType = rowType;
         m_RowDifferences = rowDifferences;
      }

      /// <summary>
      /// 0 = Only Exists in Database 1
      /// 1 = Different in both Database 1 and 2
      /// 2 = Only Exists in Database 2
      /// 3 = Same in Both Databases
      /// </summary>
      public enum RowType : int { In1 = 0, Different = 1, In2 = 2, Same = 3, All = 0xFF,
         /// <summary>
         /// Means to fetch all the same and different rows -- used when scripting
         /// </summary>
         TotalDifferent = 0xFE,
         /// <summary>
         /// MaxValue marks the highest real category; All and TotalDifferent are request selectors,
         /// never written into a row.
         /// </summary>
         MaxValue = 3 }

      /// <summary>
      /// if the field specified by fieldInc is different for this row returns true
      /// </summary>
      /// <param name="fieldIndex"></param>
      /// <returns></returns>
      public bool FieldDifferent(int fieldIndex)
      {
         // Only Different rows carry a bitmask, one bit per field, field 0 in the low bit of byte
         // 0; field 10 is byte 1, bit 2.
         if (m_RowType == RowType.Different)
            return ((m_RowDifferences[fieldIndex/8] & (1 << (fieldIndex%8))) != 0);
         // In1 and In2 rows count every field as different and Same rows count none, so their
         // bitmask may be null.
         return m_RowType != RowType.Same;
      }

      /// <summary>
      /// Same as what appears in the synchronization results grid,
      /// used for the Current and New values
      /// </summary>
      public int Index
      {
         get { return m_Index; }
      }

      /// <summary>
      /// Stores the bookmark from the database
      /// </summary>
      public int Bookmark
      {
         get { return m_Bookmark; }
      }

      /// <summary>
      /// The values that were read for this row 
      /// </summary>
      public object[] Values
      {
         get { return m_Values; }
      }

      internal Int64 Offset
      {
         get { return m_Offset; }
      }

      public RowType Type
      {
          get { return m_RowType; }
      }

      readonly int m_Index;
      readonly int m_Bookmark;
      readonly object[] m_Values;
      readonly Int64 m_Offset;
      readonly RowType m_RowType;
      readonly byte[] m_RowDifferences;
   }
}
