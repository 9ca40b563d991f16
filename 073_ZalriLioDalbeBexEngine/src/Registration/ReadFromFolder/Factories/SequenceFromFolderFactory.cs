/*
 * Builds a Sequence model object from a parsed sequence definition, stamping it with the database,
 * sysobject id, id and default owner held by the factory. Each optional setting in the node is
 * copied only when present, so absent ones keep whatever the Sequence constructor set.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Interfaces;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
	/// <summary>
	/// Factory for creation of <see cref="Sequence"/> from a sequence definition
	/// </summary>
	/// <remarks>
	/// Naming pattern is "FromXXX" where XXX is the file it reads from.
	/// </remarks>
	internal sealed class SequenceFromFolderFactory
	{
		private readonly bool m_CaseSensitive;
		private readonly Database m_Database;
		private readonly int m_SysobjectId;
		private readonly string m_DefaultOwner;
		private readonly int m_Id;

		public SequenceFromFolderFactory(bool caseSensitive, Database database, int sysobjectId, string defaultOwner, int id)
		{
			m_CaseSensitive = caseSensitive;
			m_Database = database;
			m_SysobjectId = sysobjectId;
			m_DefaultOwner = defaultOwner;
			m_Id = id;
		}

		public Sequence CreateSequence(ISequenceNode node, ScriptSource scriptSource)
		{
			if (node == null)
			{
				// A null node is rejected up front because every later step reads from it.
				throw new ArgumentNullException("node");
			}
			// Owner falls back to the factory's default owner when the definition names no schema.
			var sequence = new Sequence(m_CaseSensitive)
				{
					Database = m_Database,
					SysobjectID = m_SysobjectId,
					Owner = node.Schema ?? m_DefaultOwner,
					Name = node.ObjectName,
					ID = m_Id,
				};
			// Without a data type, TypeName, Precision and Scale stay as the Sequence set them.
			if (node.DataType != null)
			{
				sequence.TypeName = node.DataType.BuiltInType.ToString().ToLowerInvariant();
				if (node.DataType.Parameters != null)
				{
					if (node.DataType.Parameters.HasSize)
					{
						// The size parameter feeds Precision, narrowed to a byte by the cast.
						sequence.Precision = (byte) node.DataType.Parameters.Size;
					}
					if (node.DataType.Parameters.HasScale)
					{
						sequence.Scale = (byte) node.DataType.Parameters.Scale;
					}
				}
			}
			if (node.Increment.HasValue)
			{
				sequence.Increment = node.Increment.Value;
			}
			if (node.StartWith.HasValue)
			{
				sequence.Start = node.StartWith.Value;
			}
			if (node.MinValue.HasValue)
			{
				sequence.MinValue = node.MinValue.Value;
			}
			if (node.MaxValue.HasValue)
			{
				sequence.MaxValue = node.MaxValue.Value;
			}
			// Unlike the other settings, CacheSize is copied whether or not the definition gave
			// one.
			sequence.CacheSize = node.CacheSize;
			if (node.IsCycling.HasValue)
			{
				sequence.IsCycling = node.IsCycling.Value;
			}
			if (node.IsCached.HasValue)
			{
				sequence.IsCached = node.IsCached.Value;
			}
			sequence.ScriptSource = scriptSource;
			return sequence;
		}
	}
}
