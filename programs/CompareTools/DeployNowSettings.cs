using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Projects;
using EngineObjectType = ZalriLio.DalbeBex.Engine.ObjectType;
using EngineProject = ZalriLio.DalbeBex.Engine.Project;

namespace CompareTools
{
    /// <summary>
    /// Deploy Now (the project dialog's deploy button and 087's deploy dialog): the command-line
    /// tool beside this program runs the saved project with /sync; the project's EnableDeployNow
    /// option turns it on, and its objects for sync are the ones its filter includes, as the tool
    /// selects them.
    /// </summary>
    internal sealed class DeployNowSettings : IDeployNowSettings
    {
        public string CommandLineToolFileName => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SchemaCompareCommandLine.exe");

        public bool HasDeployNowEnabled(IProject project) =>
            Inner(project).ComparisonOptions.AreAllEnabled(ZalriLio.DalbeBex.Engine.Options.EnableDeployNow);

        public bool HasObjectsSelectedForSync(IProject project) => ObjectTypes.Any(t => Inner(project).Filter.GetFilter(t).Include);

        public void SelectAllObjectsForSync(IProject project)
        {
            foreach (EngineObjectType type in ObjectTypes)
                Inner(project).Filter.SetObjectTypeInclude(type);
        }

        public void DeselectAllObjectsForSync(IProject project)
        {
            foreach (EngineObjectType type in ObjectTypes)
                Inner(project).Filter.SetObjectTypeExclude(type);
        }

        /// <summary>The filter's object types; "All" holds a rule over every type, no selection.</summary>
        private static IEnumerable<EngineObjectType> ObjectTypes => DifferenceFilter.ObjectTypes.Where(t => t != EngineObjectType.All);

        private static EngineProject Inner(IProject project) => ((CompareProject)project).Inner;
    }
}
