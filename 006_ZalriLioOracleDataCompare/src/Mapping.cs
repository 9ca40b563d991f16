/*
 * Immutable source and target pair. The one-argument constructor leaves Target at default, which
 * is null for reference types and marks a source-only mapping.
 */
namespace ZalriLio.Oracle.DataCompare
{
  public struct Mapping<T>
  {
    readonly T m_Source;
    readonly T m_Target;

    public Mapping(T source, T target)
    {
      m_Source = source;
      m_Target = target;
    }

    public Mapping(T source)
    {
      m_Source = source;
      m_Target = default(T);
    }

    public T Source
    {
      get { return m_Source; }
    }

    public T Target
    {
      get { return m_Target; }
    }
  }
}
