/*
 * Turns the tokens of a CREATE statement into metadata callbacks instead of building a tree:
 * create runs once per token, returns null every time, and reports to the metadata receiver. A
 * CREATE token resets the type key and reports the match. Each later token's numeric type is
 * appended to a space-separated key that is looked up in the token-to-object-type table.
 * Identifier parts split by dots are buffered and reported as one multi-part name.
 * CreateParseStream is the only code that builds the factory, and it wires it into a parser set to
 * objects-only mode.
 */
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
		/// Keys are decimal token type numbers joined by single spaces, the same text m_TypeBuffer
		/// builds after a CREATE. Most keys are one token, while the two entries written as numeric
		/// literals match two- and three-token sequences. PROCEDURE and PROC both map to
		/// StoredProcedure, and a duplicate key would make the collection initializer throw when
		/// the type is first used.
		/// </summary>
		private static readonly Dictionary<string, SqlObjectType> s_TokenToSqlObject = new Dictionary<string, SqlObjectType>
		{
			{
				StructureParserTokenTypes.TRIGGER.ToString(),
				SqlObjectType.DDLTrigger
			},
			{
				StructureParserTokenTypes.ASSEMBLY.ToString(),
				SqlObjectType.Assembly
			},
			{
				StructureParserTokenTypes.ASYMMETRIC.ToString(),
				SqlObjectType.AsymmetricKey
			},
			{
				StructureParserTokenTypes.CERTIFICATE.ToString(),
				SqlObjectType.Certificate
			},
			{
				StructureParserTokenTypes.CONTRACT.ToString(),
				SqlObjectType.Contract
			},
			{
				StructureParserTokenTypes.DEFAULT.ToString(),
				SqlObjectType.Default
			},
			{
				StructureParserTokenTypes.EVENT.ToString(),
				SqlObjectType.EventNotification
			},
			{
				StructureParserTokenTypes.CATALOG.ToString(),
				SqlObjectType.FullTextCatalog
			},
			{
				StructureParserTokenTypes.FUNCTION.ToString(),
				SqlObjectType.ScalarFunction
			},
			{
				StructureParserTokenTypes.LOGIN.ToString(),
				SqlObjectType.Login
			},
			{
				StructureParserTokenTypes.MESSAGE.ToString(),
				SqlObjectType.MessageType
			},
			{
				754 + " " + 728,
				SqlObjectType.PartitionFunction
			},
			{
				StructureParserTokenTypes.SCHEME.ToString(),
				SqlObjectType.PartitionScheme
			},
			{
				StructureParserTokenTypes.QUEUE.ToString(),
				SqlObjectType.Queue
			},
			{
				StructureParserTokenTypes.ROLE.ToString(),
				SqlObjectType.Role
			},
			{
				StructureParserTokenTypes.ROUTE.ToString(),
				SqlObjectType.Route
			},
			{
				StructureParserTokenTypes.RULE.ToString(),
				SqlObjectType.Rule
			},
			{
				StructureParserTokenTypes.SCHEMA.ToString(),
				SqlObjectType.Schema
			},
			{
				StructureParserTokenTypes.SERVICE.ToString(),
				SqlObjectType.Service
			},
			{
				StructureParserTokenTypes.BINDING.ToString(),
				SqlObjectType.ServiceBinding
			},
			{
				StructureParserTokenTypes.PROCEDURE.ToString(),
				SqlObjectType.StoredProcedure
			},
			{
				StructureParserTokenTypes.PROC.ToString(),
				SqlObjectType.StoredProcedure
			},
			{
				StructureParserTokenTypes.SYMMETRIC.ToString(),
				SqlObjectType.SymmetricKey
			},
			{
				StructureParserTokenTypes.SYNONYM.ToString(),
				SqlObjectType.Synonym
			},
			{
				StructureParserTokenTypes.TABLE.ToString(),
				SqlObjectType.Table
			},
			{
				StructureParserTokenTypes.USER.ToString(),
				SqlObjectType.User
			},
			{
				StructureParserTokenTypes.TYPE.ToString(),
				SqlObjectType.UserDefinedType
			},
			{
				StructureParserTokenTypes.VIEW.ToString(),
				SqlObjectType.View
			},
			{
				752 + " " + 783 + " " + 862,
				SqlObjectType.XmlSchemaCollection
			}
		};

		/// <summary>
		/// Holds the token types seen since the last CREATE, each followed by a space; it is
		/// replaced, not cleared, on each CREATE.
		/// </summary>
		private StringBuilder m_TypeBuffer = new StringBuilder();
		/// <summary>
		/// Name parts of the current dotted name, reused for later names because it is cleared
		/// after each report.
		/// </summary>
		private readonly List<string> m_Names = new List<string>(4);

		private ObjectMetadataFactory(System.Type nodeType, ISqlObjectMetadataReceiver metadataReceiver)
			: base(nodeType)
		{
			m_MetadataReceiver = metadataReceiver;
		}

		public override AST create(IToken tok)
		{
			// Without a metadata receiver every token is ignored, so no names are collected and
			// the type key never changes.
			if (m_MetadataReceiver == null)
			{
				return null;
			}
			switch (tok.Type)
			{
			// Name parts are only collected here and reported together at the next token that is
			// not a name part or a dot.
			case StructureParserTokenTypes.Identifier:
				m_Names.Add(tok.getText());
				return null;
			case StructureParserTokenTypes.CREATE:
				m_TypeBuffer = new StringBuilder();
				m_MetadataReceiver.MatchCreate();
				break;
			default:
				// Example: after CREATE, a TABLE token makes the key its number alone, which
				// matches Table. The trailing space then lets the next token extend the key to two
				// numbers, so multi-token keys can still match, but no single-token key can match
				// again until the next CREATE.
				m_TypeBuffer.Append(tok.Type);
				SqlObjectType value;
				if (s_TokenToSqlObject.TryGetValue(m_TypeBuffer.ToString(), out value))
				{
					m_MetadataReceiver.MatchSqlType(value);
				}
				m_TypeBuffer.Append(" ");
				break;
			// A dot returns early, so pending name parts stay buffered and it adds nothing to
			// the type key.
			case StructureParserTokenTypes.DOT:
				return null;
			}
			// Trace for CREATE TABLE s.t followed by another token: s and t are buffered, the dot
			// adds nothing, and that next token first extends the type key and then sends
			// MatchName with {s, t} and count 2.
			if (m_Names.Count > 0)
			{
				m_MetadataReceiver.MatchName(m_Names.ToArray(), m_Names.Count);
				m_Names.Clear();
			}
			return null;
		}

		/// <summary>
		/// Each call builds a fresh factory, so name and type buffers are never shared between
		/// parsers; ObjectsOnly and ObjectReceiver are set on the parser that the base overload
		/// returns.
		/// </summary>
		internal static StructureParser CreateParseStream(TextReader reader, LexerOptions options, ISqlObjectReceiver receiver, ISqlObjectMetadataReceiver metadataReceiver)
		{
			ObjectMetadataFactory factory = new ObjectMetadataFactory(typeof(Element), metadataReceiver);
			StructureParser structureParser = CreateParseStream(reader, options, factory);
			structureParser.ObjectsOnly = true;
			structureParser.ObjectReceiver = receiver;
			return structureParser;
		}
	}
}
