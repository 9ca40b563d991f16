/*
 * Holds a field together with its parent table, the name of the object it is bound to and an
 * optional text, all fixed at construction. Only IsParent can change afterwards.
 */
using System;
using ZalriLio.DalbeBex.Engine;

internal sealed class FieldBinding
{
	readonly Field m_field;
	private bool m_isParent;
	private readonly Table m_table;
	private readonly String m_boundObjectName;
	private readonly String m_text;

	/// <summary>
	/// This constructor leaves m_text unset, so Text returns null for bindings built this way.
	/// </summary>
	internal FieldBinding(Field field, string boundObjectName)
	{
		m_field = field;
		// The table is read once from the field here. If the field is later given a different
		// parent, Table still returns this one.
		m_table = field.ParentTable;
		m_boundObjectName = boundObjectName;
	}

	internal FieldBinding(Field field, string boundObjectName, string text)
	{
		m_field = field;
		m_table = field.ParentTable;
		m_boundObjectName = boundObjectName;
		m_text = text;
	}


	internal bool IsParent
	{
		get {return m_isParent;}
		set {m_isParent = value;}
	}

	public Field Field 
	{
		get {return m_field;}
	}

	public string Text 
	{
		get {return m_text;}
	}

	public Table Table
	{
		get { return m_table;}
	}

	public string BoundObjectName 
	{
		get {return m_boundObjectName;}
	}
}
