/*
 * Event data carrying a string key and a line number, both fixed at construction and exposed only
 * through read-only properties.
 */
using System;

internal sealed class KeyedLineEventArgs : EventArgs
{
    // Fields
    private string key;
    private int lineNumber;

    // Methods
    public KeyedLineEventArgs(string uniqueKey)
    {
        this.key = uniqueKey;
        // Minus one marks that the caller supplied no line number.
        this.lineNumber = -1;
    }

    public KeyedLineEventArgs(string uniqueKey, int lineNumber)
    {
        this.key = uniqueKey;
        this.lineNumber = lineNumber;
    }

    // Properties
    public string Key
    {
        get
        {
            return this.key;
        }
    }

    public int LineNumber
    {
        get
        {
            return this.lineNumber;
        }
    }
}
