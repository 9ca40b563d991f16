using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine
{
	/// <summary>
	/// Base class for serializable databaseObject collections.
	/// </summary>
	/// <typeparam name="T">The type of collection</typeparam>
	public abstract class SerializableCollection<T> : KeyedCollection<T>
	{
		/// <summary>
		/// Called from the base class during serialization. Implement this to serialize individual elements in inheriting classes, 
		/// instead of the SerializeItem
		/// </summary>
		/// <param name="value">T we need to serialize</param>
		/// <param name="writer">writer to write to</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal abstract void SerializeItem(T value, NullableBinaryWriter writer);

		/// <summary>
		/// Called from the base class during deserialization. Implement this to deserialize individual elements in inheriting classes, 
		/// instead of the DeserializeItem
		/// </summary>
		/// <param name="reader">reader to read from</param>
		/// <returns>deserialized T</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected internal abstract T DeserializeItem(NullableBinaryReader reader);

		/// <summary>
		/// Written at the start of every snapshot collection; the reader consumes it but does not
		/// branch on it.
		/// </summary>
		internal static float Version
		{
			get { return 4f; }
		}

		/// <summary>
		/// Serializes a dictionary full of databaseobjects.
		/// </summary>
		internal void Serialize(NullableBinaryWriter writer)
		{
			WriteCollectionToSnapshot(
				writer,
				this,
				CaseSensitive,
				Count,
				(w, item) => SerializeItem(item, w));
		}

		internal static void WriteCollectionToSnapshot(
			NullableBinaryWriter writer,
			IEnumerable<T> items,
			bool caseSensitive,
			int count,
			Action<NullableBinaryWriter, T> serializeItem)
		{
			// Field order is version, case sensitivity, count, then items;
			// ReadCollectionFromSnapshot reads in exactly this order, so both must change
			// together.
			writer.Write(Version);
			writer.Write(caseSensitive);
			// The count must equal the number of items enumerated, or the reader will read past or
			// stop short of the collection's data.
			writer.Write(count);
			foreach (T item in items)
			{
				serializeItem(writer, item);
			}
		}

		/// <summary>
		/// Constructs the object, initiates the dictionary field
		/// Reads the objects from the NullableBinaryReader
		/// </summary>
		/// <param name="reader"></param>
		protected SerializableCollection(NullableBinaryReader reader)
		{
			Func<bool, int, SerializableCollection<T>> createCollection = (caseSensitive, count) =>
			{
				// Case sensitivity is set before the dictionary is built, since it selects the
				// dictionary's string comparer.
				CaseSensitive = caseSensitive;
				InnerList = new List<T>(count);
				KeyDictionary = new Dictionary<string, T>(count, Utils.GetStringComparer(CaseSensitive));
				return this;
			};

			// Items go only into the list here; the key dictionary stays empty until
			// PatchUpAfterDeserialization fills it.
			Action<SerializableCollection<T>, T> addItemToCollection = (list, item) => list.InnerList.Add(item);
			ReadCollectionFromSnapshot(reader, DeserializeItem, createCollection, addItemToCollection);
		}

		internal static TCollection ReadCollectionFromSnapshot<TCollection>(
			NullableBinaryReader reader,
			Func<NullableBinaryReader, T> deserializeItem,
			Func<bool, int, TCollection> createList,
			Action<TCollection, T> addElementToList)
		{
			float oldVersion = reader.ReadSingle();
			bool caseSensitive = reader.ReadCaseSensitivityBoolean();
			int count = reader.ReadInt32();

			TCollection newCollection = createList(caseSensitive, count);
			// A count of zero yields an empty collection with no item reads.
			for (int i = 0; i < count; i++) {
				var item = deserializeItem(reader);
				addElementToList(newCollection, item);
			}

			return newCollection;
		}

		internal void PatchUpAfterDeserialization() {
			// Duplicate keys keep the first item in list order, so later items with the same key
			// remain in the list but cannot be found by name.
			foreach(var item in InnerList) {
				var key = GetKey(item);
				if (!KeyDictionary.ContainsKey(key)) {
					KeyDictionary.Add(key, item);
				}
			}
		}

		internal void ResetInternalKeysAfterParentRename() {
			// Rebuilt from scratch because item keys can change after a parent rename; unlike the
			// patch-up, a duplicate key here throws.
			KeyDictionary.Clear();
			foreach (var item in InnerList) {
				var key = GetKey(item);
				KeyDictionary.Add(key, item);
			}
		}

		internal SerializableCollection(bool caseSensitive) : base(caseSensitive)
		{
		}

		internal SerializableCollection(bool caseSensitive, int count) : base(caseSensitive, count)
		{
		}

		internal void ForceAdd(T value) {
			// A new key is simply added; otherwise the existing item with the same key is replaced
			// in place.
			if (!Contains(value)) {
				Add(value);
				return;
			}
			var valueName = GetKey(value);

			// Names are upper-cased when case-insensitive so "abc" matches an existing "ABC",
			// mirroring the dictionary's comparer.
			var caseSafeName = CaseSensitive ? valueName : valueName.ToUpper();
			for (int i = 0; i < Count; i++) {
				var innerValue = InnerList[i];
				var innerName = GetKey(innerValue);
				var caseSafeInnerName = CaseSensitive ? innerName : innerName.ToUpper();
				if (caseSafeName == caseSafeInnerName) {
					InnerList[i] = value;
					// Only the first matching entry in the list is replaced.
					break;
				}
			}
			// The indexer overwrites the existing dictionary entry rather than throwing on the
			// duplicate key.
			KeyDictionary[valueName] = value;
		}
	}
}
