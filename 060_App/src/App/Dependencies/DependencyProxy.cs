using ZalriLio.DependencyViewer.Engine;

namespace App.Dependencies
{
	internal partial class DependencyProxy : object, global::System.IComparable<global::Dependencies.IDependency>, global::System.IComparable, global::Dependencies.IHasDependencyId, global::Compression.IXmlExportable, IDatabaseConstraint, global::Dependencies.IDependency
	{
		/// <summary>
		/// Wrapped item: either an IDependency or an IDependencyObject. Most members forward to it
		/// and fall back to fixed defaults when it is not an IDependency.
		/// </summary>
		private readonly global::Dependencies.IHasDependencyId real;

		private global::Dependencies.IDependencyObject target;

		private global::Dependencies.IDependencyObject source;

		private global::System.EventHandler sourceResolved;

		private global::System.EventHandler targetResolved;

		public global::Dependencies.IHasDependencyId Real => real;

		public global::Dependencies.IDependencyObject Target
		{
			get
			{
				return target;
			}
			private set
			{
				target = value;
			}
		}

		public global::Dependencies.IDependencyObject Source
		{
			get
			{
				return source;
			}
			private set
			{
				source = value;
			}
		}

		public bool IsPartiallyResolved
		{
			get
			{
				// When the wrapped item is not an IDependency it cannot be partly resolved, so
				// this reports false.
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).IsPartiallyResolved;
				}
				return false;
			}
		}

		public long DependencyViewerID
		{
			get
			{
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).DependencyViewerID;
				}
				if (Real is global::Dependencies.IDependencyObject)
				{
					return (Real as global::Dependencies.IDependencyObject).DependencyViewerID;
				}
				// Only the two known wrapped kinds carry an ID; any other kind is a usage error
				// rather than a zero ID.
				throw new global::System.InvalidOperationException("DependencyProxy.DependencyViewerID");
			}
		}

		public long TargetDependencyViewerID
		{
			get
			{
				if (Target == null)
				{
					// A missing target reports 0, so 0 cannot be told apart from a real ID of 0.
					// Check HasTargetDependencyViewerID to tell them apart.
					return 0L;
				}
				return Target.DependencyViewerID;
			}
		}

		public bool IsTargetResolved
		{
			get
			{
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).IsTargetResolved;
				}
				// Non-dependency wrappers count as resolved on both ends, so callers never wait on
				// them.
				return true;
			}
		}

		public bool IsSourceResolved
		{
			get
			{
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).IsSourceResolved;
				}
				return true;
			}
		}

		public bool IsCompletelyUnresolved
		{
			get
			{
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).IsCompletelyUnresolved;
				}
				return false;
			}
		}

		public int TargetSysObjectID
		{
			get
			{
				if (Target == null)
				{
					return 0;
				}
				return Target.SysObjectID;
			}
		}

		public bool HasTargetSysObjectID
		{
			get
			{
				if (Target != null)
				{
					return Target.HasSysObjectID;
				}
				return false;
			}
		}

		public event global::System.EventHandler TargetResolved
		{
			add
			{
				// Lock-free subscribe: retry the compare-exchange until no other thread has
				// swapped the delegate list in between.
				global::System.EventHandler eventHandler = targetResolved;
				global::System.EventHandler previous;
				do
				{
					previous = eventHandler;
					global::System.EventHandler updated = (global::System.EventHandler)global::System.Delegate.Combine(previous, value);
					eventHandler = global::System.Threading.Interlocked.CompareExchange(ref targetResolved, updated, previous);
				}
				while (eventHandler != previous);
			}
			remove
			{
				global::System.EventHandler eventHandler = targetResolved;
				global::System.EventHandler previous;
				do
				{
					previous = eventHandler;
					global::System.EventHandler updated = (global::System.EventHandler)global::System.Delegate.Remove(previous, value);
					eventHandler = global::System.Threading.Interlocked.CompareExchange(ref targetResolved, updated, previous);
				}
				while (eventHandler != previous);
			}
		}

		public global::Dependencies.ObjectName SourceName
		{
			get
			{
				if (Source == null)
				{
					return null;
				}
				return Source.QualifiedName;
			}
		}

		public event global::System.EventHandler SourceResolved
		{
			add
			{
				global::System.EventHandler eventHandler = sourceResolved;
				global::System.EventHandler previous;
				do
				{
					previous = eventHandler;
					global::System.EventHandler updated = (global::System.EventHandler)global::System.Delegate.Combine(previous, value);
					eventHandler = global::System.Threading.Interlocked.CompareExchange(ref sourceResolved, updated, previous);
				}
				while (eventHandler != previous);
			}
			remove
			{
				global::System.EventHandler eventHandler = sourceResolved;
				global::System.EventHandler previous;
				do
				{
					previous = eventHandler;
					global::System.EventHandler updated = (global::System.EventHandler)global::System.Delegate.Remove(previous, value);
					eventHandler = global::System.Threading.Interlocked.CompareExchange(ref sourceResolved, updated, previous);
				}
				while (eventHandler != previous);
			}
		}

		public DependencyFlags Flags
		{
			get
			{
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).Flags;
				}
				return DependencyFlags.None;
			}
		}

		public bool IsFullyResolved
		{
			get
			{
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).IsFullyResolved;
				}
				return true;
			}
		}

		public string DebugName
		{
			get
			{
				// The casts throw InvalidCastException if an endpoint is some other
				// IDependencyObject, so endpoints must be DatabaseObjectProxy instances or null.
				DatabaseObjectProxy sourceProxy = (DatabaseObjectProxy)Source;
				DatabaseObjectProxy targetProxy = (DatabaseObjectProxy)Target;
				string arg = ((sourceProxy == null) ? "(null)" : sourceProxy.DebugName);
				string arg2 = ((targetProxy == null) ? "(null)" : targetProxy.DebugName);
				long arg3 = 0L;
				if (Real != null)
				{
					arg3 = Real.DependencyViewerID;
				}
				string text;
				if (Real == null)
				{
					text = "(null)";
				}
				else if (Real is global::Dependencies.IDependency)
				{
					text = "IDependency";
				}
				else if (Real is global::Dependencies.IDependencyObject)
				{
					global::Dependencies.IDependencyObject databaseObject = Real as global::Dependencies.IDependencyObject;
					text = $"IDatabaseObjectWrapper {databaseObject.ServerName}.{databaseObject.DatabaseName}.{databaseObject.ShortName}";
				}
				else
				{
					text = "???";
				}
				return $"dependency #{arg3} {text}: {arg} to {arg2}";
			}
		}

		public bool IsaConstraint
		{
			get
			{
				if (Real is global::Dependencies.IDependencyObject)
				{
					return DatabaseObjectProxy.IsConstraintObject(Real as global::Dependencies.IDependencyObject);
				}
				return false;
			}
		}

		public bool IsInterDatabaseDependency
		{
			get
			{
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).IsInterDatabaseDependency;
				}
				return false;
			}
		}

		public bool IsInternalDependency
		{
			get
			{
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).IsInternalDependency;
				}
				// Non-dependency wrappers are treated as internal, the opposite of the false
				// defaults of the inter-database and inter-server flags.
				return true;
			}
		}

		public bool IsInterServerDependency
		{
			get
			{
				if (Real is global::Dependencies.IDependency)
				{
					return (Real as global::Dependencies.IDependency).IsInterServerDependency;
				}
				return false;
			}
		}

		public bool HasSourceSysObjectID
		{
			get
			{
				if (Source != null)
				{
					return Source.HasSysObjectID;
				}
				return false;
			}
		}

		public int SourceSysObjectID
		{
			get
			{
				if (Source == null)
				{
					return 0;
				}
				return Source.SysObjectID;
			}
		}

		/// <summary>
		/// True whenever the endpoint object exists, even if its own ID is 0.
		/// </summary>
		public bool HasSourceDependencyViewerID => Source != null;

		public bool HasTargetDependencyViewerID => Target != null;

		public long SourceDependencyViewerID
		{
			get
			{
				if (Source == null)
				{
					return 0L;
				}
				return Source.DependencyViewerID;
			}
		}

		public global::Dependencies.ObjectName TargetName
		{
			get
			{
				if (Target == null)
				{
					return null;
				}
				return Target.QualifiedName;
			}
		}

		private DependencyProxy(global::Dependencies.IHasDependencyId real, global::Dependencies.IDependencyObject sourceProxy, global::Dependencies.IDependencyObject targetProxy)
		{
			this.real = real;
			Source = sourceProxy;
			Target = targetProxy;
		}

		public static DependencyProxy Create(global::Dependencies.IHasDependencyId real, global::Dependencies.IDependencyObject sourceProxy, global::Dependencies.IDependencyObject targetProxy)
		{
			return new DependencyProxy(real, sourceProxy, targetProxy);
		}

		private static string NameOrEmpty(global::Dependencies.ObjectName objectName)
		{
			if (objectName != null)
			{
				return objectName.Name;
			}
			return string.Empty;
		}

		private void OnSourceResolved()
		{
			if (sourceResolved != null)
			{
				sourceResolved(this, global::System.EventArgs.Empty);
			}
		}

		private void OnTargetResolved()
		{
			if (targetResolved != null)
			{
				targetResolved(this, global::System.EventArgs.Empty);
			}
		}

		public void ClearEndpoints()
		{
			Source = null;
			Target = null;
		}

		public override string ToString()
		{
			// Fall back to the type name unless both endpoints and both server-qualified names are
			// present.
			if (Source != null && Target != null && Source.ServerQualifiedName != null && Target.ServerQualifiedName != null)
			{
				return $"{Source.ServerQualifiedName} -> {Target.ServerQualifiedName}";
			}
			return base.ToString();
		}

		public int CompareTo(global::Dependencies.IDependency other)
		{
			// Orders by concatenated short names, so "ab"+"c" and "a"+"bc" compare equal. Null
			// names count as empty. Throws if other is null.
			return (NameOrEmpty(SourceName) + NameOrEmpty(TargetName)).CompareTo(NameOrEmpty(other.SourceName) + NameOrEmpty(other.TargetName));
		}

		public int CompareTo(object o)
		{
			// A non-IDependency argument becomes null and then throws inside CompareTo, instead of
			// returning a nonzero value.
			global::Dependencies.IDependency dependency = o as global::Dependencies.IDependency;
			return CompareTo(dependency);
		}

		internal void AppendDebugInfo(global::System.Text.StringBuilder builder)
		{
			// Unlike DebugName, this does no null checks. Both endpoints and Real must be set, or
			// it throws.
			DatabaseObjectProxy sourceProxy = (DatabaseObjectProxy)Source;
			DatabaseObjectProxy targetProxy = (DatabaseObjectProxy)Target;
			builder.AppendFormat("Dependency Proxy #{0} for {1}, ID #{2}\r\n", DependencyViewerID, Real.GetType(), Real.DependencyViewerID);
			builder.AppendFormat("    from {0} to {1}\r\n", sourceProxy.DebugName, targetProxy.DebugName);
		}
	}
}
