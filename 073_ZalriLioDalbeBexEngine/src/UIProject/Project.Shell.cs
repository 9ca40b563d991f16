using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>What the compare shell's project screens add: they edit a copy and keep the original until confirmed.</summary>
    public partial class Project
    {
        /// <summary>A copy that can be edited without changing this project: sources and filter are copied too; unsaved state is kept.</summary>
        public Project Clone()
        {
            var clone = new Project
            {
                FileName = FileName,
                DataSource1 = DataSource1?.Clone(),
                DataSource2 = DataSource2?.Clone(),
                Direction = Direction,
                ComparisonOptions = ComparisonOptions,
                Filter = Filter?.Clone(),
                LastCompared = LastCompared
            };
            clone.SelectTableActions.AddRange(SelectTableActions.ToList());
            clone.Dirty = Dirty;
            return clone;
        }
    }
}
