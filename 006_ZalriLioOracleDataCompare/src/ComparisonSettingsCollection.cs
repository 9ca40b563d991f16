/*
 * Keeps one settings object per pairing of a source and a target database object, in a
 * SortedDictionary ordered by the nested MappingComparer. Settings are never passed in: each Add
 * variant builds the Mapping and calls the factory with the database mapping. Before inserting,
 * presence checks use reference comparisons to stop any object from appearing in two mappings, on
 * either side. Lookups scan the entries and match by reference or by lower-cased name, because the
 * comparer ranks and equates keys by target alone, or by source when there is no target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare
{
  internal class ComparisonSettingsCollection<TObject, TSettings> : IComparisonSettingsCollection<TObject, TSettings>
    where TObject : class, IDatabaseObject
    where TSettings : class
  {
    readonly Mapping<ISchemaCompareDatabase> m_DatabaseMapping;
    /// <summary>
    /// Keys are equal when MappingComparer gives them the same index, and that index depends only
    /// on the target, or on the source when there is no target. That is why the lookups below scan
    /// the entries instead of using the dictionary's key search.
    /// </summary>
    readonly SortedDictionary<Mapping<TObject>, TSettings> m_Dictionary;
    readonly Func<Mapping<ISchemaCompareDatabase>, Mapping<TObject>, TSettings> m_CreateSettingsFunc;
    readonly string m_ObjectTypeName;
    readonly string m_SourceArgumentName;
    readonly string m_TargetArgumentName;

    internal ComparisonSettingsCollection(Mapping<ISchemaCompareDatabase> databaseMapping,
      IEnumerable<TObject> targetObjects,
      Func<Mapping<ISchemaCompareDatabase>, Mapping<TObject>, TSettings> createSettingsFunc,
      string objectTypeName)
    {
      m_DatabaseMapping = databaseMapping;
      // The comparer is seeded with the target objects' order, so enumeration follows that order,
      // not insertion order.
      m_Dictionary = new SortedDictionary<Mapping<TObject>, TSettings>(new MappingComparer(targetObjects));
      m_CreateSettingsFunc = createSettingsFunc;
      // Used only in duplicate-object error messages: "Table" yields the text "table" and the
      // argument names "sourceTable" and "targetTable", which keep the caller's casing.
      m_ObjectTypeName = objectTypeName.ToLower();
      m_SourceArgumentName = "source" + objectTypeName;
      m_TargetArgumentName = "target" + objectTypeName;
    }

    /// <summary>
    /// Works as get-or-create: an unknown pair goes through Add, so reading can grow the
    /// collection. It throws ArgumentException when either object already belongs to a different
    /// pair.
    /// </summary>
    public TSettings this[TObject sourceObject, TObject targetObject]
    {
      get
      {
        CheckArgumentsNotNull(sourceObject, targetObject);

        TSettings settings;

        if (!TryFindPair(sourceObject, targetObject, out settings))
        {
          return Add(sourceObject, targetObject);
        }

        return settings;
      }
    }

    /// <summary>
    /// Walks the values in sorted order until the position is reached, so a call costs up to Count
    /// steps. A negative index, or one at or past Count, ends in ArgumentOutOfRangeException.
    /// </summary>
    public TSettings this[int index]
    {
      get
      {
        var i = 0;

        foreach (var s in m_Dictionary.Values)
        {
          if (i == index)
          {
            return s;
          }

          i++;
        }

        throw new ArgumentOutOfRangeException("index", "The specified index value was out of range.");
      }
    }

    public bool TryGetValue(TObject sourceObject, TObject targetObject, out TSettings settings)
    {
      CheckArgumentsNotNull(sourceObject, targetObject);

      return TryFindPair(sourceObject, targetObject, out settings);
    }

    /// <summary>
    /// Matches Source by reference and returns the first hit in sorted order; the Target variant
    /// below works the same way.
    /// </summary>
    public bool TryGetValueBySource(TObject sourceObject, out TSettings settings)
    {
      CheckArgumentNotNull(sourceObject);

      foreach (var kvp in m_Dictionary)
      {
        if (kvp.Key.Source == sourceObject)
        {
          settings = kvp.Value;
          return true;
        }
      }

      settings = default(TSettings);
      return false;
    }

    public bool TryGetValueByTarget(TObject targetObject, out TSettings settings)
    {
      CheckArgumentNotNull(targetObject);

      foreach (var kvp in m_Dictionary)
      {
        if (kvp.Key.Target == targetObject)
        {
          settings = kvp.Value;
          return true;
        }
      }

      settings = default(TSettings);
      return false;
    }

    public bool TryGetValueBySource(string sourceName, out TSettings settings)
    {
      if (sourceName == null)
        throw new ArgumentNullException("sourceName");

      // Both sides are lower-cased, so "EMP" and "emp" match; the first matching entry in sorted
      // order wins.
      var lowerSourceName = sourceName.ToLower();

      foreach (var s in m_Dictionary)
      {
        // A pair added through AddTarget has a null Source and is skipped here.
        if (s.Key.Source != null && s.Key.Source.Name.ToLower() == lowerSourceName)
        {
          settings = s.Value;
          return true;
        }
      }

      settings = default(TSettings);
      return false;
    }

    public bool TryGetValueByTarget(string targetName, out TSettings settings)
    {
      if (targetName == null)
        throw new ArgumentNullException("targetName");

      var lowerTargetName = targetName.ToLower();

      foreach (var s in m_Dictionary)
      {
        // A pair added with only a source has a null Target and is skipped here.
        if (s.Key.Target != null && s.Key.Target.Name.ToLower() == lowerTargetName)
        {
          settings = s.Value;
          return true;
        }
      }

      settings = default(TSettings);
      return false;
    }

    public TSettings Add(TObject sourceObject, TObject targetObject)
    {
      CheckArgumentsNotNull(sourceObject, targetObject);
      // Runs before the factory, so a rejected pair never causes settings to be created.
      CheckArgumentsNotPresent(sourceObject, targetObject);

      var mapping = new Mapping<TObject>(sourceObject, targetObject);
      var settings = m_CreateSettingsFunc.Invoke(m_DatabaseMapping, mapping);

      m_Dictionary.Add(mapping, settings);
      return settings;
    }

    public TSettings Add(TObject sourceObject)
    {
      CheckArgumentsNotNull(sourceObject);
      CheckArgumentsNotPresent(sourceObject);

      var mapping = new Mapping<TObject>(sourceObject);
      var settings = m_CreateSettingsFunc.Invoke(m_DatabaseMapping, mapping);

      m_Dictionary.Add(mapping, settings);
      return settings;
    }

    public TSettings AddTarget(TObject targetObject)
    {
      CheckArgumentsNotNull(targetObject);
      CheckArgumentsNotPresent(targetObject);

      // The source is null, so GetIndex keys this entry by its target, just as it would a full
      // pair with that target.
      var mapping = new Mapping<TObject>(default(TObject), targetObject);
      var settings = m_CreateSettingsFunc.Invoke(m_DatabaseMapping, mapping);

      m_Dictionary.Add(mapping, settings);
      return settings;
    }

    /// <summary>
    /// Only the entries are dropped; the comparer keeps the indices it assigned, so an object added
    /// again sorts into its old position.
    /// </summary>
    public void Clear()
    {
      m_Dictionary.Clear();
    }

    public bool Contains(TObject sourceObject, TObject targetObject)
    {
      CheckArgumentsNotNull(sourceObject, targetObject);

      TSettings settings;
      return TryFindPair(sourceObject, targetObject, out settings);
    }

    public int Count
    {
      get { return m_Dictionary.Count; }
    }

    public bool Remove(TObject sourceObject, TObject targetObject)
    {
      CheckArgumentsNotNull(sourceObject, targetObject);

      TSettings settings;
      // The TryFindPair guard matters because the comparer equates mappings by target alone.
      // Removing a new mapping directly could delete a pair that has the same target but a
      // different source.
      return TryFindPair(sourceObject, targetObject, out settings)
        && m_Dictionary.Remove(new Mapping<TObject>(sourceObject, targetObject));
    }

    public IEnumerator<TSettings> GetEnumerator()
    {
      return m_Dictionary.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_Dictionary.Values.GetEnumerator();
    }

    static void CheckArgumentsNotNull(TObject sourceObject, TObject targetObject)
    {
      if (sourceObject == null)
        throw new ArgumentNullException("sourceObject");
      if (targetObject == null)
        throw new ArgumentNullException("targetObject");
    }

    static void CheckArgumentsNotNull(TObject sourceObject)
    {
      if (sourceObject == null)
        throw new ArgumentNullException("sourceObject");
    }

    static void CheckArgumentNotNull(TObject obj)
    {
      if (obj == null)
        throw new ArgumentNullException("obj");
    }

    /// <summary>
    /// Each key is compared by reference on both sides, so an object already used as a source
    /// cannot be added as a target, and the reverse. The source test runs first, so when both
    /// objects are present the error names the source argument.
    /// </summary>
    void CheckArgumentsNotPresent(TObject sourceObject, TObject targetObject)
    {
      foreach (var key in m_Dictionary.Keys)
      {
        if (key.Source == sourceObject || key.Target == sourceObject)
          throw new ArgumentException("The " + m_ObjectTypeName + " specified for " + m_SourceArgumentName + " is already present in the collection.", m_SourceArgumentName);
        if (key.Source == targetObject || key.Target == targetObject)
          throw new ArgumentException("The " + m_ObjectTypeName + " specified for " + m_TargetArgumentName + " is already present in the collection.", m_TargetArgumentName);
      }
    }

    void CheckArgumentsNotPresent(TObject sourceObject)
    {
      foreach (var key in m_Dictionary.Keys)
      {
        if (key.Source == sourceObject || key.Target == sourceObject)
          throw new ArgumentException("The " + m_ObjectTypeName + " specified for " + m_SourceArgumentName + " is already present in the collection.", m_SourceArgumentName);
      }
    }

    private bool TryFindPair(TObject sourceObject, TObject targetObject, out TSettings settings)
    {
      foreach (var kvp in m_Dictionary)
      {
        if (kvp.Key.Source == sourceObject && kvp.Key.Target == targetObject)
        {
          settings = kvp.Value;
          return true;
        }
      }

      settings = default(TSettings);
      return false;
    }

    void ICollection<TSettings>.Add(TSettings item)
    {
      throw new NotSupportedException();
    }

    bool ICollection<TSettings>.Contains(TSettings item)
    {
      throw new NotSupportedException();
    }

    [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "1#")]
    [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration", MessageId = "2#")]
    void ICollection<TSettings>.CopyTo(TSettings[] array, int arrayIndex)
    {
      throw new NotSupportedException();
    }

    bool ICollection<TSettings>.IsReadOnly
    {
      get { return false; }
    }

    bool ICollection<TSettings>.Remove(TSettings item)
    {
      throw new NotSupportedException();
    }

    IEnumerator<TSettings> IEnumerable<TSettings>.GetEnumerator()
    {
      throw new NotSupportedException();
    }

    public IEnumerable<KeyValuePair<Mapping<TObject>, TSettings>> Values()
    {
      // ReadOnlyDictionary wraps the live dictionary, so callers see later changes in sorted order
      // but cannot modify entries through it.
      return new ReadOnlyDictionary<Mapping<TObject>, TSettings>(m_Dictionary);
    }

    /// <summary>
    /// Orders mappings by an integer index. Listed targets keep their list position; any other
    /// target, or a source without a target, gets the next free number when first compared.
    /// Example: targets A, B, C get 0, 1, 2. Add(S1, C) sorts at 2, Add(S2) gives S2 index 3, and
    /// Add(S3, D) with D unlisted gets 4.
    /// </summary>
    internal class MappingComparer : IComparer<Mapping<TObject>>
    {
      readonly Dictionary<TObject, int> m_TargetIndices = new Dictionary<TObject, int>();
      readonly Dictionary<TObject, int> m_SourceOnlyIndices = new Dictionary<TObject, int>();
      /// <summary>
      /// Next index to hand out. It starts at the list length and is shared by both dictionaries,
      /// so no two objects get the same index.
      /// </summary>
      int m_NextIndex;

      public MappingComparer(IEnumerable<TObject> targetObjects)
      {
        var i = 0;
        foreach (var obj in targetObjects)
        {
          // A target listed twice makes Dictionary.Add throw ArgumentException here.
          m_TargetIndices.Add(obj, i);
          i++;
        }
        m_NextIndex = i;
      }

      public int Compare(Mapping<TObject> x, Mapping<TObject> y)
      {
        int comparison;
        // A null target or one missing from the list is given a stable index after the list,
        // keyed by its source when the target is null.
        try
        {
          comparison = GetIndex(x);
          comparison = comparison.CompareTo(GetIndex(y));
        }
        catch (Exception)
        {
          // Reached only when a mapping has neither a source nor a target.
          comparison = 1;
        }
        return comparison;
      }

      private int GetIndex(Mapping<TObject> mapping)
      {
        var indices = mapping.Target != null ? m_TargetIndices : m_SourceOnlyIndices;
        var obj = mapping.Target ?? mapping.Source;
        int index;
        // Compare therefore changes state: the first comparison that meets an object fixes its
        // index for the comparer's lifetime.
        if (!indices.TryGetValue(obj, out index))
        {
          index = m_NextIndex++;
          indices.Add(obj, index);
        }
        return index;
      }
    }
  }
}
