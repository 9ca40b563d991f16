/*
 * Wraps one comparison Difference for list display. It reads each side's owner and name, giving an
 * empty string where that side has no object or the value is null, and turns the difference type
 * into a numeric status.
 */
using System;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.DalbeBex.Engine;

internal class DifferenceItem
{
	#region Members

	private Difference _difference;
	private Work _work1;
	private Work _work2;
	#endregion
	#region Constructors

	public DifferenceItem(Difference difference)
	{
		_difference = difference;
	}
	
	#endregion

	#region Public Methods

	public Difference Difference
	{
		get { return _difference; }
	}

	public bool IsSelected
	{
	    get { return _difference.Selected; }
	    set 
		{ 
			// Setting is ignored for Different items, so their selection stays as the engine left
			// it.
			if (_difference.Type != DifferenceType.Different)
			{
				_difference.Selected = value; 
			}
		}
	}

	public string Owner1
	{
	    get
        {
            return _difference.ObjectIn1 == null ?
                string.Empty :
                _difference.ObjectIn1.Owner ?? string.Empty;
        }
	 }

    public ObjectType DatabaseObjectType
	{
        get { return _difference.DatabaseObjectType; }
	}

	public string Owner2
	{
		get
		{
			return _difference.ObjectIn2 == null ?
			       string.Empty :
			       _difference.ObjectIn2.Owner ?? string.Empty;
		}
	}

	public string ObjectName1
	{
		get
		{
			return _difference.ObjectIn1 == null ?
			       string.Empty :
			       _difference.ObjectIn1.Name ?? string.Empty;
		}
	}

	public string ObjectName2
	{
		get
		{
			return _difference.ObjectIn2 == null ?
			       string.Empty :
			       _difference.ObjectIn2.Name ?? string.Empty;
		}
	}

	public DifferenceType Type
	{
        get { return _difference.Type; }
	}

	/// <summary>
	/// For example, an OnlyIn2 difference reports 2 and Equal reports 0; any type outside the four
	/// cases throws ArgumentException.
	/// </summary>
	public int Status
	{
		get
		{ 
		    switch (_difference.Type)
			{
				case DifferenceType.Equal:
					return 0;
				case DifferenceType.OnlyIn1:
					return 1;
				case DifferenceType.OnlyIn2:
					return 2;
				case DifferenceType.Different:
					return 3;
				default:
					throw new ArgumentException("Unknown difference type");
			}
		}
	}

	internal Work Work1 
	{
        get { return _work1; }
		set { _work1 = value; }
	}

	internal Work Work2 
	{
		get { return _work2; }
		set { _work2 = value; }
	}
 
	#endregion
}
