/*
 * Full-text change tracking modes, implicitly Off 0, Manual 1, Auto 2.
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
  internal enum FullTextChangeTracking
  {
    Off,
    Manual,
    Auto,
  }
}
