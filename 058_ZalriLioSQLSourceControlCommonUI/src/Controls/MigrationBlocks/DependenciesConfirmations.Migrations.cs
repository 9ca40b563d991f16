using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms.Dependencies
{
    internal static partial class DependenciesConfirmations
    {
        /// <summary>Written from the callers: yes brings every offered object into the migration script.</summary>
        public static bool ShowForMigrationsWhenAllDependenciesWillBeIncluded(IDependencies dependencies)
            => Show(dependencies, "The changes in your migration script depend on these objects. All of them will be included. Do you want to continue?");
    }
}
