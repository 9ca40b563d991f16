using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.Oracle.DataCompare
{
  /// <summary>
  /// A collection of comparison settings, one per source/target pair, that can also be read as a
  /// plain collection of settings.
  /// </summary>
  public interface IComparisonSettingsCollection<TObject, TSettings> : ICollection<TSettings>
    where TSettings : class
  {
    /// <summary>
    /// Gets the settings for the specified source and target object pair.
    /// </summary>
    /// <param name="sourceObject">The source object instance.</param>
    /// <param name="targetObject">The target object instance.</param>
    /// <returns>The settings for the specified source and target object pair.</returns>
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This is intentional.")]
    TSettings this[TObject sourceObject, TObject targetObject] { get; }

    /// <summary>
    /// Gets the settings for the specified source and target object pair.
    /// </summary>
    /// <param name="sourceObject">The source object instance.</param>
    /// <param name="targetObject">The target object instance.</param>
    /// <param name="settings">
    /// When the method returns this will contain the 
    /// settings for the specified source and target object pair 
    /// if they exist in the collection.
    /// </param>
    /// <returns>True if the source and target object pair 
    /// exists in the collection otherwise false.</returns>
    bool TryGetValue(TObject sourceObject, TObject targetObject, out TSettings settings);

    /// <summary>
    /// Adds settings for the specified source and target object pair to the collection.
    /// </summary>
    /// <param name="sourceObject">The source object instance.</param>
    /// <param name="targetObject">The target object instance.</param>
    /// <returns>The settings for the specified source and target object pair.</returns>
    [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "This is intentional.")]
    TSettings Add(TObject sourceObject, TObject targetObject);

    /// <summary>
    /// Determines whether the specified source and target object pair 
    /// exists in the collection.
    /// </summary>
    /// <param name="sourceObject">The source object instance.</param>
    /// <param name="targetObject">The target object instance.</param>
    /// <returns>true if the source and target object pair exists in the collection;
    /// otherwise, false.</returns>
    bool Contains(TObject sourceObject, TObject targetObject);

    /// <summary>
    /// Removes the specified source and target object pair from the collection.
    /// </summary>
    /// <param name="sourceObject">The source object instance.</param>
    /// <param name="targetObject">The target object instance.</param>
    /// <returns>true if the source and target object pair is found and removed from the collection;
    /// otherwise, false.</returns>
    bool Remove(TObject sourceObject, TObject targetObject);
  }
}
