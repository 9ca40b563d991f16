/*
 * Holds a database object's name as up to four parts (server, database, owner, name), built from
 * explicit parts, by parsing a dotted and optionally bracketed string, or from XML. NumberOfParts
 * comes from the most qualified part present, and the parser keeps dots inside brackets together.
 * ToString renders every part bracketed and dotted, and Equals, GetHashCode and CompareTo all work
 * on that rendered string. QualifyWith fills a name's missing leading parts from another name, and
 * RefersTo matches two names while treating a part missing on either side as matching anything.
 * WriteXml and the XmlReader constructor write and read the same element sequence.
 */
using System;
using System.Resources;
using System.Text;
using System.Xml;
using Compression;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.Util;

namespace Dependencies
{
    /// <summary>
    /// Represents the name of an object in a database.
    /// </summary>
    public class ObjectName : IComparable, IXmlExportable
    {
        /// <summary>
        /// Resource format used when a parsed name has more than four parts, or when
        /// QualifyWithCaseSensitivity meets a part count outside 1 to 4.
        /// </summary>
        private const string InvalidNameResource = "ERR_INVALIDNAME";

        /// <summary>
        /// Resource name for 'Name not specified'.
        /// </summary>
        private const string EmptyNameResource = "ERR_EMPTYNAME";

        /// <summary>
        /// The element names below are written by WriteXml and read back by the XmlReader
        /// constructor in this same order; each optional part follows a Has flag, so null parts
        /// survive the round trip.
        /// </summary>
        private const string RootElement = "DatabaseObjectName";

        private const string NumberOfPartsElement = "NumberOfParts";

        private const string HasServerElement = "HasServer";

        private const string ServerElement = "Server";

        private const string HasDatabaseElement = "HasDatabase";

        private const string DatabaseElement = "Database";

        private const string HasOwnerElement = "HasOwner";

        private const string OwnerElement = "Owner";

        private const string HasNameElement = "HasName";

        private const string NameElement = "Name";

        private const string IsCaseSensitiveReferenceElement = "IsCaseSensitiveReference";

        private static readonly ResourceManager resourceManager;

        /// <summary>
        /// When false, Equals and RefersTo ignore case for the name, owner and database parts;
        /// RefersTo ignores case for the server either way.
        /// </summary>
        private readonly bool isCaseSensitiveReference;

        /// <summary>
        /// 1 to 4 from the constructors that take parts or parse a string; the XML constructor
        /// takes the stored count as written.
        /// </summary>
        private readonly int numberOfParts;

        private readonly string serverPart;

        private readonly string databasePart;

        private readonly string ownerPart;

        private readonly string namePart;

        /// <summary>
        /// Create an instance of this class that describes an object on the specified server, in the specified
        /// database, with the specified owner and with the specified name. 
        /// Leave 'owner' null to specify it does not exist.
        /// </summary>
        internal ObjectName(string server, string database, string owner, string name) : this(server, database, owner, name, false)
        {
        }

        /// <summary>
        /// Create an instance of this class that describes an object on the specified server, in the specified
        /// database, with the specified owner and with the specified name. 
        /// Leave 'owner' null to specify it does not exist.
        /// </summary>
        internal ObjectName(string server, string database, string owner, string name, bool caseSensitiveReference)
        {
            // Only name is required; a null server, database or owner means that part is absent.
            // An empty name is accepted here, unlike in the parsing constructor.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            serverPart = server;
            databasePart = database;
            ownerPart = owner;
            namePart = name;

            // The count follows the most qualified part present, not how many parts are non-null:
            // server "s" with database and owner null gives 4, and ToString then renders
            // [s]...[n].
            if (Server != null)
            {
                numberOfParts = 4;
            }
            else if (Database != null)
            {
                numberOfParts = 3;
            }
            else if (Owner != null)
            {
                numberOfParts = 2;
            }
            else
            {
                numberOfParts = 1;
            }

            isCaseSensitiveReference = caseSensitiveReference;
        }

        /// <summary>
        /// Constructs a <see cref="ObjectName"/> by parsing the 'name' string.
        /// </summary>
        /// <param name="name">must be non-null. May be empty, in which case the instance created will be a legal representation of an empty reference</param>
        internal ObjectName(string name, bool caseSensitiveReference)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            isCaseSensitiveReference = caseSensitiveReference;

            // Dots inside brackets do not split a part: "[my.db]..t" yields "[my.db]", "" and "t",
            // so three parts.
            string[] parts = SplitParts(name);
            numberOfParts = parts.Length;

