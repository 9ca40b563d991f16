/*
 * Layers a second accessor over a data provider registered on a graph under a key. Attach takes
 * over the key's registration and Detach gives it back. Reads through the wrapper prefer the
 * wrapping accessor's value and fall back to the original provider. When the wrapping accessor can
 * also store values, an extra map view is available that reads the other way round and writes only
 * into the wrapping accessor. Dispose detaches and then hands the wrapping store back to the
 * graph.
 */
using System;
using GraphAlgorithms;

namespace Algorithms
{
	internal class ProviderWrapper : ITypedAccessor
	{
		/// <summary>
		/// The provider found under the key at Attach time, or null if none was registered.
		/// </summary>
		private ITypedAccessor wrappedProvider;

		private object dataProviderKey;

		private Graph2 graph;

		private ITypedAccessor wrappingProvider;

		private IBackingMap dataMapView;

		/// <summary>
		/// Throws unless the wrapping accessor implements IPropertySetter, because only then is the
		/// view created.
		/// </summary>
		public virtual IBackingMap DataMapView
		{
			get
			{
				if (dataMapView == null)
				{
					throw new InvalidOperationException("wrapper must be of type DataAcceptor");
				}
				return dataMapView;
			}
		}

		/// <summary>
		/// Nothing is registered on a graph and dataProviderKey stays null, so Detach and Dispose
		/// throw InvalidOperationException.
		/// </summary>
		public ProviderWrapper(ITypedAccessor wrapper, ITypedAccessor provider)
		{
			wrappedProvider = provider;
			wrappingProvider = wrapper;
			InitDataMapView(wrapper);
		}

		public ProviderWrapper(ITypedAccessor wrapper, Graph2 graph, object dataProviderKey)
		{
			// Must be set before Attach, which registers this accessor directly when the key has
			// no provider yet.
			wrappingProvider = wrapper;
			Attach(graph, dataProviderKey);
			InitDataMapView(wrapper);
		}

		private void InitDataMapView(ITypedAccessor wrapper)
		{
			if (wrapper is IPropertySetter)
			{
				dataMapView = new MapView(this);
			}
		}

		/// <summary>
		/// The wrapping accessor is a fresh edge map from the graph.
		/// </summary>
		public static ProviderWrapper CreateForProvider(Graph2 graph, object key)
		{
			return new ProviderWrapper((ITypedAccessor)graph.CreateEdgeMap(), graph, key);
		}

		/// <summary>
		/// The wrapping accessor is a fresh node map from the graph.
		/// </summary>
		public static ProviderWrapper CreateForView(Graph2 graph, object key)
		{
			return new ProviderWrapper((ITypedAccessor)graph.CreateNodeMap(), graph, key);
		}

		public virtual void Attach(Graph2 graph, object key)
		{
			if (key == null)
			{
				throw new ArgumentException("Key must be non-null!");
			}
			// Example: if provider P is under key K, the graph afterwards returns this wrapper for
			// K and P stays reachable as wrappedProvider; if K is empty, the graph returns the
			// wrapping accessor itself and wrappedProvider is null.
			wrappedProvider = (ITypedAccessor)graph.GetDataProvider(key);
			dataProviderKey = key;
			this.graph = graph;
			if (wrappedProvider != null)
			{
				graph.RemoveDataProvider(key);
				graph.SetDataProvider(key, this);
			}
			else
			{
				graph.SetDataProvider(key, wrappingProvider);
			}
		}

		public virtual void Detach()
		{
			if (dataProviderKey == null)
			{
				throw new InvalidOperationException("Provider must have been wrapped previously!");
			}
			// Whatever now sits under the key is removed, whether it is this wrapper or the
			// wrapping accessor; the key is left empty unless an original provider existed.
			ITypedAccessor current = (ITypedAccessor)graph.GetDataProvider(dataProviderKey);
			if (current != null)
			{
				graph.RemoveDataProvider(dataProviderKey);
			}
			if (wrappedProvider != null)
			{
				graph.SetDataProvider(dataProviderKey, wrappedProvider);
			}
		}

		public virtual object GetValue(object item)
		{
			// A null from the wrapping accessor counts as "no value", so the original provider's
			// value shows through; a stored null cannot hide it.
			object obj = wrappingProvider.GetValue(item);
			if (obj != null)
			{
				return obj;
			}
			if (wrappedProvider != null)
			{
				return wrappedProvider.GetValue(item);
			}
			return null;
		}

		/// <summary>
		/// Only object values are served; the typed getters always throw.
		/// </summary>
		public virtual bool GetBoolValue(object item)
		{
			throw new NotSupportedException("Object supported only!");
		}

		public virtual double GetDoubleValue(object item)
		{
			throw new NotSupportedException("Object supported only!");
		}

		public virtual int GetIntValue(object item)
		{
			throw new NotSupportedException("Object supported only!");
		}

		public virtual ITypedAccessor WrappedProvider => wrappedProvider;

		public virtual ITypedAccessor WrappingProvider => wrappingProvider;

		public virtual void Dispose()
		{
			// Runs before graph is cleared, since Detach needs the graph to restore the original
			// provider.
			Detach();
			if (wrappingProvider is IMutableStore)
			{
				graph.RegisterNodeMap((IMutableStore)(object)wrappingProvider);
			}
			if (wrappingProvider is IMutablePropertyStore)
			{
				graph.RegisterEdgeMap((IMutablePropertyStore)(object)wrappingProvider);
			}
			wrappingProvider = null;
			wrappedProvider = null;
			graph = null;
		}

		private sealed class MapView : IBackingMap
		{
			private readonly ProviderWrapper owner;

			public MapView(ProviderWrapper owner)
			{
				this.owner = owner;
			}

			public object GetValue(object item)
			{
				// Unlike the wrapper's own GetValue, the original provider wins here and the
				// wrapping accessor is only the fallback.
				ITypedAccessor wrapped = owner.wrappedProvider;
				if (wrapped != null)
				{
					object obj = wrapped.GetValue(item);
					if (obj != null)
					{
						return obj;
					}
				}
				return owner.wrappingProvider.GetValue(item);
			}

			public int GetIntValue(object item)
			{
				throw new InvalidOperationException("Only get(Object) may be used");
			}

			public double GetDoubleValue(object item)
			{
				throw new InvalidOperationException("Only get(Object) may be used");
			}

			public bool GetBoolValue(object item)
			{
				throw new InvalidOperationException("Only get(Object) may be used");
			}

			/// <summary>
			/// The cast holds because this view is only created when the wrapping accessor is an
			/// IPropertySetter.
			/// </summary>
			public void SetObject(object item, object value)
			{
				((IPropertySetter)owner.wrappingProvider).SetValue(item, value);
			}

			public void SetInt(object item, int value)
			{
				throw new InvalidOperationException("Only set(Object) may be used");
			}

			public void SetDouble(object item, double value)
			{
				throw new InvalidOperationException("Only set(Object) may be used");
			}

			public void SetBool(object item, bool value)
			{
				throw new InvalidOperationException("Only set(Object) may be used");
			}
		}
	}
}
