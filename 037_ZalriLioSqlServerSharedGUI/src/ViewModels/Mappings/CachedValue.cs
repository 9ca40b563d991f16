/*
 * Keeps the last non-null value given; a null or missing argument returns the stored value
 * unchanged.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Mappings
{
    public class CachedValue<T>
        where T : class
    {
        private T m_Cached;

        public T GetOrUpdate(T input = null)
        {
            m_Cached = input ?? m_Cached;
            return m_Cached;
        }
    }
}
