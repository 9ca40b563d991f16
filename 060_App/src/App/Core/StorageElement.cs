/*
 * Snapshot of one COM STATSTG record. FromStatStg copies its name, size, class id, state bits and
 * element type, and converts its three FILETIME stamps to local DateTime values. The private
 * setters mean instances only come from that factory.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace App.Core
{
	internal class StorageElement
	{
		private string name;

		/// <summary>
		/// Holds the raw STATSTG type, cast without being checked against defined members.
		/// </summary>
		private OperationState kind;

		private long size;

		private DateTime modifiedTime;

		private DateTime creationTime;

		private DateTime accessTime;

		private Guid clsid;

		private int state;

		public string Name
		{
			get
			{
				return name;
			}
			private set
			{
				name = value;
			}
		}

		public OperationState Kind
		{
			get
			{
				return kind;
			}
			private set
			{
				kind = value;
			}
		}

		public long Size
		{
			get
			{
				return size;
			}
			private set
			{
				size = value;
			}
		}

		public DateTime ModifiedTime
		{
			get
			{
				return modifiedTime;
			}
			private set
			{
				modifiedTime = value;
			}
		}

		public DateTime CreationTime
		{
			get
			{
				return creationTime;
			}
			private set
			{
				creationTime = value;
			}
		}

		public DateTime AccessTime
		{
			get
			{
				return accessTime;
			}
			private set
			{
				accessTime = value;
			}
		}

		public Guid Clsid
		{
			get
			{
				return clsid;
			}
			private set
			{
				clsid = value;
			}
		}

		public int State
		{
			get
			{
				return state;
			}
			private set
			{
				state = value;
			}
		}

		public static StorageElement FromStatStg(STATSTG stat)
		{
			return new StorageElement
			{
				Name = stat.pwcsName,
				Size = stat.cbSize,
				Clsid = stat.clsid,
				State = stat.grfStateBits,
				Kind = (OperationState)stat.type,
				CreationTime = DateTime.FromFileTime(ToFileTimeValue(stat.ctime)),
				ModifiedTime = DateTime.FromFileTime(ToFileTimeValue(stat.mtime)),
				AccessTime = DateTime.FromFileTime(ToFileTimeValue(stat.atime))
			};
		}

		private static long ToFileTimeValue(FILETIME fileTime)
		{
			// The low half goes through uint so a negative dwLowDateTime isn't sign-extended over
			// the high word: high 1 and low -1 give 0x1FFFFFFFF, which is 8589934591.
			ulong dwLowDateTime = (uint)fileTime.dwLowDateTime;
			return ((long)fileTime.dwHighDateTime << 32) | (long)dwLowDateTime;
		}
	}
}
