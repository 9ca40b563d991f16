/*
 * A sortable list of mappings between left and right objects. It can split a mapping, test whether
 * two objects can be mapped, and join two objects.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping
{
	public interface IMappingList<TMapping, TObj> : IList<TMapping>
		where TMapping : IComparable<TMapping>
	{
		void Split(TMapping mapping);

		bool CanBeMapped(TObj left, TObj right);

		void Join(TObj left, TObj right);

		void Sort();
	}
}
