/*
 * Hands out script executors from a blocking pool so callers can run scripts in parallel. The
 * first GetExecutor call builds a primary executor synchronously and seeds the pool with it. It
 * also starts four background tasks that each build, initialize and pool one more executor. When
 * dependencies are populated, those tasks wait for SetDependencies to supply the shared list.
 * Callers return an executor by disposing it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Data;
using System.Threading.Tasks;
using ZalriLio.Oracle.Common;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population
{
	internal class ScriptExecutorCache
	{
		private const int c_CacheSize = 4;

		private readonly IMessageLogger m_Log = LogManager.GetLogger("Executor Cache");

		private readonly Func<IScriptExecutor> m_ExecutorFactory;
		private readonly ICollection<string> m_Schemas;
		private readonly bool m_PopulateDependencies;

		#region Executor cache

		/// <summary>
		/// Assigned on the first GetExecutor call, and SetDependencies uses it, so that call must
		/// come first.
		/// </summary>
		private CachedExecutor m_PrimaryExecutor;
		private readonly object m_ExecutorCachePoolLock = new object();
		private BlockingCollection<CachedExecutor> m_ExecutorCachePool;
		private int m_ExecutorId;

		/// <summary>
		/// Set by SetDependencies; background tasks block on it before reading m_UniqueDeps.
		/// </summary>
		private readonly ManualResetEventSlim m_DepsReady = new ManualResetEventSlim();
		private List<ObjectReference> m_UniqueDeps;

		private class CachedExecutor : IScriptExecutor, IDisposable
		{
			private readonly ScriptExecutorCache m_Cache;
			private readonly IScriptExecutor m_Executor;
			private bool _ExecutedAsDba;

			public int Id { get; private set; }

			public CachedExecutor(ScriptExecutorCache cache, IScriptExecutor executor, int id)
			{
				m_Cache = cache;
				m_Executor = executor;
				Id = id;
			}

			/// <summary>
			/// For a DatabaseReader, the out-parameter overload runs first and records whether the
			/// script ran as DBA; the returned reader always comes from the plain call.
			/// </summary>
			public IDataReader ExecuteScript(ScriptType type, Action checkCancel)
			{
				if (m_Executor is DatabaseReader)
				{
					var reader = (DatabaseReader)m_Executor;
					string csv;
					reader.ExecuteScript(type, checkCancel, out csv, out _ExecutedAsDba);
				}
				return m_Executor.ExecuteScript(type, checkCancel);
			}

			public DatabaseVersion DatabaseVersion { get { return m_Executor.DatabaseVersion; } }

			/// <summary>
			/// Never null: the getter returns the stored bool, and the setter stores false for
			/// null.
			/// </summary>
			public bool? ExecutedAsDba { get { return _ExecutedAsDba; } private set { _ExecutedAsDba = value == true; } }
			public bool TryAgainAsNonDba()
			{
				return m_Executor.TryAgainAsNonDba();
			}

			/// <summary>
			/// Disposing only puts the wrapper back in the pool, so every caller must dispose it or
			/// later Take calls may block.
			/// </summary>
			public void Dispose()
			{
				m_Cache.ReleaseIntoPool(this);
			}

			public IList<KeyValuePair<string, bool>> Initialize(ICollection<string> schemas)
			{
				return m_Executor.Initialize(schemas);
			}
			public IDataReader ExecuteDependencies(IEnumerable<string> schemas)
			{
				return m_Executor.ExecuteDependencies(schemas);
			}
			public void SetDependencies(IEnumerable<ObjectReference> objects)
			{
				m_Executor.SetDependencies(objects);
			}
		}
		#endregion

		public ScriptExecutorCache(Func<IScriptExecutor> executorFactory, ICollection<string> schemas, bool populateDependencies)
		{
			m_ExecutorFactory = executorFactory;
			m_Schemas = schemas;
			m_PopulateDependencies = populateDependencies;
		}

		private void ReleaseIntoPool(CachedExecutor executor)
		{
			m_ExecutorCachePool.Add(executor);
			m_Log.Info("Executor cache released to pool - {0}", executor.Id);
		}

		public IScriptExecutor GetExecutor(string reason)
		{
			m_Log.Info("Executor request for '{0}'", reason);
			lock (m_ExecutorCachePoolLock)
			{
				// The lock keeps concurrent first calls from building two pools; later calls go
				// straight to Take.
				if (m_ExecutorCachePool == null)
				{
					m_PrimaryExecutor = CreateExecutor(false);
					m_ExecutorCachePool = new BlockingCollection<CachedExecutor> { m_PrimaryExecutor };
					RunExecutorCacheCreation();
				}
			}

			// Take blocks until an executor is free; at first only the primary exists while the
			// others are still being built.
			var executor = m_ExecutorCachePool.Take();
			m_Log.Info("Executor from pool for '{0}' - {1} {2} spare", reason, executor.Id, m_ExecutorCachePool.Count);
			return executor;
		}

		private CachedExecutor CreateExecutor(bool ignoreNulls)
		{
			var executor = m_ExecutorFactory();
			if (executor == null)
			{
				// Background creation passes true, so a null from the factory just ends that task;
				// for the primary it throws instead.
				if (ignoreNulls) return null;
				throw new ObjectDisposedException("Executor factory returned null");
			}

			executor.Initialize(m_Schemas);
			return new CachedExecutor(this, executor, m_ExecutorId++);
		}

		public void SetDependencies(List<ObjectReference> uniqueDependencies)
		{
			if (!m_PopulateDependencies)
				throw new ArgumentException("Attempt to set dependencies on cache when not populating dependencies");

			m_UniqueDeps = uniqueDependencies;
			m_PrimaryExecutor.SetDependencies(uniqueDependencies);
			m_DepsReady.Set();
		}

		private void RunExecutorCacheCreation()
		{
			// The tasks are never awaited; each adds its executor to the pool once it is ready.
			for (var i = 0; i < c_CacheSize; i++)
			{
				new Task(() =>
				{
					var sw = Stopwatch.StartNew();
					var executor = CreateExecutor(true);
					if (executor == null) return;
					if (m_PopulateDependencies)
					{
						m_DepsReady.Wait();
						executor.SetDependencies(m_UniqueDeps);
					}

					m_Log.Info("Executor dependencies ready for '{0}' took {1}ms  - {2}", "for pool", sw.ElapsedMilliseconds, executor.Id);
					ReleaseIntoPool(executor);
				}, TaskCreationOptions.AttachedToParent).Start();
			}
		}
	}
}