            switch (NumberOfParts)
            {
                // A blank part (such as the owner in "db..t") is stored as null, so blank and
                // missing look alike. Only the final name part must be non-blank after trimming
                // and bracket removal; otherwise ArgumentOutOfRangeException is thrown, and that
                // includes an empty input string.
                case 1:
                    namePart = StripBrackets(parts[0]);

                    if (namePart.Length <= 0)
                    {
                        throw (new ArgumentOutOfRangeException("name", String.Format(resourceManager.GetString(EmptyNameResource), name)));
                    }

                    break;
                case 2:
                    string owner = StripBrackets(parts[0]);

                    if (owner.Length > 0)
                    {
                        ownerPart = owner;
                    }

                    namePart = StripBrackets(parts[1]);

                    if (namePart.Length <= 0)
                    {
                        throw (new ArgumentOutOfRangeException("name", String.Format(resourceManager.GetString(EmptyNameResource), name)));
                    }
                    break;
                // Example "d..t": database d, owner blank and so null, name t; NumberOfParts stays
                // 3 even though Owner is null.
                case 3:
                    string database = StripBrackets(parts[0]);

                    if (database.Length > 0)
                    {
                        databasePart = database;
                    }

                    owner = StripBrackets(parts[1]);

                    if (owner.Length > 0)
                    {
                        ownerPart = owner;
                    }

                    namePart = StripBrackets(parts[2]);

                    if (namePart.Length <= 0)
                    {
                        throw (new ArgumentOutOfRangeException("name", String.Format(resourceManager.GetString(EmptyNameResource), name)));
                    }

                    break;
                case 4:
                    string server = StripBrackets(parts[0]);

                    if (server.Length > 0)
                    {
                        serverPart = server;
                    }

                    database = StripBrackets(parts[1]);

                    if (database.Length > 0)
                    {
                        databasePart = database;
                    }

                    owner = StripBrackets(parts[2]);

                    if (owner.Length > 0)
                    {
                        ownerPart = owner;
                    }

                    namePart = StripBrackets(parts[3]);

                    if (namePart.Length <= 0)
                    {
                        throw (new ArgumentOutOfRangeException("name", String.Format(resourceManager.GetString(EmptyNameResource), name)));
                    }

                    break;
                // Five or more parts, such as "a.b.c.d.e", are rejected.
                default:
                    throw (new ArgumentOutOfRangeException("name", name, String.Format(resourceManager.GetString(InvalidNameResource), name)));
            }

        }

        /// <summary>
        /// The reader must be positioned on the DatabaseObjectName start element, and elements are
        /// consumed in exactly the order WriteXml writes them. Values are taken as stored, without
        /// the parsing constructor's checks.
        /// </summary>
        internal ObjectName(XmlReader reader)
        {
            reader.ReadStartElement(RootElement);
            numberOfParts = Int32.Parse(reader.ReadElementString(NumberOfPartsElement));

            if (Boolean.Parse(reader.ReadElementString(HasServerElement)))
            { 
                serverPart = reader.ReadElementString(ServerElement);
            }

            if (Boolean.Parse(reader.ReadElementString(HasDatabaseElement)))
            {
                databasePart = reader.ReadElementString(DatabaseElement);
            }

            if (Boolean.Parse(reader.ReadElementString(HasOwnerElement)))
            {
                ownerPart = reader.ReadElementString(OwnerElement);
            }

            if (Boolean.Parse(reader.ReadElementString(HasNameElement)))
            {
                namePart = reader.ReadElementString(NameElement);
            }

            isCaseSensitiveReference = Boolean.Parse(reader.ReadElementString(IsCaseSensitiveReferenceElement));
            reader.ReadEndElement();
        }

        /// <summary>
        /// Gets a boolean indicating whether this reference is case sensitive.
        /// </summary>
        public bool IsCaseSensitiveReference
        {
            get
            {
                return isCaseSensitiveReference;
            }
        }

        public int NumberOfParts
        {
            get
            {
                return numberOfParts;
            }
        }

        /// <summary>
        /// Returns a bool indicating whether the reference can be resolved against the local sql server
        /// without using the server component
        /// </summary>
        public bool IsDefinitelyLocalToSourceDatabase
        {
            get
            {
                // Counts parts rather than testing for null: "..t" parses to three parts with
                // database and owner null, and is not reported as local.
                return NumberOfParts <= 2;
            }
        }

        public string Server
        {
            get
            {
                return serverPart;
            }
        }

        public string Database
        {
            get
            {
                return databasePart;
            }
        }

        public string Owner
        {
            get
            {
                return ownerPart;
            }
        }

        public string Name
        {
            get
            {
                return namePart;
            }
        }

        public int CompareTo(object o)
        {
            // Orders by the bracketed ToString form.
            return ToString().CompareTo((o as ObjectName).ToString());
        }

