using System;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms.Dependencies
{
    /// <summary>
    /// Asks whether the objects the chosen changes depend on go along with them; true means yes
    /// (written from the callers: the user callbacks ask before a get latest and a commit, and go
    /// on without the dependencies on false).
    /// </summary>
    internal static partial class DependenciesConfirmations
    {
        public static bool ShowForRetrieve(IDependencies dependencies)
            => Show(dependencies, "The changes you are getting depend on these objects. Do you want to get them too?");

        public static bool ShowForCommit(IDependencies dependencies)
            => Show(dependencies, "The changes you are committing depend on these objects. Do you want to commit them too?");

        static bool Show(IDependencies dependencies, string question)
        {
            var names = string.Join(Environment.NewLine, dependencies.SatisfyingObjects.Select(obj => obj.Name));
            return ServiceLocator.Get<WindowStack>().GetBlockingWithParent(parent => MessageBox.Show(parent,
                question + Environment.NewLine + Environment.NewLine + names, "Dependencies",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question)) == DialogResult.Yes;
        }
    }
}
