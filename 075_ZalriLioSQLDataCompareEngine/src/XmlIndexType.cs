using System;

namespace ZalriLio.SQLDataCompare.Engine
{
	/// <summary>
	/// Xml Index Type
	/// </summary>
	public enum XmlIndexType
	{
		/// <summary>No XML Index Type</summary>
		None,

		/// <summary>Primary Value XML Index Type</summary>
		Value,

		/// <summary>Secondary XML (ndexType = Path) Index Type</summary>
		Path,

		/// <summary>Secondary XML (ndexType = Property) Index Type</summary>
		Property
	}

}
