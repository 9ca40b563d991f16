/*
 * Holds the blacklisted database names of one server, plus a flag for blacklisting the server as a
 * whole, and round-trips both through XML. Each name is kept twice: a dictionary keyed by name
 * answers membership under the chosen case rule, and a list, re-sorted after every add, backs
 * Count, the indexer and enumeration. DoAdd and DoRemove are the only writers, and each changes
 * both structures together, so the two hold the same names. ToXml writes the elements in the same
 * order the XmlReader constructor reads them back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine.Cache
{
    /// <summary>
    /// A set of blacklisted database names for a <see cref="Server"/>.
    /// </summary>
    public class BlacklistedDatabaseSet : IEnumerable<string>, IXmlSpitter
    {
        /// <summary>
        /// Never null or empty when set by the first two constructors, which reject both.
        /// </summary>
        private string m_Server;

        /// <summary>
        /// Read by SetupDataStructures to choose the dictionary comparer, and by DoRemove to choose
        /// how the list is searched.
        /// </summary>
        private bool m_CaseSensitive;
        private bool m_IsWholeServerBlacklisted;

        /// <summary>
        /// Maps each name to itself; only the keys matter, giving fast lookup under the case rule.
        /// </summary>
        private IDictionary<string, string> m_DatabaseSet;
        /// <summary>
        /// Holds the same names as the dictionary, with the casing of the first add, sorted by the
        /// default string ordering.
        /// </summary>
        private List<string> m_List;

        internal BlacklistedDatabaseSet( string server, bool isWholeServerblacklisted )
            : this( server, isWholeServerblacklisted, false )
        {
        }

        /// <summary>
        /// Rejects a null or empty server name; a whitespace-only name passes.
        /// </summary>
        internal BlacklistedDatabaseSet( string server, bool isWholeServerBlacklisted, bool isCaseSensitive )
        {
            if( null == server )
            {
                throw new ArgumentNullException( "server" );
            }

            if( 0 == server.Length )
            {
                throw new ArgumentException( "Cannot use an empty string as a server name.", "server" );
            }

            m_Server = server;
            m_CaseSensitive = isCaseSensitive;
            m_IsWholeServerBlacklisted = isWholeServerBlacklisted;

            SetupDataStructures();
        }

        internal BlacklistedDatabaseSet( XmlReader reader )
        {
            if( null == reader )
            {
                throw new ArgumentNullException( "reader" );
            }

            SetupDataStructures();

            // Each ReadStartElement or ReadElementString call consumes one element, so these reads
            // must follow the order ToXml writes.
            reader.ReadStartElement( "BlacklistedDatabaseSet" );
            m_Server = reader.ReadElementString( "Server" );

            try
            {
                // When the text is not a valid boolean, the catch leaves the field at its default
                // of false and reading continues.
                m_CaseSensitive = bool.Parse( reader.ReadElementString( "IsCaseSensitive" ) );
            }
            catch( ArgumentNullException )
            {
                // whatever we do, we can't recover here :(
            }
            catch( FormatException )
            {
                // whatever we do, we can't recover here :(
            }

            try
            {
                m_IsWholeServerBlacklisted = bool.Parse( reader.ReadElementString( "IsWholeServerBlacklisted" ) );
            }
            catch( ArgumentNullException )
            {
                // whatever we do, we can't recover here :(
            }
            catch( FormatException )
            {
                // whatever we do, we can't recover here :(
            }

            // Unlike the two flags, a missing or non-numeric Count is not caught, so the exception
            // escapes the constructor.
            int count = int.Parse( reader.ReadElementString( "Count" ), CultureInfo.InvariantCulture );

            for( int i = 0; i < count; ++i )
            {
                // DoAdd validates each name, so an empty Database element throws. Names that are
                // duplicates under the case rule are dropped, which can leave Count below the
                // stored count.
                DoAdd( reader.ReadElementString( "Database" ) );
            }

            reader.ReadEndElement();
        }

        private void SetupDataStructures()
        {
            // When isCaseSensitive is false, the comparer ignores case using the current UI
            // culture, so "Sales" and "SALES" are one key.
            m_DatabaseSet = new Dictionary<string, string>( StringComparer.Create( CultureInfo.CurrentUICulture, !m_CaseSensitive ) );
            m_List = new List<string>();
        }

        public string Server
        {
            get
            {
                return m_Server;
            }
        }

        public bool IsCaseSensitive
        {
            get
            {
                return m_CaseSensitive;
            }
        }

        public bool IsWholeServerBlacklisted
        {
            get
            {
                return m_IsWholeServerBlacklisted;
            }
            internal set
            {
                m_IsWholeServerBlacklisted = value;
            }
        }

        public int Count
        {
            get
            {
                return m_List.Count;
            }
        }

        /// <summary>
        /// Indexes the sorted list, so index 0 is the first name in sort order, not the first name
        /// added. An index out of range throws ArgumentOutOfRangeException.
        /// </summary>
        public string this[int index]
        {
            get
            {
                return m_List[index];
            }
        }

        /// <summary>
        /// A null name makes the dictionary throw ArgumentNullException; no empty-name check is
        /// made here.
        /// </summary>
        public bool ContainsDatabase( string databaseName )
        {
            return m_DatabaseSet.ContainsKey( databaseName );
        }

        private static void ValidateDatabaseName( string databaseName )
        {
            if( null == databaseName )
            {
                throw new ArgumentNullException( "databaseName" );
            }

            if( 0 == databaseName.Length )
            {
                throw new ArgumentException( "Cannot specify an empty string as a database name.", "databaseName" );
            }
        }

        internal void DoAdd( string databaseName )
        {
            ValidateDatabaseName( databaseName );

            // A name already present under the comparer is ignored, so the casing of the first add
            // is kept.
            if( !m_DatabaseSet.ContainsKey( databaseName ) )
            {
                m_DatabaseSet.Add( databaseName, databaseName );

                m_List.Add( databaseName );
                // Sorting after every add keeps the list in order, at the cost of a full sort per
                // insert.
                m_List.Sort();
            }
        }

        internal void DoRemove( string databaseName )
        {
            ValidateDatabaseName( databaseName );

            // After validation, removing an absent name does nothing.
            if( m_DatabaseSet.ContainsKey( databaseName ) )
            {
                m_DatabaseSet.Remove( databaseName );

                // if comparison is case sensitive, we can just strip from the list
                if( m_CaseSensitive )
                {
                    m_List.Remove( databaseName );
                }
                else
                {
                    // The list is not keyed by the comparer, so it is searched by lowering both
                    // sides in the same culture. Example: the list holds "Sales" and "SALES" is
                    // removed. The dictionary drops the key, then "sales" equals "Sales" lowered,
                    // so that list entry is removed.
                    string lowername = databaseName.ToLower( CultureInfo.CurrentUICulture );

                    // this isn't as efficient but is an uncommon situation
                    for( int i = 0, count = m_List.Count; i < count; ++i )
                    {
                        // cheat here, since we know that databaseName is in the list somewhere
                        if( lowername == m_List[ i ].ToLower( CultureInfo.CurrentUICulture ) )
                        {
                            // Stops at the first match, because the dictionary allows only one
                            // such name.
                            m_List.RemoveAt( i );
                            break;
                        }
                    }
                }
            }
        }

        #region IEnumerable<string> Members

        /// <summary>
        /// Hands out the list's own enumerator, so adding or removing a name during a foreach makes
        /// the next MoveNext throw InvalidOperationException.
        /// </summary>
        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return m_List.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return ( ( IEnumerable<string> )this ).GetEnumerator();
        }

        #endregion

        public void ToXml( XmlWriter writer )
        {
            writer.WriteStartElement( "BlacklistedDatabaseSet" );
            writer.WriteElementString( "Server", m_Server );
            writer.WriteElementString( "IsCaseSensitive", m_CaseSensitive.ToString( CultureInfo.InvariantCulture ) );
            writer.WriteElementString( "IsWholeServerBlacklisted", m_IsWholeServerBlacklisted.ToString( CultureInfo.InvariantCulture ) );
            // Count is written ahead of the Database elements because the reader uses it as its
            // loop bound.
            writer.WriteElementString( "Count", m_List.Count.ToString( CultureInfo.InvariantCulture ) );

            foreach( string database in m_List )
            {
                writer.WriteElementString( "Database", database );
            }

            writer.WriteEndElement();
        }

        public string ToXml()
        {
            // Delegates to XmlSpitterHelper, passing this set as the IXmlSpitter.
            return XmlSpitterHelper.ToXml( this );
        }
    }
}
