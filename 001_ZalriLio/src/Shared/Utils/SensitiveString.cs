using System.Globalization;
using System.Linq;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// A message whose format text is safe to report but whose arguments may hold user data
    /// (object names, values): SafeString shows the format with each argument replaced by a
    /// placeholder, ToString the whole message.
    /// </summary>
    public sealed class SensitiveString
    {
        private readonly string m_Format;
        private readonly object[] m_Args;

        private SensitiveString(string format, object[] args)
        {
            m_Format = format ?? string.Empty;
            m_Args = args ?? new object[0];
        }

        /// <summary>A message whose arguments are known not to be safe to report.</summary>
        public static SensitiveString KnownUnsafe(string format, params object[] args)
        {
            return new SensitiveString(format, args);
        }

        public string SafeString
        {
            get
            {
                var placeholders = m_Args.Select((_, i) => (object)("{" + i + "}")).ToArray();
                return m_Args.Length == 0 ? m_Format : string.Format(CultureInfo.InvariantCulture, m_Format, placeholders);
            }
        }

        public override string ToString()
        {
            return m_Args.Length == 0 ? m_Format : string.Format(CultureInfo.InvariantCulture, m_Format, m_Args);
        }
    }
}
