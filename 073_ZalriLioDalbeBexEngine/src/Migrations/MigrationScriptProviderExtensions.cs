using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Migrations
{
  public static class MigrationScriptProviderExtensions
  {
    /// <summary> 
    /// Returns true if a list of MigrationScripts can be successfully retrieved between 2 versions.
    /// This method will return false if any form of exception is encountered.
    /// </summary>
    /// <param name="migrationScriptProvider">The MigrationScriptProvider on which to invoke <see cref="IMigrationScriptProvider.GetMigrationScripts"/></param>
    /// <param name="fromVersion">The current/source version.  Both <see cref="ScriptsFolderLocation.Source"/> and <see cref="ScriptsFolderLocation.Target"/> values have meaningful semantics.</param>
    /// <param name="toVersion">The destination version.  Only the <see cref="ScriptsFolderLocation.Target"/> value has meaningful semantics</param>
    /// <param name="migrationScripts">If true, the list of migration scripts.  Otherwise this list will be empty</param>
    public static bool TryGetMigrationScripts(this IMigrationScriptProvider migrationScriptProvider, VersionInfo fromVersion, VersionInfo toVersion, out List<MigrationScript> migrationScripts)
    {
      // Assigned before the try so the out parameter is an empty list, not null, whenever the
      // provider call throws.
      migrationScripts = new List<MigrationScript>();
      try
      {
        // The result is copied into a new list here, so a lazily evaluated provider result is
        // enumerated inside the try and any exception it raises becomes a false return.
        migrationScripts = new List<MigrationScript>(migrationScriptProvider.GetMigrationScripts(fromVersion, toVersion));
        return true;
      }
      catch (Exception)
      {
      }
      return false;
    }
  }

  /// <summary>
  /// Thrown when a MigrationScript encounters an unsupported version
  /// </summary>
  class UnsupportedMigrationScriptVersionException : Exception
  {
    public UnsupportedMigrationScriptVersionException(string message)
      : base(message)
    { }
  }
}
