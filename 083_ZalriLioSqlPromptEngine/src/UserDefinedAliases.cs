using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Xml;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// A class that encapsulates user defined aliases.
    /// </summary>
    public class UserDefinedAliases : IXmlSpitter, Metadata.Utils.IXmlSpitter, IUserDefinedAliases, Metadata.Options.IUserDefinedAliases
    {
        private IDictionary<string, string> aliasDictionary;

        internal UserDefinedAliases()
        {
            aliasDictionary = new Dictionary<string, string>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDefinedAliases"/> class.
        /// </summary>
        /// <param name="reader">An XML reader which contains the user defined aliases data.</param>
        public UserDefinedAliases(XmlReader reader) : this()
        {
            // Expects Count before the entries; exactly Count UserDefinedAlias elements are read,
            // so a wrong Count misreads the rest of the XML.
            reader.ReadStartElement("UserDefinedAliases");
            string objectName, alias;
            var count = Int32.Parse(reader.ReadElementString("Count"), CultureInfo.InvariantCulture);
            for (var i = 0; i < count; i++)
            {
                reader.ReadStartElement("UserDefinedAlias");
                objectName = reader.ReadElementString("ObjectName");
                alias = reader.ReadElementString("Alias");
                // A repeated object name keeps the first alias; later duplicates are skipped
                // instead of throwing as AddAlias would.
                if (objectName != null && !aliasDictionary.ContainsKey(objectName))
                {
                    aliasDictionary.Add(objectName, alias);
                }
                reader.ReadEndElement();
            }
            reader.ReadEndElement();
        }


        internal UserDefinedAliases(UserDefinedAliases source)
            : this()
        {
            // Copies through AddAlias, so the copy gets its own dictionary and later changes to
            // the source do not affect it.
            foreach (var objectName in source.ObjectNames)
            {
                AddAlias(objectName, source[objectName]);
            }
        }

        /// <summary>
        /// The number of user defined aliases.
        /// </summary>
        public int Count
        {
            get { return aliasDictionary.Count; }
        }

        private void CheckObjectName(string objectName)
        {
            if (objectName == null)
                throw new ArgumentNullException("objectName");
        }

        /// <summary>
        /// Adds a user defined alias.
        /// </summary>
        /// <param name="objectName">The name of the object the user defined alias refers to.</param>
        /// <param name="alias">The user defined alias.</param>
        public void AddAlias(string objectName, string alias)
        {
            CheckObjectName(objectName);
            if (alias == null)
                throw new ArgumentNullException("alias");

            // Dictionary.Add throws for an object name that already has an alias; use the indexer
            // to replace one.
            aliasDictionary.Add(objectName, alias);
        }

        /// <summary>
        /// Removes a user defined alias.
        /// </summary>
        /// <param name="objectName">The name of the object the user defined alias refers to.</param>
        public void RemoveAlias(string objectName)
        {
            CheckObjectName(objectName);

            // Removing a name with no alias does nothing.
            aliasDictionary.Remove(objectName);
        }

        /// <summary>
        /// Determines whether there is an user defined alias for the specified object.
        /// </summary>
        /// <param name="objectName">The name of the object to search for.</param>
        /// <returns>A <see cref="bool"/>. True if an alias exists; otherwise false.</returns>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification = "This accesses dictionary content and is therefore better written as a method")]
        public bool HasAliasFor(string objectName)
        {
            CheckObjectName(objectName);

            return aliasDictionary.ContainsKey(objectName);
        }

        /// <summary>
        /// Gets or sets a user defined alias.
        /// </summary>
        /// <param name="objectName">The name of the object to get or set a user defined alias for.</param>
        /// <value>
        ///	A user defined alias for objectName.
        /// </value>
        /// <exception cref="ArgumentNullException"><para><paramref name="objectName"/> is <see langword="null"/>. </para></exception>
        public string this[string objectName]
        {
            get
            {
                string alias;
                // A missing name yields null rather than throwing; a null objectName is passed to
                // the dictionary unchecked.
                aliasDictionary.TryGetValue(objectName, out alias);
                return alias;
            }
            set
            {
                CheckObjectName(objectName);
                if (null == value)
                    throw new ArgumentNullException("value");

                // The setter adds or overwrites, unlike AddAlias.
                aliasDictionary[objectName] = value;
            }
        }

        /// <summary>
        /// ObjectNames.
        /// </summary>
        /// <value>
        ///	A collection of all ObjectNames.
        /// </value>
        public ICollection<string> ObjectNames
        {
            get { return aliasDictionary.Keys; }
        }
        IEnumerable<string> Metadata.Options.IUserDefinedAliases.ObjectNames { get { return ObjectNames; } }

        /// <summary>
        /// Clears all the contents of the user defined aliases.
        /// </summary>
        public void Clear()
        {
            aliasDictionary.Clear();
        }

        #region Save settings

        #region IXmlSpitterHelper

        public void ToXml(XmlWriter writer)
        {
            writer.WriteStartElement("UserDefinedAliases");
            // Count is written first because the XML constructor reads it to know how many entries
            // follow.
            writer.WriteElementString("Count", Count.ToString(CultureInfo.InvariantCulture));
            foreach (var objectName in ObjectNames)
            {
                writer.WriteStartElement("UserDefinedAlias");
                writer.WriteElementString("ObjectName", objectName);
                writer.WriteElementString("Alias", this[objectName]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Converts the user defined aliases to XML.
        /// </summary>
        /// <returns>The xml result representing the user defined aliases.</returns>
        public string ToXml()
        {
            return XmlSpitterHelper.ToXml(this);
        }
        #endregion
        #endregion
    }
}
