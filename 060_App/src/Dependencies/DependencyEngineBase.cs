/*
 * Abstract base for an engine whose work runs in three phases, object loading, standard resolution
 * and parsed resolution, each reported by started, finished and failed events plus a Status
 * progress event. All of these events keep their handlers in one synchronized EventHandlerSet
 * under private static key objects, and subclasses raise them through the protected On methods.
 * Subclasses supply the phases, Stop, Deserialize, Dispose(bool) and LoadStatus. The owning engine
 * comes from the constructor and can be replaced through SetOwner.
 */
using System;
using System.IO;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.Legacy.ProgressTasks;
using ZalriLio.Util;

namespace Dependencies
{
	public abstract class DependencyEngineBase : IDisposable, IDependencyLoader
	{
		/// <summary>
		/// Maps each active load phase to a localised string from the shared resource manager, in a
		/// present and a continuous form; a key missing from the resources makes GetString return
		/// null.
		/// </summary>
		protected sealed class LoadActionMessages
		{
			private LoadActionMessages()
			{
			}

			public static string GetPresentText(LoadAction action)
			{
				switch (action)
				{
				// Any value other than the three phases, including Idle, throws.
				default:
					throw new ArgumentOutOfRangeException("action");
				case LoadAction.Loading:
					return resourceManager.GetString("PRESENT_LOADOBJECTS");
				case LoadAction.ResolvingStandard:
					return resourceManager.GetString("PRESENT_RESOLVESTANDARD");
				case LoadAction.ResolvingParsed:
					return resourceManager.GetString("PRESENT_RESOLVEPARSED");
				}
			}

			public static string GetContinuousText(LoadAction action)
			{
				switch (action)
				{
				default:
					throw new ArgumentOutOfRangeException("action");
				case LoadAction.Loading:
					return resourceManager.GetString("CONTINUOUS_LOADOBJECTS");
				case LoadAction.ResolvingStandard:
					return resourceManager.GetString("CONTINUOUS_RESOLVESTANDARD");
				case LoadAction.ResolvingParsed:
					return resourceManager.GetString("CONTINUOUS_RESOLVEPARSED");
				}
			}
		}

		protected enum LoadAction
		{
			Idle,
			Loading,
			ResolvingStandard,
			ResolvingParsed
		}

		private const string CannotPerformActionKey = "ERR_CANNOTPERFORMACTION";

		private const string ShouldNeverHappenKey = "ERR_SHOULDNEVERHAPPEN";

		private const string CannotResolveStandardKey = "ERR_CANNOTRESOLVESTANDARD";

		private const string CannotResolveParsedKey = "ERR_CANNOTRESOLVEPARSED";

		private const string PresentLoadObjectsKey = "PRESENT_LOADOBJECTS";

		private const string PresentResolveStandardKey = "PRESENT_RESOLVESTANDARD";

		private const string PresentResolveParsedKey = "PRESENT_RESOLVEPARSED";

		private const string ContinuousLoadObjectsKey = "CONTINUOUS_LOADOBJECTS";

		private const string ContinuousResolveStandardKey = "CONTINUOUS_RESOLVESTANDARD";

		private const string ContinuousResolveParsedKey = "CONTINUOUS_RESOLVEPARSED";

		/// <summary>
		/// Shared by all engines and created in the static constructor from this type.
		/// </summary>
		private static readonly global::System.Resources.ResourceManager resourceManager;

		/// <summary>
		/// Each key is a distinct new object, so reference identity alone selects the handler list
		/// of one event.
		/// </summary>
		private static readonly object ObjectLoadingStartedKey;

		private static readonly object ObjectLoadingFinishedKey;

		private static readonly object ObjectLoadingFailedKey;

		private static readonly object StandardResolutionStartedKey;

		private static readonly object StandardResolutionFinishedKey;

		private static readonly object StandardResolutionFailedKey;

		private static readonly object ParsedResolutionStartedKey;

		private static readonly object ParsedResolutionFinishedKey;

		private static readonly object ParsedResolutionFailedKey;

		private static readonly object StatusKey;

		protected readonly object syncRoot = new object();

		/// <summary>
		/// One handler store for every event below; the synchronized wrapper serialises the add and
		/// remove calls made by the accessors.
		/// </summary>
		private readonly EventHandlerSet eventHandlers = EventHandlerSet.Synchronized(new EventHandlerSet());

		private DependencyViewerEngine owner;

		/// <summary>
		/// Starts as Idle, the enum's zero value.
		/// </summary>
		private LoadAction currentLoadAction;

		protected internal virtual DependencyViewerEngine Owner => owner;

		protected LoadAction CurrentLoadAction
		{
			get
			{
				return currentLoadAction;
			}
			set
			{
				currentLoadAction = value;
			}
		}

		public abstract DependencyLoadStatus LoadStatus
		{
			get;
		}

