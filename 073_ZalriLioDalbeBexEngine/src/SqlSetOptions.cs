using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The SET options a script runs under: each option is ON, OFF or not known yet (absent).
    /// Writers use it to leave out a SET statement that would not change anything.
    /// </summary>
    public class SqlSetOptions : IEnumerable<KeyValuePair<SqlSetOption, bool>>
    {
        private readonly Dictionary<SqlSetOption, bool> m_Values = new Dictionary<SqlSetOption, bool>();

        public SqlSetOptions(bool addIfExistsStatement = false)
        {
            AddIfExistsStatement = addIfExistsStatement;
        }

        /// <summary>
        /// Whether scripts written under these options guard their statements with an existence check.
        /// </summary>
        public bool AddIfExistsStatement { get; private set; }

        /// <summary>
        /// The settings a deployment script starts with: every ANSI setting ON and
        /// NUMERIC_ROUNDABORT OFF.
        /// </summary>
        public static SqlSetOptions CreateDefault()
        {
            var options = new SqlSetOptions();
            options[SqlSetOption.NUMERIC_ROUNDABORT] = false;
            options[SqlSetOption.ANSI_PADDING] = true;
            options[SqlSetOption.ANSI_WARNINGS] = true;
            options[SqlSetOption.CONCAT_NULL_YIELDS_NULL] = true;
            options[SqlSetOption.ARITHABORT] = true;
            options[SqlSetOption.QUOTED_IDENTIFIER] = true;
            options[SqlSetOption.ANSI_NULLS] = true;
            return options;
        }

        public bool this[SqlSetOption option]
        {
            get { return m_Values[option]; }
            set { m_Values[option] = value; }
        }

        public IEnumerable<SqlSetOption> GetOptionsSetTo(bool value)
        {
            return m_Values.Where(pair => pair.Value == value).Select(pair => pair.Key);
        }

        /// <summary>
        /// True when a SET of the option to the value is needed: its state is not known or differs.
        /// </summary>
        public bool MustSet(SqlSetOption option, bool value)
        {
            bool current;
            return !m_Values.TryGetValue(option, out current) || current != value;
        }

        public IEnumerator<KeyValuePair<SqlSetOption, bool>> GetEnumerator()
        {
            return m_Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
