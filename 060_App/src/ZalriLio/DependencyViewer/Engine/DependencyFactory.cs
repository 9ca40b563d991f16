/*
 * Creates and caches dependency objects for one database, so that a pair of endpoints maps to a
 * single instance. Three hash tables index the same dependencies: by source and target object ids,
 * by the endpoint object pair, and by DependencyViewerID. A dependency made from ids alone is not
 * put in the endpoint table at first; instead the factory subscribes to its SourceResolved and
 * TargetResolved events and adds it once both ends are resolved. Register and Unregister keep the
 * tables in step for dependencies created elsewhere.
 */
using System;
using System.Collections;
using ZalriLio.DependencyViewer.Engine;
using Dependencies;
namespace ZalriLio.DependencyViewer.Engine
{
	internal class DependencyFactory : IDependencyFinder
	{
		private readonly IDictionary byIds;
		private readonly IDictionary byEndpoints;
		private readonly IDictionary byViewerId;
		private readonly DefaultDatabase database;
		/// <summary>
		/// Each handler is created once and kept, so the same delegate instance that is subscribed
		/// can later be removed with -=.
		/// </summary>
		private readonly EventHandler sourceResolvedHandler;
		private readonly EventHandler targetResolvedHandler;
		internal DependencyFactory(DefaultDatabase owner)
		{
			this.database = owner;
			this.byIds = new Hashtable();
			this.byEndpoints = new Hashtable();
			this.byViewerId = new Hashtable();
			this.sourceResolvedHandler = new EventHandler(this.OnSourceResolved);
			this.targetResolvedHandler = new EventHandler(this.OnTargetResolved);
		}
		/// <summary>
		/// Hashtable returns null for a missing key, so an unknown id yields null rather than
		/// throwing.
		/// </summary>
		public IDependency GetDependencyById(long id)
		{
			return this.byViewerId[id] as IDependency;
		}
		/// <summary>
		/// A dependency built from ids goes only into the id and viewer-id tables here; the
		/// endpoint table is filled later by the resolved-event handlers.
		/// </summary>
		public IDependency GetOrCreateByIds(int fromId, int toId)
		{
			DependencyIdKey key = this.CreateIdKey(fromId, toId);
			IDependency dependency = this.byIds[key] as IDependency;
			if (dependency == null) {
				dependency = new Dependency(this.database, fromId, toId);
				this.byIds[key] = dependency;
				this.byViewerId[dependency.DependencyViewerID] = dependency;
				dependency.SourceResolved += this.sourceResolvedHandler;
				dependency.TargetResolved += this.targetResolvedHandler;
			}
			return dependency;
		}
		public IDependency GetOrCreateByEndpoints(IDependencyObject source, IDependencyObject target)
		{
			// The key constructor throws ArgumentNullException if either endpoint is null.
			EndpointPairKey key = new EndpointPairKey(source, target);
			IDependency dependency = this.byEndpoints[key] as IDependency;
			if (dependency == null) {
				DependencyIdKey idKey = null;
				// The id table is consulted only when both objects carry ids from this factory's
				// database and the source id is nonzero; otherwise a new dependency is built even
				// if one created from ids already exists.
				if (source.HasSysObjectID && target.HasSysObjectID && source.Database == this.database && target.Database == this.database && source.SysObjectID != 0) {
					idKey = this.CreateIdKey(source.SysObjectID, target.SysObjectID);
					dependency = this.byIds[idKey] as IDependency;
				}
				if (dependency == null) {
					dependency = new Dependency(this.database, source, target);
					this.byEndpoints[key] = dependency;
					if (idKey != null) {
						this.byIds[idKey] = dependency;
					}
					this.byViewerId[dependency.DependencyViewerID] = dependency;
				} else {
					// An existing dependency found by id gets these objects for any end it has not
					// resolved yet, and it is returned without being added under the endpoint key
					// here.
					if (!dependency.IsSourceResolved) {
						(dependency as Dependency).SetSource(source);
					}
					if (!dependency.IsTargetResolved) {
						(dependency as Dependency).SetTarget(target);
					}
				}
			}
			return dependency;
		}
		internal void Unregister(IDependency dependency)
		{
			// Both endpoints must be non-null, because they are dereferenced below and the
			// endpoint key rejects null.
			IDependencyObject source = dependency.Source;
			IDependencyObject target = dependency.Target;
			// The id key is removed under the same database and id conditions used for lookup,
			// except that a zero source id is not excluded here.
			if (source.HasSysObjectID && target.HasSysObjectID && source.Database == this.database && target.Database == this.database) {
				this.byIds.Remove(this.CreateIdKey(source.SysObjectID, target.SysObjectID));
			}
			this.byEndpoints.Remove(new EndpointPairKey(source, target));
			this.byViewerId.Remove(dependency.DependencyViewerID);
		}
		internal void Register(IDependency dependency)
		{
			// Each table gets an entry only when the dependency has the data for that key, so a
			// partly known dependency may be reachable by viewer id alone.
			if (dependency.HasSourceSysObjectID) {
				int sourceId = dependency.SourceSysObjectID;
				if (dependency.HasTargetSysObjectID) {
					this.byIds[this.CreateIdKey(sourceId, dependency.TargetSysObjectID)] = dependency;
				}
			}
			IDependencyObject source = dependency.Source;
			if (source != null) {
				IDependencyObject target = dependency.Target;
				if (target != null) {
					this.byEndpoints[new EndpointPairKey(source, target)] = dependency;
				}
			}
			// Handlers are attached only for ends that are not yet resolved.
			if (!dependency.IsSourceResolved) {
				dependency.SourceResolved += this.sourceResolvedHandler;
			}
			if (!dependency.IsTargetResolved) {
				dependency.TargetResolved += this.targetResolvedHandler;
			}
			this.byViewerId[dependency.DependencyViewerID] = dependency;
		}
		private DependencyIdKey CreateIdKey(int fromId, int toId)
		{
			return new DependencyIdKey(fromId, toId);
		}
		private void RegisterEndpointsIfResolved(IDependency dependency)
		{
			if (!dependency.IsFullyResolved) {
				return;
			}
			// An existing entry for the same pair is kept, so the first dependency indexed for two
			// objects stays the one that GetOrCreateByEndpoints returns.
			EndpointPairKey key = new EndpointPairKey(dependency.Source, dependency.Target);
			if (!this.byEndpoints.Contains(key)) {
				this.byEndpoints[key] = dependency;
			}
		}
		private void OnSourceResolved(object sender, EventArgs e)
		{
			IDependency dependency = sender as IDependency;
			if (dependency == null) {
				return;
			}
			// Unsubscribing first makes each handler run at most once per dependency; whichever of
			// the two events arrives last finds the dependency fully resolved and indexes it.
			dependency.SourceResolved -= this.sourceResolvedHandler;
			this.RegisterEndpointsIfResolved(dependency);
		}
		private void OnTargetResolved(object sender, EventArgs e)
		{
			IDependency dependency = sender as IDependency;
			if (dependency == null) {
				return;
			}
			dependency.TargetResolved -= this.targetResolvedHandler;
			this.RegisterEndpointsIfResolved(dependency);
		}
		/// <summary>
		/// Equality needs both ids to match in order, but the XOR hash ignores order: (3, 5) and
		/// (5, 3) both hash to 6 and are told apart only by Equals.
		/// </summary>
		private class DependencyIdKey
		{
			private readonly int fromId;
			private readonly int toId;
			internal DependencyIdKey(int fromID, int toID)
			{
				this.fromId = fromID;
				this.toId = toID;
			}
			internal int FromID
			{
				get
				{
					return this.fromId;
				}
			}
			internal int ToID
			{
				get
				{
					return this.toId;
				}
			}
			public override bool Equals(object @object)
			{
				DependencyIdKey other = @object as DependencyIdKey;
				if (other == null) {
					return false;
				}
				return this.FromID == other.FromID && this.ToID == other.ToID;
			}
			public override int GetHashCode()
			{
				return this.FromID ^ this.ToID;
			}
		}
		private class EndpointPairKey
		{
			private readonly IDependencyObject source;
			private readonly IDependencyObject target;
			internal EndpointPairKey(IDependencyObject source, IDependencyObject target)
			{
				if (source == null) {
					throw new ArgumentNullException("source");
				}
				if (target == null) {
					throw new ArgumentNullException("target");
				}
				this.source = source;
				this.target = target;
			}
			internal IDependencyObject Source
			{
				get
				{
					return this.source;
				}
			}
			internal IDependencyObject Target
			{
				get
				{
					return this.target;
				}
			}
			public override bool Equals(object @object)
			{
				EndpointPairKey other = @object as EndpointPairKey;
				if (other == null) {
					return false;
				}
				// Endpoints are compared by reference and in order, so a reversed pair is a
				// different key.
				return this.Source == other.Source && this.Target == other.Target;
			}
			public override int GetHashCode()
			{
				return this.Source.GetHashCode() ^ this.Target.GetHashCode();
			}
		}
	}
}
