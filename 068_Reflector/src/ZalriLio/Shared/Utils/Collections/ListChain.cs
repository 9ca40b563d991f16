/*
 * Presents several lists as one read-only list laid end to end, without copying their items. The
 * indexer, Count, Contains, IndexOf and enumeration all read the underlying lists at call time, so
 * later changes to those lists show through the chain.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.Collections {
  [Serializable]
  [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
  public class ListChain<T> : ReadOnlyListBase<T> {
    private readonly IList<T>[] m_Lists;

    public ListChain(IList<T>[] lists) {
      if (lists == null)
        throw new ArgumentException("lists == null");

      foreach (IList<T> list in lists) {
        if (list == null)
          throw new ArgumentException("can't have null lists");
      }

      m_Lists = lists;
    }

    public override T this[int index] {
      get {
        int i = 0;
        try {
          // Subtracts each list's count until the index falls inside a list; e.g. with counts 2
          // and 3, index 3 skips the first list and returns item 1 of the second.
          for (; ; ) {
            if (index < m_Lists[i].Count)
              break;
            index -= m_Lists[i++].Count;
          }
        } catch (IndexOutOfRangeException ex) {
          throw new ArgumentOutOfRangeException("index", ex);
        }
        return m_Lists[i][index];
      }
    }

    public override int Count {
      get {
        // Recounts on every call instead of keeping the cached count that the base class would
        // reuse.
        m_Count = 0;

        foreach (IList<T> list in m_Lists)
          m_Count += list.Count;

        return m_Count;
      }
    }

    public override bool Contains(T value) {
      foreach (IList<T> list in m_Lists) {
        if (list.Contains(value)) return true;
      }
      return false;
    }

    public override int IndexOf(T value) {
      int i = 0;
      int start = 0;
      for (; ; ) {
        if (i >= m_Lists.Length || m_Lists[i].Contains(value))
          break;
        // start adds up the sizes of skipped lists; for lists [a,b] and [c,d], searching for d
        // gives 2 + 1 = 3.
        start += m_Lists[i++].Count;
      }
      if (i >= m_Lists.Length) return -1;

      return start + m_Lists[i].IndexOf(value);
    }

    public override IEnumerator<T> GetEnumerator() {
      foreach (IList<T> list in m_Lists) {
        using (IEnumerator<T> e = list.GetEnumerator()) {
          while (e.MoveNext()) {
            T val = e.Current;
            yield return val;
          }
        }
      }
    }
  }
}
