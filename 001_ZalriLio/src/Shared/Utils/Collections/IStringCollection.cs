using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// A list of strings that can also be read line by line, each string holding one or more lines.
    /// </summary>
    public interface IStringCollection : IList<string>
    {
        string GetLineAt(int index);

        int LineCount { get; }

        IEnumerator<string> GetLineEnumerator();
    }
}
