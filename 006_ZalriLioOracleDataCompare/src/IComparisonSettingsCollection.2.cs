/*
 * A collection of settings that can be looked up by a source and target object pair or by
 * position, with Values giving each settings object beside its pair as a Mapping<TObject>.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.DataCompare
{
  public interface IComparisonSettingsCollection<TObject, TSettings> : ICollection<TSettings>
  {
    TSettings this[TObject sourceObject, TObject targetObject] { get; }
    TSettings this[int index] { get; }
    bool TryGetValue(TObject sourceObject, TObject targetObject, out TSettings settings);
    TSettings Add(TObject sourceObject, TObject targetObject);
    bool Contains(TObject sourceObject, TObject targetObject);
    bool Remove(TObject sourceObject, TObject targetObject);
    IEnumerable<KeyValuePair<Mapping<TObject>, TSettings>> Values();
  }
}
