/*
 * Builds read-only ITypedAccessor objects that answer typed lookups per edge or vertex. The array
 * providers cast the item to Edge or Vertex and use its Index into whichever of four arrays was
 * passed; the others are null. ConstantProvider gives the same value for every item,
 * EndpointProvider reads an edge's source or target through another accessor, and NegatedProvider
 * inverts a wrapped accessor's booleans. They compose, so SourceEndpoint(VertexDoubles(w)) yields
 * w[4] for an edge whose source has Index 4.
 */
using GraphAlgorithms;
using GraphLayout;
using System;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591

namespace Algorithms
{
	internal class ProviderFactory
	{
		public static ITypedAccessor EdgeDoubles(double[] doubleValues)
		{
			// Only the double array is set, so the int, bool and object getters of this provider
			// throw NullReferenceException.
			return new EdgeArrayProvider(doubleValues, null, null, null);
		}
		public static ITypedAccessor EdgeInts(int[] intValues)
		{
			return new EdgeArrayProvider(null, intValues, null, null);
		}
		public static ITypedAccessor EdgeBools(bool[] boolValues)
		{
			return new EdgeArrayProvider(null, null, boolValues, null);
		}
		public static ITypedAccessor EdgeObjects(object[] objectValues)
		{
			return new EdgeArrayProvider(null, null, null, objectValues);
		}
		public static ITypedAccessor EdgeArrays(double[] doubleValues, int[] intValues, bool[] boolValues, object[] objectValues)
		{
			return new EdgeArrayProvider(doubleValues, intValues, boolValues, objectValues);
		}
		
		public static ITypedAccessor VertexDoubles(double[] doubleValues)
		{
			// Vertex counterparts of the edge factories: the same array layout, indexed by
			// Vertex.Index.
			return new VertexArrayProvider(doubleValues, null, null, null);
		}
		public static ITypedAccessor VertexInts(int[] intValues)
		{
			return new VertexArrayProvider(null, intValues, null, null);
		}
		public static ITypedAccessor VertexBools(bool[] boolValues)
		{
			return new VertexArrayProvider(null, null, boolValues, null);
		}
		public static ITypedAccessor VertexObjects(object[] objectValues)
		{
			return new VertexArrayProvider(null, null, null, objectValues);
		}
		public static ITypedAccessor VertexArrays(double[] doubleValues, int[] intValues, bool[] boolValues, object[] objectValues)
		{
			return new VertexArrayProvider(doubleValues, intValues, boolValues, objectValues);
		}
		public static ITypedAccessor Constant(object value)
		{
			// Every item, edge or vertex, reads as this one value.
			return new ConstantProvider(value);
		}

		public static ITypedAccessor SourceEndpoint(ITypedAccessor accessor)
		{
			return new EndpointProvider(accessor, true);
		}
		public static ITypedAccessor TargetEndpoint(ITypedAccessor accessor)
		{
			return new EndpointProvider(accessor, false);
		}

		public static ITypedAccessor Negated(ITypedAccessor accessor)
		{
			return new NegatedProvider(accessor);
		}

		internal class EdgeArrayProvider : ITypedAccessor
		{
			internal EdgeArrayProvider(double[] doubleValues, int[] intValues, bool[] boolValues, object[] objectValues)
			{
				// The arrays are stored as given, not copied, so later writes by the caller show
				// up in reads.
				this.doubleValues = doubleValues;
				this.intValues = intValues;
				this.boolValues = boolValues;
				this.objectValues = objectValues;
			}

			public virtual double GetDoubleValue(object item)
			{
				// The item must be an Edge whose Index lies within the array, or the cast or the
				// indexer throws.
				return this.doubleValues[((Edge) item).Index];
			}

			public virtual int GetIntValue(object item)
			{
				return this.intValues[((Edge) item).Index];
			}

			public virtual bool GetBoolValue(object item)
			{
				return this.boolValues[((Edge) item).Index];
			}

			public virtual object GetValue(object item)
			{
				return this.objectValues[((Edge) item).Index];
			}
			internal double[] doubleValues;
			internal int[] intValues;
			internal bool[] boolValues;
			internal object[] objectValues;
		}

		internal class ConstantProvider : DataProviderBase2
		{
			internal ConstantProvider(Object value)
			{
				this.value = value;
			}
			public override System.Object GetValue(object item)
			{
				return this.value;
			}
			public override double GetDoubleValue(object item)
			{
				// The value must implement IConvertible or the cast throws InvalidCastException.
				return UtilityHelpers.ConvertToDouble((IConvertible)value);
			}
			public override int GetIntValue(object item)
			{
				return UtilityHelpers.ConvertToInt32((IConvertible)value);
			}
			public override bool GetBoolValue(object item)
			{
				// Unboxing through bool? lets only a boxed bool or null past the cast; a boxed int
				// 1 throws InvalidCastException, although the int and double getters accept it.
				return UtilityHelpers.ConvertToBoolean((IConvertible)(bool?)value);
			}

			object value;
		}

		internal class VertexArrayProvider : ITypedAccessor
		{
			internal VertexArrayProvider(double[] doubleValues, int[] intValues, bool[] boolValues, object[] objectValues)
			{
				this.doubleValues = doubleValues;
				this.intValues = intValues;
				this.boolValues = boolValues;
				this.objectValues = objectValues;
			}

			public virtual double GetDoubleValue(object item)
			{
				// Same lookup as the edge provider, keyed by the vertex's Index.
				return this.doubleValues[((Vertex) item).Index];
			}

			public virtual int GetIntValue(object item)
			{
				return this.intValues[((Vertex) item).Index];
			}

			public virtual bool GetBoolValue(object item)
			{
				return this.boolValues[((Vertex) item).Index];
			}

			public virtual object GetValue(object item)
			{
				return this.objectValues[((Vertex) item).Index];
			}
			internal double[] doubleValues;
			internal int[] intValues;
			internal bool[] boolValues;
			internal object[] objectValues;
		}

		internal class NegatedProvider : DataProviderBase2
		{
			internal NegatedProvider(ITypedAccessor accessor)
			{
				this.accessor = accessor;
			}
			/// <summary>
			/// Only the boolean read is inverted and forwarded; for example, a wrapped true reads
			/// as false.
			/// </summary>
			public override bool GetBoolValue(object item)
			{
				return !accessor.GetBoolValue(item);
			}
			internal ITypedAccessor accessor;
		}

		internal class EndpointProvider : ITypedAccessor
		{
			public virtual object GetValue(object item)
			{
				// The item must be an Edge; useSource picks which endpoint is handed to the
				// wrapped accessor, which therefore has to accept vertices.
				return this.accessor.GetValue(
							 this.useSource ? ((Edge) item).Source :
							 ((Edge) item).Target);
			}
			public virtual bool GetBoolValue(object item)
			{
				return this.accessor.GetBoolValue(
							 this.useSource ? ((Edge) item).Source :
							 ((Edge) item).Target);
			}
			public virtual int GetIntValue(object item)
			{
				return this.accessor.GetIntValue(
							 this.useSource ? ((Edge) item).Source :
							 ((Edge) item).Target);
			}
			public virtual double GetDoubleValue(object item)
			{
				return this.accessor.GetDoubleValue(
							 this.useSource ? ((Edge) item).Source :
							 ((Edge) item).Target);
			}

			internal EndpointProvider(ITypedAccessor accessor, bool useSource)
			{
				this.accessor = accessor;
				// True for SourceEndpoint, false for TargetEndpoint.
				this.useSource = useSource;
			}

			internal
			ITypedAccessor accessor;
			internal bool useSource;
		}
	}
}
