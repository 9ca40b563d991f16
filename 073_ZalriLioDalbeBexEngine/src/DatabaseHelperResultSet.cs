/*
 * Abstract base for result sets that leaves row, column and raw access to subclasses and builds
 * typed reads on top of them. GetSafeValue converts a column to T and gives default(T) for absent
 * or DBNull columns. The static helpers read a named column through the indexer and accept it only
 * when its runtime type is in an allowed list; otherwise they return the caller's default, or
 * throw when null is forbidden.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
	internal abstract class DatabaseHelperResultSet : IResultSet
	{
		#region IResultSet Members

		public abstract bool Read();

		public abstract string Description { get; }

		public abstract int FieldCount { get; }

		public abstract bool HasColumn(string name);

		public abstract int GetOrdinal(string name);

		public abstract bool NextResult();

		/// <summary>
		/// The column is fetched through the indexer up to three times, so GetValue should return
		/// the same value on each call.
		/// </summary>
		public T GetSafeValue<T>(string name)
		{
			if (HasColumn(name) && !(this[name] is DBNull))
			{
				try
				{
					if (this[name] is T)
					{
						return (T) this[name];
					}
					// For a nullable target such as int?, the value converts to int first; for
					// example, a decimal 5.0 becomes 5, and the boxed int then unboxes to int?.
					Type t = Nullable.GetUnderlyingType(typeof (T)) ?? typeof(T);
					var safeValue = Convert.ChangeType(this[name], t);
					return (T)safeValue;
                }
				catch (InvalidCastException e)
				{
					// Only InvalidCastException is wrapped with the column and type names; format
					// or overflow errors from ChangeType propagate unchanged.
					throw new InvalidCastException(string.Format("Failed to cast column {0} from {1} to {2}", name, this[name].GetType().Name, typeof(T).Name), e);
				}
			}
			return default(T);
		}

		public abstract object GetValue(string name);

		public object this[string name] { get { return GetValue(name); } }

		public abstract object GetValue(int i);

		public abstract void Close();

		public abstract string GetFieldName(int i);

		public object this[int i] { get { return GetValue(i); } }

		public abstract SqlDecimal GetSqlDecimal(int i);

		public abstract long GetBytes(int i, long dataIndex, byte[] buffer, int bufferIndex, int length);

		#endregion

		private static object GetObject(IResultSet reader, string name, bool checkNull, object defaultValue, Type[] types)
		{
			Type tMatched;
			return GetObject(reader, name, checkNull, defaultValue, types, out tMatched);
		}

		private static object GetObject(IResultSet reader, string name, bool checkNull, object defaultValue, Type[] types, out Type tMatched)
		{
			object o = reader[name];
			if (o == null || o == DBNull.Value)
			{
				if (checkNull)
				{
					throw new System.Data.NoNullAllowedException(name + " value is null");
				}
				// With a null default, tMatched falls back to object.
				tMatched = null != defaultValue ? defaultValue.GetType() : typeof (object);
				return defaultValue;
			}

			// Matching uses exact type equality, so a decimal column read through GetInt gives the
			// default rather than being converted.
			bool match = types.Any(type => o.GetType() == type);

			if (!match)
			{
				tMatched = null != defaultValue ? defaultValue.GetType() : typeof(object);
				return defaultValue;
			}

			tMatched = o.GetType();
			return o;
		}

		public static char GetChar(DatabaseHelperResultSet reader, string name, bool checkNull, char defaultValue)
		{
			string result = GetString(reader, name, checkNull, "");
			// An empty, null or unmatched column gives defaultValue; otherwise the first character
			// is returned, so "AB" yields 'A'.
			return (result == "") ? defaultValue : result[0];
		}

		public static int GetInt(DatabaseHelperResultSet reader, string name, bool checkNull, int defaultValue)
		{
			Type tMatched;
			object o = GetObject(reader, name, checkNull, defaultValue, new[] { typeof(short), typeof(int), typeof(long) }, out tMatched);

			// This branch is also taken for a null or unmatched column, because tMatched is then
			// the boxed default's type, int, and o is the default itself.
			if (tMatched == typeof(int))
			{
				return (int)o;
			}

			if (tMatched == typeof(long))
			{
				// Values outside the int range throw an OverflowException rather than being
				// truncated.
				return checked((int)(long)o);
			}

			if (tMatched == typeof(short))
			{
				return (short)o;
			}

			return defaultValue;
		}

		public static byte GetByte(DatabaseHelperResultSet reader, string name, bool checkNull, byte defaultValue)
		{
			return (byte)GetObject(reader, name, checkNull, defaultValue, new[] { typeof(byte) });
		}

		public static string GetString(DatabaseHelperResultSet reader, string name, bool checkNull, string defaultValue)
		{
			// A null default is returned as null for a null or non-string column.
			return (string)GetObject(reader, name, checkNull, defaultValue, new[] { typeof(string) });
		}

		public static bool GetBoolean(DatabaseHelperResultSet reader, string name, bool checkNull, bool defaultValue)
		{
			return (bool)GetObject(reader, name, checkNull, defaultValue, new[] { typeof(bool) });
		}
		
		public static byte[] GetByteArray(IResultSet reader, string name, bool checkNull, byte[] defaultValue)
		{
			return (byte[]) GetObject(reader, name, checkNull, defaultValue, new[] { typeof (byte[]) });
		}

		public SqlDecimal GetSqlDecimal(string name)
		{
			// The name is first resolved to its ordinal, so the ordinal overload does the actual
			// read.
			return GetSqlDecimal(GetOrdinal(name));
		}
	}
}