        void IXmlExportable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(RootElement);
            writer.WriteElementString(NumberOfPartsElement, NumberOfParts.ToString());
            // Each Has flag is written whether or not the part exists, so the reader always finds
            // it before the optional element.
            writer.WriteElementString(HasServerElement, (Server != null).ToString());
            if (Server != null)
            {
                writer.WriteElementString(ServerElement, Server);
            }
            writer.WriteElementString(HasDatabaseElement, (Database != null).ToString());
            if (Database != null)
            {
                writer.WriteElementString(DatabaseElement, Database);
            }
            writer.WriteElementString(HasOwnerElement, (Owner != null).ToString());
            if (Owner != null)
            {
                writer.WriteElementString(OwnerElement, Owner);
            }
            writer.WriteElementString(HasNameElement, (Name != null).ToString());
            if (Name != null)
            {
                writer.WriteElementString(NameElement, Name);
            }
            writer.WriteElementString(IsCaseSensitiveReferenceElement, IsCaseSensitiveReference.ToString());
            writer.WriteEndElement();
        }

        string IXmlExportable.ToText()
        {
            return KeyFormatter.SerializeToString(this);
        }

        /// <summary>
        /// Returns a new <see cref="ObjectName"/> that applies the additional qualifications specified by 
        /// <paramref name="leastQualified"/> to the database context given by <paramref name="mostQualified"/>.
        /// </summary>
        public static ObjectName QualifyWith(ObjectName mostQualified, ObjectName leastQualified)
        {
            // The result is case-sensitive only when both inputs are.
            return QualifyWithCaseSensitivity(mostQualified, leastQualified, mostQualified.IsCaseSensitiveReference && leastQualified.IsCaseSensitiveReference);
        }

        /// <summary>
        /// Returns a new <see cref="ObjectName"/> that applies the additional qualifications specified by 
        /// <paramref name="leastQualified"/> to the database context given by <paramref name="mostQualified"/>.
        /// </summary>
        public static ObjectName QualifyWithCaseSensitivity(ObjectName mostQualified, ObjectName leastQualified, bool caseSensitiveReference)
        {
            if (mostQualified == null)
            {
                throw new ArgumentNullException("mostQualified");
            }
            else if (leastQualified == null)
            {
                throw new ArgumentNullException("leastQualified");
            }

            // Parts that leastQualified has take precedence, and the rest come from mostQualified.
            // Example: with mostQualified [s].[d].[o].[x], leastQualified "dbo.y" gives
            // [s].[d].[dbo].[y], while plain "y" does not inherit the owner and renders as
            // [s].[d]..[y].
            switch (leastQualified.NumberOfParts)
            {
                case 1:
                    return new ObjectName(mostQualified.Server, mostQualified.Database, null, leastQualified.Name, caseSensitiveReference);
                case 2:
                    return new ObjectName(mostQualified.Server, mostQualified.Database, leastQualified.Owner, leastQualified.Name, caseSensitiveReference);
                case 3:
                    return new ObjectName(mostQualified.Server, leastQualified.Database, leastQualified.Owner, leastQualified.Name, caseSensitiveReference);
                // A four-part name is returned as the same instance, so it keeps its own
                // case-sensitivity flag instead of caseSensitiveReference.
                case 4:
                    return leastQualified;
                default:
                    // Only a name loaded from XML can carry a count outside 1 to 4.
                    throw new InvalidOperationException(string.Format(resourceManager.GetString(InvalidNameResource), leastQualified));
            }
        }

        /// <summary>
        /// Tests whether 'this' could possibly refer to the same object as 'target', taking
        /// into account missing parts in this reference or the target.
        /// </summary>
        public virtual bool RefersTo(ObjectName target)
        {
            if (target == null) 
            {
                throw new ArgumentNullException("target");
            }

            // An exact match is tried first. Otherwise the names must match, and each other part
            // only has to agree when both sides have it. Example: when not case-sensitive, "dbo.t"
            // refers to [s].[d].[dbo].[T] but not to [s].[d].[sales].[t].
            if (Equals(target)) 
            {
                return true;
            }
            else
            {
                // The case rule follows this instance's flag, not the target's.
                if ((IsCaseSensitiveReference && Name == target.Name) || (!IsCaseSensitiveReference && Name.ToLower() == target.Name.ToLower()))
                {
                    if (Owner != null && target.Owner != null)
                    {
                        if ((IsCaseSensitiveReference && Owner != target.Owner) || (!IsCaseSensitiveReference && Owner.ToLower() != target.Owner.ToLower()))
                        {
                            return false;
                        }
                    }
                    if (Database != null && target.Database != null)
                    {
                        if ((IsCaseSensitiveReference && Database != target.Database) || (!IsCaseSensitiveReference && Database.ToLower() != target.Database.ToLower()))
                        {
                            return false;
                        }
                    }
                    // Server names are compared ignoring case whatever the flag.
                    if (Server != null && target.Server != null && Server.ToLower() != target.Server.ToLower())
                    {
                        return false;
                    }

                    return true;
                }

                return false;
            }
        }

        public override string ToString()
        {
            // A separator is added only after something has been written, so missing leading parts
            // vanish while missing inner parts leave empty slots: owner dbo with name t gives
            // [dbo].[t]; database d with name t gives [d]..[t].
            StringBuilder stringBuilder = new StringBuilder();
            if (Server != null)
            {
                stringBuilder.Append(Bracket(Server));
            }
            AppendSeparator(stringBuilder);
            if (Database != null)
            {
                stringBuilder.Append(Bracket(Database));
            }
            AppendSeparator(stringBuilder);
            if (Owner != null)
            {
                stringBuilder.Append(Bracket(Owner));
            }
            AppendSeparator(stringBuilder);
            stringBuilder.Append(Bracket(Name));

            return stringBuilder.ToString();
        }

        public override bool Equals(object @object)
        {
            ObjectName name = @object as ObjectName;
            if (name == null)
            {
                return false;
            }

            // Compares rendered forms using this instance's flag only, so a.Equals(b) and
            // b.Equals(a) can differ when the two flags differ.
            if ( !IsCaseSensitiveReference )
            {
                return ToString().ToLower().Equals(name.ToString().ToLower());
            }

            return ToString().Equals(name.ToString());
        }

        public override int GetHashCode()
        {
            // Always hashes the lowercased form, so names that are equal under either case rule
            // get the same hash.
            return ToString().ToLower().GetHashCode();
        }

        private static string StripBrackets(string part)
        {
            // Trims whitespace, then drops one leading '[' and one trailing ']' independently: "
            // [dbo] " gives "dbo", and "[x" gives "x".
            StringBuilder stringBuilder = new StringBuilder(part.Trim());
            if (stringBuilder.Length > 0)
            {
                if (stringBuilder[0] == '[')
                {
                    stringBuilder.Remove(0, 1);
                }
                // Recomputed after the possible removal; a lone "[" leaves nothing behind, hence
                // the num >= 0 check.
                int num = stringBuilder.Length - 1;
                if (num >= 0 && stringBuilder[num] == ']')
                {
                    stringBuilder.Remove(num, 1);
                }
            }

            return stringBuilder.ToString();
        }

        private static string Bracket(string part)
        {
            // Wraps the part as it is; ToString is its only caller.
            return string.Format("[{0}]", part);
        }

        private static void AppendSeparator(StringBuilder builder)
        {
            // Keeps a separator off the front of the string; see ToString.
            if (builder.Length > 0)
            {
                builder.Append('.');
            }
        }

        private string[] SplitParts(string fullName)
        {
            // Splits on every dot, then rejoins the pieces from one starting with '[' up to the
            // next one ending in ']', putting back the dots between them. Example: "[a.b].c"
            // splits to "[a", "b]" and "c"; "[a" opens the buffer as "[a.", "b]" closes it as
            // "[a.b]", and the result is "[a.b]" and "c".
            string[] copies = fullName.Split(new char[] { '.' });
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            StringBuilder stringBuilder = new StringBuilder(fullName.Length);
            string[] split = copies;
            for (int i = 0; i < split.Length; i++)
            {
                string text = split[i];
                // A bracket is open: append the piece, then either close the part or restore the
                // dot that Split removed.
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(text);
                    if (text.Length > 0 && text[text.Length - 1] == ']')
                    {
                        arrayList.Add(stringBuilder.ToString());
                        stringBuilder.Length = 0;
                    }
                    else if (text.Length == 0)
                    {
                        // An empty piece inside a bracket stands for consecutive dots; the dot
                        // after it is put back.
                        stringBuilder.Append('.');
                    }
                    else
                    {
                        stringBuilder.Append('.');
                    }
                }
                else if (text.Length == 0)
                {
                    arrayList.Add(text);
                }
                else if (text[0] == '[')
                {
                    // A piece such as "[dbo]" is already complete.
                    if (text[text.Length - 1] == ']')
                    {
                        arrayList.Add(text);
                    }
                    else
                    {
                        stringBuilder.Append(text);
                        stringBuilder.Append('.');
                    }
                }
                else
                {
                    arrayList.Add(text);
                }
            }
            // An unclosed bracket runs to the end of the input and is kept as one final part, with
            // its trailing dot: "[a.b" gives "[a.b.".
            if (stringBuilder.Length > 0)
            {
                arrayList.Add(stringBuilder.ToString());
            }

            return arrayList.ToArray(typeof(string)) as string[];
        }

        static ObjectName()
        {
            // Loads the messages looked up by the ERR_ resource names above.
            resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(ObjectName));
        }
    }
}
