using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    /// <summary>
    /// Bundles the project, table and field objects. No argument is checked, so any of them may be
    /// null.
    /// </summary>
    public class SDGParameters
    {
        public SDGParameters(SDGProject sdgProject, SDGTable sdgTable, SDGField sdgField)
        {
            SDGProject = sdgProject;
            SDGTable = sdgTable;
            SDGField = sdgField;
        }

        /// <summary> Underlying the SDG Project object </summary>
        public SDGProject SDGProject { get; }
        /// <summary> Underlying the SDG Table object </summary>

        public SDGTable SDGTable { get; }
        /// <summary> Underlying the SDG Field object </summary>

        public SDGField SDGField { get; }
    }
}
