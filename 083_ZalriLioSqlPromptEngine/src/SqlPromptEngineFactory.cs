/*
 * Keeps one factory per process, created lazily under a static lock, and hands out one engine per
 * owner object, recorded in two dictionaries kept in step. The factory subscribes to each engine's
 * current-engine events, records which engine is current, and re-raises both events through a
 * synchronized handler set. DisposeOfEngine undoes what GetEngine set up and then disposes the
 * engine.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Util;

namespace ZalriLio.SqlPrompt.Engine
{
	public class SqlPromptEngineFactory
	{
		private static SqlPromptEngineFactory unsynchronized;
		private static readonly object NOW_SINGLETON_INSTANCE_LOCK = new object();
		/// <summary>
		/// Maps owner to engine, with reverseRegister mapping engine to owner. Both are changed
		/// only together under instanceLevelLock, so each owner has at most one engine and each
		/// engine has one owner.
		/// </summary>
		private IDictionary<object, SqlPromptEngine> regiser;
		private IDictionary<SqlPromptEngine, object> reverseRegister;
		private SqlPromptEngine current;
		private static readonly object SETTING_CURRENT_ENGINE_HANDLERS = new object();
		private static readonly object NOW_CURRENT_ENGINE_HANDLERS = new object();
		private EventHandlerSet handlers = EventHandlerSet.Synchronized(new EventHandlerSet());
		private readonly object instanceLevelLock = new object();
		/// <summary>
		/// Stored once, so the delegates added to an engine in GetEngine are the same ones removed
		/// in DisposeOfEngine.
		/// </summary>
		private EventHandler<EventArgs> onSettingCurrentEngine;
		private EventHandler<EventArgs> onNowCurrentEngine;

		internal static SqlPromptEngineFactory CreateInstance()
		{
			lock (NOW_SINGLETON_INSTANCE_LOCK)
			{
				if (unsynchronized == null)
				{
					unsynchronized = new SqlPromptEngineFactory();
				}
			}
			return unsynchronized;
		}

        private SqlPromptEngineFactory()
        {
            regiser = new Dictionary<object, SqlPromptEngine>();
            reverseRegister = new Dictionary<SqlPromptEngine, object>();
            onSettingCurrentEngine = OnSettingCurrentEngine;
            onNowCurrentEngine = OnNowCurrentEngine;
        }

        #region Events

        internal event EventHandler<CurrentEngineEventArgs> SettingCurrentEngine
		{
			add { handlers.AddHandler(SETTING_CURRENT_ENGINE_HANDLERS, value); }
			remove { handlers.RemoveHandler(SETTING_CURRENT_ENGINE_HANDLERS, value); }
		}

		void OnSettingCurrentEngine(SqlPromptEngine oldValue, SqlPromptEngine newValue)
		{
			handlers.Fire(SETTING_CURRENT_ENGINE_HANDLERS, this, new CurrentEngineEventArgs(oldValue, newValue));
		}
		/// <summary>
		/// Raised by an engine that is about to become current. The sender is the new engine, while
		/// current is still the old one and is left unchanged here.
		/// </summary>
		void OnSettingCurrentEngine(object sender, EventArgs args)
		{
			lock (instanceLevelLock)
			{
				OnSettingCurrentEngine(current, sender as SqlPromptEngine);
			}
		}

		internal event EventHandler<CurrentEngineEventArgs> NowCurrentEngine
		{
			add { handlers.AddHandler(NOW_CURRENT_ENGINE_HANDLERS, value); }
			remove { handlers.RemoveHandler(NOW_CURRENT_ENGINE_HANDLERS, value); }
		}

		void OnNowCurrentEngine(SqlPromptEngine oldValue, SqlPromptEngine newValue)
		{
			handlers.Fire(NOW_CURRENT_ENGINE_HANDLERS, this, new CurrentEngineEventArgs(oldValue, newValue));
		}
		/// <summary>
		/// Swaps in the sender as current and fires while still holding the lock, so subscribers
		/// see old and new values that match the stored state.
		/// </summary>
		void OnNowCurrentEngine(object sender, EventArgs args)
		{
			SqlPromptEngine oldEngine;
			lock (instanceLevelLock)
			{
				oldEngine = current;
				current = sender as SqlPromptEngine;
				OnNowCurrentEngine(oldEngine, current);
			}
		}

		#endregion

		public SqlPromptEngine GetEngine(object owner)
		{
			return GetEngine(owner, EngineOptions.GetGlobalOptions());
		}

		/// <summary>
		/// Options take effect only when the owner has no engine yet. A later call for the same
		/// owner returns the existing engine and ignores the options passed. Owners are matched by
		/// their Equals and GetHashCode.
		/// </summary>
		public SqlPromptEngine GetEngine(object owner, EngineOptions options)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			lock (instanceLevelLock)
			{
				SqlPromptEngine instance;
				regiser.TryGetValue(owner, out instance);
				if (instance == null)
				{
					instance = new SqlPromptEngine(this, options);
					regiser.Add(owner, instance);
					reverseRegister.Add(instance, owner);
					instance.SettingAsCurrentEngine += onSettingCurrentEngine;
					instance.NowCurrentEngine += onNowCurrentEngine;
				}
				return instance;
			}
		}

		/// <summary>
		/// An engine this factory did not create, or one already disposed of through it, has no
		/// owner entry and throws. Dispose runs after the lock is released.
		/// </summary>
		public void DisposeOfEngine(SqlPromptEngine engine)
		{
			if (engine == null)
			{
				throw new ArgumentNullException("engine");
			}
			object owner;
			lock (instanceLevelLock)
			{
				reverseRegister.TryGetValue(engine, out owner);
				if (owner == null)
				{
					throw new WhereDidYouGetThatEngineFromException(engine);
				}
				engine.SettingAsCurrentEngine -= onSettingCurrentEngine;
				engine.NowCurrentEngine -= onNowCurrentEngine;
				regiser.Remove(owner);
				reverseRegister.Remove(engine);
			}
			engine.Dispose();
		}
	}
}
