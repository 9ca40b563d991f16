/*
 * Holds the settings a language writer reads: a visibility object, an optional fallback
 * configuration, and a table of string overrides that the indexer reads and writes.
 */
using System;
using System.Collections;
using Reflector.CodeModel;

namespace Reflector.Application
{
  internal class LanguageWriterConfiguration :
    ILanguageWriterConfiguration,
    ILanguageWriterDelegateConfiguration
  {
    public IVisibilityConfiguration Visibility
    {
      get { return visibility; }
      set { visibility = value; }
    }

    public IConfiguration Configuration
    {
      get { return configuration; }
      set { configuration = value; }
    }

    /// <summary>
    /// A lookup checks the local table first, then Configuration, then returns an empty string. A
    /// value set here therefore shadows the same key in Configuration, and setting a value never
    /// writes through to Configuration.
    /// </summary>
    public string this[string name]
    {
      get
      {
        if (table.Contains(name))
          return (string)table[name];
        else
          if (configuration != null && configuration.HasProperty(name))
          return configuration.GetProperty(name);
        else
          return string.Empty;
      }
      set
      {
        table[name] = value;
      }
    }

    public ILanguageWriterDelegate WriterDelegate
    {
      get
      {
        return null;
      }
    }

    IVisibilityConfiguration visibility;
    IConfiguration configuration;
    IDictionary table = new Hashtable();
  }
}
