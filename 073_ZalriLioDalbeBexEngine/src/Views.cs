/*
 * Keeps views in a serializable keyed collection, plus a side dictionary from SysobjectID to view
 * for lookups by ID. The case-sensitivity constructor creates the dictionary and Add fills it. The
 * reader constructor does not create it, so PatchUpAfterDeserialization rebuilds it from the
 * loaded views before GetViewFromID can use it.
 */
using System.Collections.Generic;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine
{
	public sealed class Views : SerializableDatabaseObjectCollection<View>, IPatchUpAfterDeserialization
	{
		private Dictionary<int, View> m_IDList;

		internal Views(NullableBinaryReader reader) : base(reader)
		{
		}

		protected internal override void SerializeItem(View value, NullableBinaryWriter writer)
		{
			value.Serialize(writer);
		}

		protected internal override View DeserializeItem(NullableBinaryReader reader)
		{
			return new View(reader);
		}

		internal Views(bool caseSensitive) : base(caseSensitive)
		{
			m_IDList = (new Dictionary<int, View>());
		}

		void IPatchUpAfterDeserialization.PatchUpAfterDeserialization(Database database)
		{
			// Rebuilt from scratch, presized to the loaded count.
			m_IDList = new Dictionary<int, View>(this.Count);

			foreach (View view in this)
			{
				view.PatchUpAfterDeserialization(database);
				// The indexer, as in Add, so two loaded views sharing a SysobjectID do not throw.
				m_IDList[view.SysobjectID] = view;
			}

			this.PatchUpAfterDeserialization();
		}

		internal View GetViewFromID(int id)
		{
			View view;

			// An unknown ID yields null rather than throwing.
			if (m_IDList.TryGetValue(id, out view))
			{
				return view;
			}
			return null;
		}

		public override void Add(View value)
		{
			base.Add(value);

			// This runs after base.Add, so if base.Add throws, the ID map is left unchanged.
			m_IDList[value.SysobjectID] = value;
		}
	}
}
