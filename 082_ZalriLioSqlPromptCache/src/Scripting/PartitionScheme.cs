/*
 * Holds a partition scheme's name and a writable list of file group names, which starts empty when
 * the constructor sets the name.
 */
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    internal sealed class PartitionScheme
    {
        public string Name { get; internal set; }
        public List<string> FileGroups { get; internal set; }

        public PartitionScheme(string name)
        {
            Name = name;
            FileGroups = new List<string>();
        }
    }
}
