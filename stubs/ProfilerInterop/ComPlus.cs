// Stands in for the COM+ catalogue interop (COMAdmin, as imported into the profiler's interop
// assembly): this machine has no COM+, so every catalogue collection is empty.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZalriLio.Profiler.Interop.ComPlus
{
	public interface COMAdminCatalog
	{
		object GetCollection(string bstrCollName);
		void ShutdownApplication(string bstrApplIdOrName);
	}

	public class COMAdminCatalogClass : COMAdminCatalog
	{
		/// <summary>A collection of the catalogue by name ("Applications", ...).</summary>
		public object GetCollection(string bstrCollName)
		{
			return new COMAdminCatalogCollection(bstrCollName);
		}

		/// <summary>No application is installed here, so there is none to shut down.</summary>
		public void ShutdownApplication(string bstrApplIdOrName)
		{
			throw new System.Runtime.InteropServices.COMException("No COM+ application " + bstrApplIdOrName);
		}
	}

	public class COMAdminCatalogCollection : IEnumerable
	{
		private readonly string _name;
		private readonly List<COMAdminCatalogObject> _items = new List<COMAdminCatalogObject>();

		internal COMAdminCatalogCollection(string name)
		{
			_name = name;
		}

		public string Name { get { return _name; } }

		/// <summary>Reads the collection from the catalogue; there is none here, so it stays empty.</summary>
		public void Populate()
		{
			_items.Clear();
		}

		public int Count { get { return _items.Count; } }

		/// <summary>The related collection of one item (the "Components" of an application).</summary>
		public object GetCollection(string bstrCollName, object varObjectKey)
		{
			return new COMAdminCatalogCollection(bstrCollName);
		}

		public object this[int lIndex] { get { return _items[lIndex]; } }

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class COMAdminCatalogObject
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public object Key { get { return get_Value("ID"); } }

		public object get_Value(string bstrPropName)
		{
			object value;
			if (!_values.TryGetValue(bstrPropName, out value))
				throw new System.Runtime.InteropServices.COMException("Unknown property " + bstrPropName);
			return value;
		}
	}
}
