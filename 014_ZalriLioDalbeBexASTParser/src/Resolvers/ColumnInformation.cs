using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
    /// <summary>
    /// Provides column information to the SQL query parser, allowing it to determine whether a column is nullable
    /// </summary>
    public sealed class ColumnInformation
    {
        /// <summary>
        /// Nullability is tracked separately from its value, so false never gets mistaken for "not
        /// supplied".
        /// </summary>
        private bool m_NullableSupplied;
        private bool m_IsNullable;
        private ColumnFillInformationEvent m_Fill;
        /// <summary>
        /// Construct a new ColumnInformation object
        /// </summary>
        /// <param name="name">The name of the column being referenced</param>
        public ColumnInformation(string name)
        {
            Name = name;
        }
        /// <summary>
        /// The name of the column this object refers to
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// True if the column is nullable
        /// </summary>
        /// <exception cref="ColumnInformationNotAvailableException">Nobody has filled in this information</exception>
        public bool Nullable
        {
            get
            {
                // Fill is tried once here, then the flag is checked again because a handler is
                // expected to set Nullable.
                if (!m_NullableSupplied)
                {
                    OnFill();
                    if (!m_NullableSupplied)
                    {
                        // Throwing, rather than returning a default, keeps an unknown nullability
                        // from being read as "not nullable".
                        throw new ColumnInformationNotAvailableException($"Nullability has not been specified for the column {Syntax.Name.QuoteIdentifier(Name)}");
                    }
                }
                return m_IsNullable;
            }
            set
            {
                m_NullableSupplied = true;
                m_IsNullable = value;
            }
        }

        /// <summary>
        /// The handler list is detached before it runs, so each subscriber fires at most once and a
        /// handler that reads Nullable again cannot recurse. A later read with no handlers left
        /// throws.
        /// </summary>
        private void OnFill()
        {
            //Snapshot the event
            var snapshot = m_Fill;
            //Clear first in case we screw something up!
            m_Fill = null;
            // The list is taken from a local copy, so handlers added during invocation are kept
            // for the next request instead of running now.
            snapshot?.Invoke(this, new ColumnFillInformationEventArgs(this));
        }

        /// <summary>Raised when the column information is requested but has not been supplied</summary>
        public event ColumnFillInformationEvent Fill
        {
            add => m_Fill += value;
            remove => m_Fill -= value;
        }
    }
}
