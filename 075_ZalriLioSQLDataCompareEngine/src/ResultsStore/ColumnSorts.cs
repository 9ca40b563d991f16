/*
 * Holds the ordered column sorts for a parent Sort and keeps that Sort's cached column count and
 * first entry in step with the list, because the Sort's comparer reads those cached fields rather
 * than the list. Every change here must therefore update both.
 */
using System.Collections.Generic;
using System.Collections;

namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
   public sealed class ColumnSorts : IEnumerable<ColumnSort>
   {
      public ColumnSort this[int index]
      {
         get { return m_ColumnSorts[index]; }
         set
         {
            // Replacing entry 0 also replaces the cached first sort.
            if (index == 0)
            {
               m_parent.m_FirstSort = value;
            }

            m_ColumnSorts[index] = value;
         }
      }

      public void Add(ColumnSort value)
      {
         // The count is set to the size the list will have once the value is appended; the first
         // value added also becomes the cached first sort.
         m_parent.m_ColumnCount = m_ColumnSorts.Count + 1;
         if (m_ColumnSorts.Count == 0)
         {
            m_parent.m_FirstSort = value;
         }

         m_ColumnSorts.Add(value);
      }

      public void Clear()
      {
         m_ColumnSorts.Clear();
         m_parent.m_ColumnCount = 0;
         m_parent.m_FirstSort = null;
      }

      public void RemoveAt(int index)
      {
         m_ColumnSorts.RemoveAt(index);
         m_parent.m_ColumnCount = m_ColumnSorts.Count;
         // The cached first column is refreshed from the list after every removal.
         if (m_ColumnSorts.Count == 0)
         {
            m_parent.m_FirstSort = null;
         }
         else
         {
            m_parent.m_FirstSort = m_ColumnSorts[0];
         }
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
         return this.GetEnumerator();
      }

      public IEnumerator<ColumnSort> GetEnumerator()
      {
         return (IEnumerator<ColumnSort>)m_ColumnSorts.GetEnumerator();
      }

      /// <summary>
      /// Only a Sort creates this, passing itself so the cached fields can be updated.
      /// </summary>
      internal ColumnSorts(Sort parent)
      {
         m_parent = parent;
      }

      List<ColumnSort> m_ColumnSorts = new List<ColumnSort>();
      readonly Sort m_parent;
   }
}
