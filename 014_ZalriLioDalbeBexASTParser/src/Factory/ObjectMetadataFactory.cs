using System.Collections.Generic;
using System.IO;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using antlr;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
	public class ObjectMetadataFactory : ObjectsOnlyFactoryBase
	{
		private readonly ISqlObjectMetadataReceiver m_MetadataReceiver;

		/// <summary>
		/// Keys are token type numbers joined by single spaces, in the order the tokens arrive
		/// after the create token; multi-token types such as PartitionFunction need the whole
		/// sequence to match.
		/// </summary>
		private static readonly Dictionary<string, SqlObjectType> s_TokenToSqlObject = new Dictionary<string, SqlObjectType>
		{
			{
				1044.ToString(),
				SqlObjectType.DDLTrigger
			},
			{
				925.ToString(),
				SqlObjectType.Assembly
			},
			{
				708.ToString(),
				SqlObjectType.AsymmetricKey
			},
			{
				767.ToString(),
				SqlObjectType.Certificate
			},
			{
				863.ToString(),
				SqlObjectType.Contract
			},
			{
				742.ToString(),
				SqlObjectType.Default
			},
			{
				597.ToString(),
				SqlObjectType.EventNotification
			},
			{
				603.ToString(),
				SqlObjectType.FullTextCatalog
			},
			{
				728.ToString(),
				SqlObjectType.ScalarFunction
			},
			{
				943.ToString(),
				SqlObjectType.Login
			},
			{
				598.ToString(),
				SqlObjectType.MessageType
			},
			{
				754 + " " + 728,
				SqlObjectType.PartitionFunction
			},
			{
				218.ToString(),
				SqlObjectType.PartitionScheme
			},
			{
				853.ToString(),
				SqlObjectType.Queue
			},
			{
				966.ToString(),
				SqlObjectType.Role
			},
			{
				921.ToString(),
				SqlObjectType.Route
			},
			{
				743.ToString(),
				SqlObjectType.Rule
			},
			{
				340.ToString(),
				SqlObjectType.Schema
			},
			{
				855.ToString(),
				SqlObjectType.Service
			},
			{
				599.ToString(),
				SqlObjectType.ServiceBinding
			},
			{
				716.ToString(),
				SqlObjectType.StoredProcedure
			},
			{
				717.ToString(),
				SqlObjectType.StoredProcedure
			},
			{
				601.ToString(),
				SqlObjectType.SymmetricKey
			},
			{
				850.ToString(),
				SqlObjectType.Synonym
			},
			{
				733.ToString(),
				SqlObjectType.Table
			},
			{
				935.ToString(),
				SqlObjectType.User
			},
			{
				857.ToString(),
				SqlObjectType.UserDefinedType
			},
			{
				847.ToString(),
				SqlObjectType.View
			},
			{
				752 + " " + 783 + " " + 862,
				SqlObjectType.XmlSchemaCollection
			}
		};

		/// <summary>
		/// Not readonly because each create token replaces it with a fresh buffer.
		/// </summary>
		private StringBuilder m_TypeBuffer = new StringBuilder();
		private readonly List<string> m_Names = new List<string>(4);

		private ObjectMetadataFactory(System.Type nodeType, ISqlObjectMetadataReceiver metadataReceiver)
			: base(nodeType)
		{
			m_MetadataReceiver = metadataReceiver;
		}

		public override AST create(IToken tok)
		{
			// Without a metadata receiver no token is recorded; the factory always returns null,
			// so no tree nodes are built.
			if (m_MetadataReceiver == null)
			{
				return null;
			}
			switch (tok.Type)
			{
			// Name parts are only collected here and reported together at the next token that is
			// not a name part or token 964.
			case 1188:
				m_Names.Add(tok.getText());
				return null;
			case 751:
				// A new create statement starts a fresh type sequence, so earlier tokens cannot
				// join its key.
				m_TypeBuffer = new StringBuilder();
				m_MetadataReceiver.MatchCreate();
				break;
			default:
				m_TypeBuffer.Append(tok.Type);
				SqlObjectType value;
				// The lookup runs after every appended token, so a prefix that is itself a key
				// reports its type before longer keys can match.
				if (s_TokenToSqlObject.TryGetValue(m_TypeBuffer.ToString(), out value))
				{
					m_MetadataReceiver.MatchSqlType(value);
				}
				// The trailing space lets the next token type extend the key as "a b".
				m_TypeBuffer.Append(" ");
				break;
			// Token 964 returns early, so pending name parts stay buffered and it adds nothing to
			// the type key.
			case 964:
				return null;
			}
			if (m_Names.Count > 0)
			{
				m_MetadataReceiver.MatchName(m_Names.ToArray(), m_Names.Count);
				// Clearing after reporting keeps each name from being sent twice.
				m_Names.Clear();
			}
			return null;
		}

		internal static StructureParser CreateParseStream(TextReader reader, LexerOptions options, ISqlObjectReceiver receiver, ISqlObjectMetadataReceiver metadataReceiver)
		{
			ObjectMetadataFactory factory = new ObjectMetadataFactory(typeof(Element), metadataReceiver);
			StructureParser structureParser = CreateParseStream(reader, options, factory);
			// Parser scans objects only and passes what it finds to the given object receiver.
			structureParser.ObjectsOnly = true;
			structureParser.ObjectReceiver = receiver;
			return structureParser;
		}
	}
}
