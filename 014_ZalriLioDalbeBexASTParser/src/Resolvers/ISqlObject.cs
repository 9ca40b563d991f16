/*
 * Classifies and describes SQL objects found by a resolver. SqlObjectType is a long flags enum:
 * each concrete kind owns one bit, and the group members are OR masks of those bits, so a kind is
 * tested with (type & mask) != 0. ISqlObject reports one resolved object's name parts, its kind,
 * the element it came from, its alias target, its case and culture settings, and whether it
 * exists.
 */
using System;
using System.Globalization;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser.Resolvers
{
	#region SqlObjectType
	// note: the value of an enum entry must be a power of 2
	[ Flags ]
	public enum SqlObjectType : long
	{
		/// <summary>
		/// This member is zero, so it owns no bit: (type &amp; UnknownObject) is always 0 and
		/// HasFlag(UnknownObject) is always true, so test for it with == instead.
		/// </summary>
		UnknownObject				=                                 0,
		Aggregate                   =                                 1,
		CheckConstraint             =                                 2,
		Default                     =                                 4,
		ForeignKey                  =                                 8,
		PrimaryKey                  =                                16,
		StoredProcedure             =                                32,
		ScalarFunction              =                                64,
		Rule                        =                               128,
		Synonym                     =                               256,
		Queue                       =                               512,
		Trigger                     =                              1024,
		TableFunction               =                              2048,
		Table                       =                              4096,
		UniqueConstraint            =                              8192,
		View                        =                             16384,
		ExtendedStoredProcedure     =                             32768,
		UserDefinedType             =                             65536,
		XmlSchemaCollection         =                            131072,
		/// <summary>
		/// Sequence and SecurityPolicy take bits 44 and 47 because the bits in between are used by
		/// members further down.
		/// </summary>
		Sequence                    =                        17592186044416, // 1L << 44
		SecurityPolicy              =                    140737488355328, // 1L << 47
		/// <summary>
		/// Four bits OR'ed together: 2 | 8192 | 16 | 8 = 8218, so a check, unique, primary-key or
		/// foreign-key type each gives a non-zero (type &amp; Constraint).
		/// </summary>
		Constraint					= CheckConstraint|UniqueConstraint|PrimaryKey|ForeignKey,		
		/// <summary>
		/// 0x3FFFF has bits 0 to 17 set, which are the members from Aggregate (1) to
		/// XmlSchemaCollection (131072); any bit outside that range masks to zero.
		/// </summary>
		SchemaScopedObjectTypes     = 0x3FFFF, // 262143, // 1 LSHIFT 18 - 1 (that's 18 bits on for 18 types of schema-scoped objects)
		
		/// <summary>
		/// These members are not in bit order (Service is bit 21, ApplicationRole is bit 36), so
		/// check every value in the enum before choosing a new member's bit.
		/// </summary>
		MessageType					=                            262144, // 1 LSHIFT 18
		Contract					=                            524288, // 1 LSHIFT 19
		Role						=                           1048576, // 1 LSHIFT 20
		ApplicationRole				=                       68719476736, // 1 LSHIFT 36
		Certificate					=                      137438953472, // 1 LSHIFT 37
		Service						=                        2097152, // 1 LSHIFT 21
		Route						=                        4194304, // 1 LSHIFT 22
		Login						=                      549755813888, // 1 LSHIFT 39
		AsymmetricKey				=                     1099511627776, // 1 LSHIFT 40
		SymmetricKey				=                     2199023255552, // 1 LSHIFT 41
		MasterKey			        =                     4398046511104, // 1 LSHIFT 42
		DDLTrigger					=                        8388608, // 1LSHIFT 23
		Schema						=                       16777216, // 1LSHIFT 24
		Assembly					=                       33554432, // 1 LSHIFT 25
		FullTextCatalog				=                       67108864, // 1 LSHIFT 26
		User						=                      134217728, // 1 LSHIFT 27
		EventNotification			=                      268435456, // 1 LSHIFT 28
		PartitionScheme				=                      536870912, // 1 LSHIFT 29
		PartitionFunction			=                     1073741824, // 1 LSHIFT 30
		ServiceBinding				=                     2147483648, // 1 LSHIFT 31
		ExternalFileFormat			=                   281474976710656, // 1L << 48
		ExternalDataSource			=                   562949953421312, // 1L << 49
        ExternalTable               =                  1125899906842624, // 1L << 50
		MagicSqlObject				=                     8589934592, // 1 LSHIFT 33
		/// <summary>
		/// This is a hand-written total, not an OR of names, so a member added to this group must
		/// also be added to this number by hand.
		/// </summary>
		DatabaseScopedObjectTypes	= 1974388949516288, // put together all database-scoped object identifiers

		Index						=                     4294967296, // 1 LSHIFT 32
		Statistics					=                    34359738368, // 1 LSHIFT 35
		XmlIndex					=                   274877906944, // 1 LSHIFT 38
		SpatialIndex				=                  8796093022208, // 1L << 43
        SelectiveXmlIndex           =                  2251799813685248, // 1L << 51
		/// <summary>
		/// Also a hand-written total that must be kept in step with the index-like members.
		/// </summary>
		TableScopedObjectTypes		= 9109625634816,  // put together all object identifiers which are associated with tables

		// Types
		BuiltInDataType				=                    17179869184, // 1 LSHIFT 34
		
		SearchPropertyList			=                 35184372088832, // 1L << 45
		Database					=                 70368744177664, // 1L << 46
	}
	#endregion
	#region ISqlObject
	/// <summary>
	/// Equality comes through IEquatable, so each implementer decides which of these parts make two
	/// objects equal.
	/// </summary>
	public interface ISqlObject : IEquatable<ISqlObject>
	{
		string AliasedTo
		{
			get;
		}

		Element DerivedFrom
		{
			get;
		}

		string Object
		{
			get;
		}

		string Schema
		{
			get;
		}

		string Database
		{
			get;
		}

		string Server
		{
			get;
		}

		SqlObjectType Type
		{
			get;
		}

		bool CaseSensitive
		{
			get;
		}

		CultureInfo Culture
		{
 			get;
		}

		bool Exists
		{
			get;
		}
	}
	#endregion
}
