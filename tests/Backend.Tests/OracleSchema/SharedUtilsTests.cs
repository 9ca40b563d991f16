using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;
using ZalriLio.Shared.Utils.IO.Serialization;
using ZalriLio.Shared.Utils.Sorting;
using ZalriLio.Shared.Utils.TextDifferencing;

namespace Backend.Tests.OracleSchema
{
    public class SharedUtilsTests
    {
        [Serializable]
        public sealed class Column : ISerializable
        {
            public string Name;
            public int Length;

            public Column()
            {
            }

            Column(SerializationInfo info, StreamingContext context)
            {
                Name = info.GetString("columnName");
                Length = info.GetInt32("length");
            }

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("name", "column");
                info.AddValue("columnName", Name);
                info.AddValue("length", Length);
            }
        }

        static XmlFormatter Formatter() => new XmlFormatter(new XmlTypeBinder(new[]
        {
            new KeyValuePair<Type, Tuple<string, string>>(typeof(Column), Tuple.Create("Tests", "Column"))
        }));

        [Fact]
        public void XmlFormatterWritesAndReadsAnObject()
        {
            var stream = new MemoryStream();
            Formatter().Serialize(stream, new Column { Name = "ID", Length = 22 });
            Assert.Contains("<column", System.Text.Encoding.UTF8.GetString(stream.ToArray()));

            stream.Position = 0;
            var read = (Column)Formatter().Deserialize(stream);
            Assert.Equal("ID", read.Name);
            Assert.Equal(22, read.Length);
        }

        [Fact]
        public void XmlFormatterRefusesATypeWithoutBinding()
        {
            var formatter = new XmlFormatter(new XmlTypeBinder(new KeyValuePair<Type, Tuple<string, string>>[0]));
            Assert.Throws<ArgumentException>(() => formatter.Serialize(new MemoryStream(), new Column { Name = "X" }));
        }

        [Fact]
        public void TextDiffPairsChangedLines()
        {
            var lines = DiffMatchPatchHelper.CompareStrings("CREATE TABLE t (\n  a NUMBER\n)", "CREATE TABLE t (\n  a NUMBER,\n  b DATE\n)", false, true);

            Assert.Contains(lines, l => !l.Different && l.LeftString == "CREATE TABLE t (");
            Assert.Contains(lines, l => l.Different && l.LeftString == null && l.RightString == "  b DATE");
        }

        sealed class DependsOn : ITopologicalComparer<string>
        {
            readonly Dictionary<string, string[]> m_Parents;
            public DependsOn(Dictionary<string, string[]> parents) { m_Parents = parents; }
            public int Compare(string x, string y) => string.CompareOrdinal(x, y);
            public bool IsChildOf(string child, string parent) => m_Parents[child].Contains(parent);
        }

        [Fact]
        public void TopologicalSortPutsParentsFirstAndRejectsCycles()
        {
            var sorted = TopologicalSort.Sort(new[] { "view", "table", "proc" }, new DependsOn(new Dictionary<string, string[]>
            {
                { "view", new[] { "table" } }, { "proc", new[] { "view" } }, { "table", new string[0] },
            }));
            Assert.Equal(new[] { "table", "view", "proc" }, sorted);

            Assert.Throws<InvalidOperationException>(() => TopologicalSort.Sort(new[] { "a", "b" }, new DependsOn(new Dictionary<string, string[]>
            {
                { "a", new[] { "b" } }, { "b", new[] { "a" } },
            })));
        }
    }
}
