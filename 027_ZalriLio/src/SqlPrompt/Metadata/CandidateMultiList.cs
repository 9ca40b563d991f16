/*
 * Stores candidates in one collection per SqlPromptObjectType, chosen from each candidate's own
 * ObjectType. Add creates the per-type CandList on first use. The type-scoped Filter and GetObject
 * look only in that type's collection, while GetObject by name alone scans every collection.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Metadata
{
  public class CandidateMultiList<T> : ICandidateMultiType<T>, ICandidateCollection where T : class, ICandidate
  {
    public void Add<W>(string key, W value) where W : class, ICandidate
    {
      // The value is cast with as, so a W that is not also a T arrives at the typed Add as null.
      Add(key, value as T);
    }

    public IEnumerable<W> Filter<W>(string prefix, SqlPromptObjectType type) where W : class, ICandidate
    {
      return Filter<W>(prefix, type, false);
    }
    
    public IEnumerable<W> Filter<W>(string prefix, SqlPromptObjectType type, bool caseSensitive) where W : class, ICandidate
    {
      ICandidateCollection list;
      if (objects.TryGetValue(type, out list))
      {
        return list.Filter<W>(prefix, type, caseSensitive);
      }
      // An unknown type yields the shared empty list instead of null, so callers can enumerate the
      // result directly.
      return CandList<W>.Empty;
    }

    public IEnumerable<T> Filter(string prefix, SqlPromptObjectType type)
    {
      return Filter<T>(prefix, type);
    }
    
    public IEnumerable<T> Filter(string prefix, SqlPromptObjectType type, bool caseSensitive)
    {
      return Filter<T>(prefix, type, caseSensitive);
    }
    
    public void Add(string key, T value)
    {
      ICandidateCollection list;
      // The key is passed through unchanged; the bucket is chosen by value.ObjectType, not by the
      // key.
      if (!objects.TryGetValue(value.ObjectType, out list))
      {
        list = new CandList<T>();
        objects.Add(value.ObjectType, list);
      }

      list.Add(key, value);
    }

    public T GetObject(string name, SqlPromptObjectType type)
    {
      ICandidateCollection list;
      return objects.TryGetValue(type, out list) ? list.Find<T>(name) : default(T);
    }

    public T GetObject(string name)
    {
      // Returns the first match found. Dictionary enumeration order is not defined, so when a name
      // exists under several types, which match comes back is not fixed.
      foreach (var pair in objects.Values)
      {
        var item = pair.Find<T>(name);

        if (item != null) return item;
      }

      return default(T);
    }

    public ICandidateCollection<T> this[SqlPromptObjectType type]
    {
      get
      {
        return null;
      }
    }

    private IDictionary<SqlPromptObjectType, ICandidateCollection> objects = new Dictionary<SqlPromptObjectType, ICandidateCollection>();
  }
}
