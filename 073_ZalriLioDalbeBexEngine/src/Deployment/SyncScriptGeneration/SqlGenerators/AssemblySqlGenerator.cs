using System.Linq;
using System.Text;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    /// <summary>
    /// Emits the CLR assembly drop, create and alter sections. An assembly that must be rebuilt
    /// is planned as a drop and a create; an alter loads the new bits in place, or changes only
    /// the permission set and visibility when the bits are the same.
    /// </summary>
    internal class AssemblySqlGenerator
    {
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Messages m_Messages;
        private readonly ClrAssembliesChanges m_ClrAssembliesChanges;

        public AssemblySqlGenerator(Canceler canceler, ProgressTracker progressTracker, Messages messages, ClrAssembliesChanges clrAssembliesChanges)
        {
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
            m_Messages = messages;
            m_ClrAssembliesChanges = clrAssembliesChanges;
        }

        public void BuildDrops(ISqlSectionBuilder sqlBuilder, Options options, IDatabase targetDatabase)
        {
            if (m_ClrAssembliesChanges.ClrAssembliesToDrop.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Dropping assemblies");
            foreach (ClrAssembly assembly in m_ClrAssembliesChanges.ClrAssembliesToDrop)
            {
                m_Messages.Add(new Message("AssembliesDrop", null, assembly, WarningSeverity.Information, "Drop assembly {0}", assembly.FullyQualifiedName));
                sqlBuilder.AddBatch(new DropAssemblyStatement(assembly, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildCreates(ISqlSectionBuilder sqlBuilder, Options options, IDatabase sourceDatabase)
        {
            if (m_ClrAssembliesChanges.ClrAssembliesToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating assemblies");
            foreach (ClrAssembly assembly in m_ClrAssembliesChanges.ClrAssembliesToCreate)
            {
                m_Messages.Add(new Message("AssembliesCreate", null, assembly, WarningSeverity.Information, "Create assembly {0}", assembly.FullyQualifiedName));
                sqlBuilder.AddBatch(new CreateAssemblyStatement(assembly, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildAlters(ISqlSectionBuilder sqlBuilder, Options options, IDatabase sourceDatabase)
        {
            if (m_ClrAssembliesChanges.ClrAssembliesToAlter.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Altering assemblies");
            foreach (ClrAssembly assembly in m_ClrAssembliesChanges.ClrAssembliesToAlter)
            {
                m_Messages.Add(new Message("AssembliesAlter", null, assembly, WarningSeverity.Information, "Alter assembly {0}", assembly.FullyQualifiedName));
                ClrAssembly target;
                m_ClrAssembliesChanges.AssemblyTargets.TryGetValue(assembly, out target);

                if (target == null || assembly.MvID != target.MvID)
                {
                    // New bits: UNCHECKED DATA keeps persisted data of the assembly's types as is.
                    var sql = new StringBuilder("ALTER ASSEMBLY " + assembly.FullyQualifiedName + "\r\nFROM ");
                    SqlScriptsHelper.SQLBinaryWithLinebreaks(assembly.Files.First<ClrFile>().Contents, sql);
                    sql.Append("\r\nWITH PERMISSION_SET=" + assembly.PermissionSet + ", UNCHECKED DATA");
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement(sql.ToString(), BatchType.DataDefinition, assembly.ObjectType));
                    sqlBuilder.AddErrorHandling(options);
                }
                else if (assembly.PermissionSet != target.PermissionSet)
                {
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement("ALTER ASSEMBLY " + assembly.FullyQualifiedName + " WITH PERMISSION_SET=" + assembly.PermissionSet, BatchType.DataDefinition, assembly.ObjectType));
                    sqlBuilder.AddErrorHandling(options);
                }

                if (target != null && assembly.Visibility != target.Visibility)
                {
                    sqlBuilder.AddBatch(new ArbitrarySqlStatement("ALTER ASSEMBLY " + assembly.FullyQualifiedName + " WITH VISIBILITY=" + (assembly.Visibility ? "ON" : "OFF"), BatchType.DataDefinition, assembly.ObjectType));
                    sqlBuilder.AddErrorHandling(options);
                }
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }
    }
}
