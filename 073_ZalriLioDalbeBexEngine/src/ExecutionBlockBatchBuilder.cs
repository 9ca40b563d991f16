using ZalriLio.Shared.SQL.ExecutionBlock;
using System;
using ZalriLio.DalbeBex.Engine.Deployment.Sections;
using ZalriLio.DalbeBex.Engine.Deployment.SyncToScript;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.Rules.Types;
using ZalriLio.DalbeBex.Engine.SqlServerRules;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
   internal class ExecutionBlockBatchBuilder : IBatchBuilder, IDisposable
   {
      private readonly ExecutionBlock m_ExecutionBlock = new ExecutionBlock();

      /// <summary>
      /// Reading this property stops further writing to the block, so fetch it only once all
      /// statements have been added.
      /// </summary>
      public ExecutionBlock ExecutionBlock
      {
         get
         {
            m_ExecutionBlock.StopWriting();
            return m_ExecutionBlock;
         }
      }

      void IBatchBuilder.AddStatement(IDeploymentScriptStatement statement, DeploymentScriptSqlGenerator sqlGenerator)
      {
         m_ExecutionBlock.AddBatch(statement.Accept(sqlGenerator));
      }

      /// <summary>
      /// A marker is only added after a batch has been written, so leading or repeated markers
      /// never produce empty batches.
      /// </summary>
      void IBatchBuilder.AddBatchMarker()
      {
         if (m_ExecutionBlock.BatchWritten)
            m_ExecutionBlock.AddBatchMarker();
      }

      public long BatchCount()
      {
         return m_ExecutionBlock.Count();
      }

      /// <summary>
      /// Calling ToString goes through the ExecutionBlock property and therefore also stops
      /// writing.
      /// </summary>
      public override string ToString()
      {
         return this.ExecutionBlock.GetString();
      }
      
      public void Dispose()
      {
         m_ExecutionBlock.Dispose();
      }
   }

   internal static class ExecutionBlockBatchBuilderExtensions
   {
      /// <summary>
      /// Every wrapper gets a new optimizing filter over fresh SQL SET options, so filter state is
      /// not shared between section builders.
      /// </summary>
      public static SectionBuilder WrapInSectionBuilder(this ExecutionBlockBatchBuilder batchBuilder, Options options, IFeatureChecker targetFeatures)
      {
         var filter = new OptimizingFilter(new SqlSetOptions());
         return new SectionBuilder(options, targetFeatures, batchBuilder, filter);
      }
   }
}
