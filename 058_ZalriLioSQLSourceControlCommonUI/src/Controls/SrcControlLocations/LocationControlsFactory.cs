using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Evaluation;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs.Svn;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    /// <summary>
    /// The location controls the link dialogs offer, in the chooser's order.
    /// </summary>
    internal static class LocationControlsFactory
    {
        internal static ISrcLocationControl[] ForWorkingFolder()
        {
            return new ISrcLocationControl[] { new WorkingFolderLocationControl() };
        }

        internal static ISrcLocationControl[] ForSqlSourceControl(IUIOptions uiOptions, string databaseName)
        {
            return ForCompare(uiOptions).Concat(new ISrcLocationControl[]
            {
                new EvaluationLocationControl(
                    databaseName,
                    ServiceLocator.Get<IEvaluationRepositoryProvider>(),
                    ServiceLocator.Get<IEvaluationRepositoryValidator>(),
                    ServiceLocator.Get<IRepositoryCreator>())
            }).ToArray();
        }

        /// <summary>
        /// A database is compared with a location that holds its scripts already, so no evaluation
        /// repository is made here.
        /// </summary>
        internal static ISrcLocationControl[] ForCompare(IUIOptions uiOptions)
        {
            return new ISrcLocationControl[]
            {
                new SubversionLocationControl(),
                new TeamFoundationServerLocationControl(),
                new WorkingFolderLocationControl()
            };
        }
    }
}
