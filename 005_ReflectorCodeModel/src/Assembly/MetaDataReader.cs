/*
 * Parses the metadata stream directory and loads each known stream. The table stream goes to a
 * TableReader, and the string, user-string, GUID and blob heaps are kept as raw byte arrays. Any
 * stream that is absent leaves its property null.
 */
using System;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	internal class MetaDataReader
	{
		private TableReader tableReader;
		private byte[] stringHeap;
		private byte[] userStringHeap;
		private byte[] guidHeap;
		private byte[] blobHeap;
		private bool debugTokenEncoding;

		public MetaDataReader(BinaryReader reader, int metaDataOffset)
		{
			// The stream count is read from the current position, so the reader must already sit
			// just past the root header.
			MetaDataStreamHeader[] headers = new MetaDataStreamHeader[reader.ReadUInt16()];
			for (int i = 0; i < headers.Length; i++)
				headers[i] = new MetaDataStreamHeader(reader);
			// All headers are read before any seeking, because each stream is then found by
			// seeking to the metadata start plus its offset.
			for (int i = 0; i < headers.Length; i++)
			{
				MetaDataStreamHeader header = headers[i];
				reader.BaseStream.Position = metaDataOffset + header.Offset;
				switch (header.Name)
				{
					case "#-":
					case "#~":
						// A duplicate of any known stream throws, so each property reflects
						// exactly one stream.
						if (this.tableReader != null)
							throw new InvalidOperationException("Module contains multiple table heaps.");
						// The name "#-" sets the flag that DebugTokenEncoding exposes, while "#~"
						// clears it.
						this.debugTokenEncoding = header.Name == "#-";
						this.tableReader = new TableReader(reader);
						break;
					case "#Strings":
						if (this.stringHeap != null)
							throw new InvalidOperationException("Module contains multiple #Strings heaps.");
						this.stringHeap = reader.ReadBytes(header.Length);
						break;
					case "#US":
						if (this.userStringHeap != null)
							throw new InvalidOperationException("Module contains multiple #US heaps.");
						this.userStringHeap = reader.ReadBytes(header.Length);
						break;
					case "#GUID":
						if (this.guidHeap != null)
							throw new InvalidOperationException("Module contains multiple #GUID heaps.");
						this.guidHeap = reader.ReadBytes(header.Length);
						break;
					case "#Blob":
						if (this.blobHeap != null)
							throw new InvalidOperationException("Module contains multiple #Blob heaps.");
						this.blobHeap = reader.ReadBytes(header.Length);
						break;
					default:
						// Unknown streams are read and discarded, which only advances the reader.
						reader.ReadBytes(header.Length);
						break;
				}
			}
		}

		public bool DebugTokenEncoding{get{return this.debugTokenEncoding;}}
		public TableReader TableReader{get{return this.tableReader;}}
		public byte[] StringHeap{get{return this.stringHeap;}}
		public byte[] UserStringHeap{get{return this.userStringHeap;}}
		public byte[] GuidHeap{get{return this.guidHeap;}}
		public byte[] BlobHeap{get{return this.blobHeap;}}
	}
}
