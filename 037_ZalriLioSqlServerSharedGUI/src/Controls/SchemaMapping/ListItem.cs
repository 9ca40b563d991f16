/*
 * Pairs a value with a formatting function, so list controls that show ToString display custom
 * text for it.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping
{
	internal class ListItem<T>
	{
		private readonly Func<T, string> m_ReturnString;

		public ListItem(T item, Func<T, string> retStr)
		{
			Item = item;
			m_ReturnString = retStr;
		}

		public T Item { get; }

		public override string ToString()
		{
			return m_ReturnString( Item );
		}
	}
}
