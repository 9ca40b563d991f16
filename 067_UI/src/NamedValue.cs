/*
 * Pairs a name with an arbitrary value. ToString shows only the name, and comparisons look at the
 * name alone.
 */
using System;

internal class NamedValue : IComparable
{
    private string name;
    private object value;

    public NamedValue(string name, object value)
    {
        this.name = name;
        this.value = value;
    }

    public override string ToString()
    {
        return name;
    }

    /// <summary>
    /// The argument is cast to NamedValue, so comparing against any other type throws.
    /// </summary>
    public int CompareTo(object value)
    {
        return name.CompareTo(((NamedValue)value).Name);
    }

    public string Name
    {
        get { return name; }
    }

    public object Value
    {
        get { return value; }
    }

}