		/// <summary>
		/// Each accessor pair adds and removes through its own key, so handlers of different events
		/// never mix even though they share one store.
		/// </summary>
		public event EventHandler ObjectLoadingStarted
		{
			add
			{
				eventHandlers.AddHandler(ObjectLoadingStartedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(ObjectLoadingStartedKey, value);
			}
		}

		public event EventHandler ObjectLoadingFinished
		{
			add
			{
				eventHandlers.AddHandler(ObjectLoadingFinishedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(ObjectLoadingFinishedKey, value);
			}
		}

		public event ErrorEventHandler ObjectLoadingFailed
		{
			add
			{
				eventHandlers.AddHandler(ObjectLoadingFailedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(ObjectLoadingFailedKey, value);
			}
		}

		public event EventHandler StandardResolutionStarted
		{
			add
			{
				eventHandlers.AddHandler(StandardResolutionStartedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(StandardResolutionStartedKey, value);
			}
		}

		public event EventHandler StandardResolutionFinished
		{
			add
			{
				eventHandlers.AddHandler(StandardResolutionFinishedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(StandardResolutionFinishedKey, value);
			}
		}

		public event ErrorEventHandler StandardResolutionFailed
		{
			add
			{
				eventHandlers.AddHandler(StandardResolutionFailedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(StandardResolutionFailedKey, value);
			}
		}

		public event EventHandler ParsedResolutionStarted
		{
			add
			{
				eventHandlers.AddHandler(ParsedResolutionStartedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(ParsedResolutionStartedKey, value);
			}
		}

		public event EventHandler ParsedResolutionFinished
		{
			add
			{
				eventHandlers.AddHandler(ParsedResolutionFinishedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(ParsedResolutionFinishedKey, value);
			}
		}

		public event ErrorEventHandler ParsedResolutionFailed
		{
			add
			{
				eventHandlers.AddHandler(ParsedResolutionFailedKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(ParsedResolutionFailedKey, value);
			}
		}

		public event StatusEventHandler Status
		{
			add
			{
				eventHandlers.AddHandler(StatusKey, value);
			}
			remove
			{
				eventHandlers.RemoveHandler(StatusKey, value);
			}
		}

		/// <summary>
		/// The owner may be replaced later through SetOwner.
		/// </summary>
		protected DependencyEngineBase(DependencyViewerEngine owner)
		{
			this.owner = owner;
		}

		public virtual void Open(string path, bool overwrite)
		{
			// overwrite picks FileMode.Create, which truncates an existing file, or CreateNew,
			// which throws if the file exists; FileShare.None keeps other openers out, and the
			// stream closes once Deserialize returns.
			using (FileStream stream = new FileStream(path, overwrite ? FileMode.Create : FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None, 131072))
			{
				Deserialize(stream);
			}
		}

		/// <summary>
		/// The phases, stopping, loading from a stream and cleanup are left to subclasses.
		/// </summary>
		public abstract void LoadObjects(LoadBehaviour behaviour);

		public abstract void ResolveStandard(LoadBehaviour behaviour);

		public abstract void ResolveParsed(LoadBehaviour behaviour);

		public abstract void Stop();

		public abstract void Deserialize(Stream stream);

		public void Dispose()
		{
			// Cleanup lives in the subclass's Dispose(bool); this only forwards true.
			Dispose(true);
		}

		protected abstract void Dispose(bool disposing);

		/// <summary>
		/// Subclasses call these On methods to raise the matching event; each Failed variant wraps
		/// its exception in ErrorEventArgs, and OnStatus packs the message and percentage into
		/// StatusEventArgs.
		/// </summary>
		protected virtual void OnObjectLoadingStarted()
		{
			eventHandlers.Fire(ObjectLoadingStartedKey, this, EventArgs.Empty);
		}

		protected virtual void OnObjectLoadingFinished()
		{
			eventHandlers.Fire(ObjectLoadingFinishedKey, this, EventArgs.Empty);
		}

		protected virtual void OnObjectLoadingFailed(Exception exception)
		{
			eventHandlers.Fire(ObjectLoadingFailedKey, this, new ErrorEventArgs(exception));
		}

		protected virtual void OnStandardResolutionStarted()
		{
			eventHandlers.Fire(StandardResolutionStartedKey, this, EventArgs.Empty);
		}

		protected virtual void OnStandardResolutionFinished()
		{
			eventHandlers.Fire(StandardResolutionFinishedKey, this, EventArgs.Empty);
		}

		protected virtual void OnStandardResolutionFailed(Exception exception)
		{
			eventHandlers.Fire(StandardResolutionFailedKey, this, new ErrorEventArgs(exception));
		}

		protected virtual void OnParsedResolutionStarted()
		{
			eventHandlers.Fire(ParsedResolutionStartedKey, this, EventArgs.Empty);
		}

		protected virtual void OnParsedResolutionFinished()
		{
			eventHandlers.Fire(ParsedResolutionFinishedKey, this, EventArgs.Empty);
		}

		protected virtual void OnParsedResolutionFailed(Exception exception)
		{
			eventHandlers.Fire(ParsedResolutionFailedKey, this, new ErrorEventArgs(exception));
		}

		protected virtual void OnStatus(string message, int percentComplete)
		{
			eventHandlers.Fire(StatusKey, this, new StatusEventArgs(message, percentComplete));
		}

		protected void ChangeLoadAction(LoadAction action)
		{
		}

		/// <summary>
		/// Replaces the owner given to the constructor; Owner returns whichever was set last.
		/// </summary>
		internal virtual void SetOwner(DependencyViewerEngine engine)
		{
			owner = engine;
		}

		/// <summary>
		/// Keys and the resource manager exist before any instance can subscribe to an event.
		/// </summary>
		static DependencyEngineBase()
		{
			resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(DependencyEngineBase));
			ObjectLoadingStartedKey = new object();
			ObjectLoadingFinishedKey = new object();
			ObjectLoadingFailedKey = new object();
			StandardResolutionStartedKey = new object();
			StandardResolutionFinishedKey = new object();
			StandardResolutionFailedKey = new object();
			ParsedResolutionStartedKey = new object();
			ParsedResolutionFinishedKey = new object();
			ParsedResolutionFailedKey = new object();
			StatusKey = new object();
		}
	}
}
