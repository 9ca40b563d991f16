/*
 * Defines the four comparison outcomes a row can have. TableReference pairs a table's name with an
 * owner-qualified bracketed form, an id and a resolved Table. TableReferenceCollection stores
 * these references in a typed list.
 */
using System.Collections;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQLDataCompare.Engine
{
	#region enums

	public enum ResultsStoreType
	{
		Identical=0, 
		Different=1,
		In1=2,
		In2=3
	}

	#endregion
}

internal class TableReference
{
	#region class TableReference
	private string name;
	private ZalriLio.SQLDataCompare.Engine.Table table;
	private int id;
	private string qName;
	internal int Id{set{id=value;}get{return(id);}}

	internal TableReference(string owner, string name)
	{
		this.name=name;
		// For owner "dbo" and name "Orders" this gives "[dbo].[Orders]".
		qName="["+owner+"].["+name+"]";
	}
	internal ZalriLio.SQLDataCompare.Engine.Table Table{set{table=value;}get{return(table);}}


	public string Name{get{return(name);}}
	public string QualifiedName{get{return(qName);}}

	#endregion
}

internal class TableReferenceCollection:System.Collections.CollectionBase
{
	public TableReferenceCollection()
	{
	}

	public int AddTableReference(TableReference table)
	{
		// Returns the zero-based position at which the reference was added.
		return(InnerList.Add(table));
	}

	public TableReference this[int index]
	{
		get {return ((TableReference)(InnerList[index])); }
	}
}
