namespace Algorithms
{
	#region Using directives

	using System;

	#endregion

	/// <summary>
	/// A collection of <see cref="GraphAlgorithms.IMutableStore">Maps</see> with frequently used properties.
	/// </summary>
	internal class MapFactory
	{

		#region Node Maps
		
		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutableStore">Map</see> built from the
		/// given array of double values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Vertex.Index">Index</see> of the map's
		/// nodes.
		/// </remarks> 
		public static GraphAlgorithms.IMutableStore NodeMapFromDoubles(double[] doubleValues)
		{
			// The array is kept by reference, not copied, so writes through the map change the
			// caller's array and the reverse. The other three value kinds stay null.
			return new MapFactory.NodeArrayMap(doubleValues, null, null, null);
		}
		
		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutableStore">Map</see> built from the
		/// given array of int values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Vertex.Index">Index</see> of the map's
		/// nodes.
		/// </remarks> 
		public static GraphAlgorithms.IMutableStore NodeMapFromInts(int[] intValues)
		{
			return new MapFactory.NodeArrayMap(null, intValues, null, null);
		}

		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutableStore">Map</see> built from the
		/// given array of bool values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Vertex.Index">Index</see> of the map's
		/// nodes.
		/// </remarks> 
		public static GraphAlgorithms.IMutableStore NodeMapFromBools(bool[] boolValues)
		{
			return new MapFactory.NodeArrayMap(null, null, boolValues, null);
		}

		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutableStore">Map</see> built from the
		/// given array of object values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Vertex.Index">Index</see> of the map's
		/// nodes.
		/// </remarks> 
		public static GraphAlgorithms.IMutableStore NodeMapFromObjects(object[] objectValues)
		{
			return new MapFactory.NodeArrayMap(null, null, null, objectValues);
		}

		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutableStore">Map</see> built from the
		/// given arrays of values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Vertex.Index">Index</see> of the map's
		/// nodes.
		/// </remarks> 
		public static GraphAlgorithms.IMutableStore NodeMapFromArrays(double[] doubleValues, int[] intValues, bool[] boolValues, object[] objectValues)
		{
			// Each array must be at least as long as the largest node Index that will be looked
			// up. An index past the end throws IndexOutOfRangeException, which no catch here turns
			// into an ArgumentException.
			return new MapFactory.NodeArrayMap(doubleValues, intValues, boolValues, objectValues);
		}
		#endregion

		#region Edge Maps
		
		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutablePropertyStore">Map</see> built from the
		/// given array of double values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Edge.Index">Index</see> of the map's
		/// edges.
		/// </remarks> 
		public static GraphAlgorithms.IMutablePropertyStore EdgeMapFromDoubles(double[] doubleValues)
		{
			return new MapFactory.EdgeArrayMap(doubleValues, null, null, null);
		}
		
		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutablePropertyStore">Map</see> built from the
		/// given array of int values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Edge.Index">Index</see> of the map's
		/// edges.
		/// </remarks> 
		public static GraphAlgorithms.IMutablePropertyStore EdgeMapFromInts(int[] intValues)
		{
			return new MapFactory.EdgeArrayMap(null, intValues, null, null);
		}

		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutablePropertyStore">Map</see> built from the
		/// given array of bool values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Edge.Index">Index</see> of the map's
		/// edges.
		/// </remarks> 
		public static GraphAlgorithms.IMutablePropertyStore EdgeMapFromBools(bool[] boolValues)
		{
			return new MapFactory.EdgeArrayMap(null, null, boolValues, null);
		}

		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutablePropertyStore">Map</see> built from the
		/// given array of object values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Edge.Index">Index</see> of the map's
		/// edges.
		/// </remarks> 
		public static GraphAlgorithms.IMutablePropertyStore EdgeMapFromObjects(object[] objectValues)
		{
			return new MapFactory.EdgeArrayMap(null, null, null, objectValues);
		}

		/// <summary>
		/// Returns a new <see cref="GraphAlgorithms.IMutablePropertyStore">Map</see> built from the
		/// given arrays of values.
		/// </summary>
		/// <remarks>
		/// The array index corresponds to the <see cref="GraphAlgorithms.Edge.Index">Index</see> of the map's
		/// edges.
		/// </remarks> 
		public static GraphAlgorithms.IMutablePropertyStore EdgeMapFromArrays(double[] doubleValues, int[] intValues, bool[] boolValues,  object[] objectValues)
		{
			// Edge counterpart of NodeMapFromArrays: arrays are indexed by Edge.Index and shared
			// with the caller, not copied.
			return new MapFactory.EdgeArrayMap(doubleValues, intValues, boolValues,  objectValues);
		}
		#endregion

		#region Map-Adaptors

		/// <summary>
		/// Returns a basic node <see cref="GraphAlgorithms.IMutableStore">Map</see> implementation.
		/// </summary>
		/// <remarks>
		/// The underlying map is a <see cref="GraphLayout.HashMap"/>.
		/// </remarks>
		public static GraphAlgorithms.IMutableStore CreateDefaultNodeMap()
		{
            // A fresh HashMap per call, so two maps created here never share values.
            return new MapFactory.MapAdapter(new GraphLayout.HashMap());
		}

		/// <summary>
		/// Returns a node <see cref="GraphAlgorithms.IMutableStore">Map</see> implementation
		/// based on <see cref="zaldaNia.yFiles.Util.IMap"/>.
		/// </summary>
		public static GraphAlgorithms.IMutableStore AdaptNodeMap(zaldaNia.yFiles.Util.IMap map)
		{
			return new MapFactory.MapAdapter(map);
		}

		/// <summary>
		/// Returns a basic edge <see cref="GraphAlgorithms.IMutablePropertyStore">Map</see> implementation.
		/// </summary>
		/// <remarks>
		/// The underlying map is a <see cref="GraphLayout.HashMap"/>.
		/// </remarks>
		public static GraphAlgorithms.IMutablePropertyStore CreateDefaultWritableNodeMap()
		{
            // Despite the name, this returns the same HashMap-backed adapter as
            // CreateDefaultNodeMap. One adapter class serves node and edge keys alike.
            return new MapFactory.MapAdapter(new GraphLayout.HashMap());
		}

		/// <summary>
		/// Returns an edge <see cref="GraphAlgorithms.IMutablePropertyStore">Map</see> implementation
		/// based on <see cref="zaldaNia.yFiles.Util.IMap"/>.
		/// </summary>
		public static GraphAlgorithms.IMutablePropertyStore AdaptWritableNodeMap(zaldaNia.yFiles.Util.IMap map)
		{
			return new MapFactory.MapAdapter(map);
		}

		/// <summary>
		/// Adapts a new <code>IMap</code> to a Mapper of type <see cref="GraphAlgorithms.IBackingMap"/>.
		/// </summary>
		public static GraphAlgorithms.IBackingMap CreateDefaultMap()
		{
			// Used as the backing store for the Default*Map classes, which keep their versioned
			// entries in it.
			return AdaptMap(new GraphLayout.HashMap());
		}

		/// <summary>
		/// Adapts a <code>IMap</code> to a Mapper of type <see cref="GraphAlgorithms.IBackingMap"/>.
		/// </summary>
		public static GraphAlgorithms.IBackingMap AdaptMap(zaldaNia.yFiles.Util.IMap map)
		{
			return new MapFactory.MapAdapter(map);
		}
		#endregion

		#region Inner classes with Maps implementations

	    /// <summary>
	    /// Node map implementation that uses predefined arrays 
	    /// as backing data for its values.
	    /// </summary>
	    internal sealed class NodeArrayMap : GraphAlgorithms.IMutableStore
		{
			/// <summary>
			/// Any of these four may be null when the map was built for a single value kind.
			/// </summary>
			internal double[] DoubleValues;
			internal int[] IntValues;
			internal bool[] BoolValues;
			internal object[] ObjectValues;

			internal NodeArrayMap(double[] doubleValues, int[] intValues, bool[] boolValues, object[] objectValues)
			{
				DoubleValues = doubleValues;
				IntValues = intValues;
				BoolValues = boolValues;
				ObjectValues = objectValues;
			}

			#region Maps implementation
			/// <summary>
			/// Gets the image of a Node for the contained Object
			/// </summary>
			/// <returns> The value stored at the node's index</returns>
			/// <exception cref="ArgumentException">if argument is no Node or null.</exception>      
			public object GetValue(object key)
			{
				try
				{
					// A key that is not a Vertex fails this cast with InvalidCastException, which
					// is rethrown below as ArgumentException.
					return ((object[]) this.ObjectValues)[((GraphAlgorithms.Vertex)key).Index];
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Argument must be of type Node.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Argument must be non-null.");
					if (key is GraphAlgorithms.Vertex && ((GraphAlgorithms.Vertex)key).Graph == null)
						throw new ArgumentException("Argument is not in graph");
					throw new NotSupportedException("Cannot get Object from this type of Map!");
				}
			}

			/// <summary>
			/// Gets the image of a Node for the contained double
			/// </summary>
			/// <returns> The value stored at the node's index</returns>
			/// <exception cref="ArgumentException">if argument is no Node or null.</exception>      
			public double GetDoubleValue(object key)
			{
				try
				{
					return ((double[]) this.DoubleValues)[((GraphAlgorithms.Vertex)key).Index];
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Argument must be of type Node.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Argument must be non-null.");
					if (key is GraphAlgorithms.Vertex && ((GraphAlgorithms.Vertex)key).Graph == null)
						throw new ArgumentException("Argument is not in graph");
					throw new NotSupportedException("Cannot get double from this type of Map!");
				}
			}
	
			/// <summary>
			/// Gets the image of a Node for the contained int
			/// </summary>
			/// <returns> The value stored at the node's index</returns>
			/// <exception cref="ArgumentException">if argument is no Node or null.</exception>      
			public int GetIntValue(object key)
			{
				try
				{
					return ((int[]) this.IntValues)[((GraphAlgorithms.Vertex)key).Index];
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Argument must be of type Node.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Argument must be non-null.");
					if (key is GraphAlgorithms.Vertex && ((GraphAlgorithms.Vertex)key).Graph == null)
						throw new ArgumentException("Argument is not in graph");
					throw new NotSupportedException("Cannot get int from this type of Map!");
				}
			}
			
			/// <summary>
			/// Gets the image of a Node for the contained bool
			/// </summary>
			/// <returns> The value stored at the node's index</returns>
			/// <exception cref="ArgumentException">if argument is no Node or null.</exception>      
			public bool GetBoolValue(object key)
			{
				try
				{
					return ((bool[]) this.BoolValues)[((GraphAlgorithms.Vertex)key).Index];
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Argument must be of type Node.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Argument must be non-null.");
					if (key is GraphAlgorithms.Vertex && ((GraphAlgorithms.Vertex)key).Graph == null)
						throw new ArgumentException("Argument is not in graph");
					throw new NotSupportedException("Cannot get boolean from this type of Map!");
				}
			}
			
			/// <summary>
			/// Sets the image of a Node for the contained Object
			/// </summary>
			/// <exception cref="ArgumentException">if argument is no Node or null.</exception>      
			public void SetObject(object key, object value)
			{
				try
				{
					((object[]) this.ObjectValues)[((GraphAlgorithms.Vertex)key).Index] = value;
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Key must be of type Node.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Key must be non-null.");
					if (key is GraphAlgorithms.Vertex && ((GraphAlgorithms.Vertex)key).Graph == null)
						throw new ArgumentException("Key is not in graph");
					throw new NotSupportedException("Cannot set Object in this type of Map!");
				}
			}
			
			/// <summary>
			/// Sets the image of a Node for the contained double
			/// </summary>
			/// <exception cref="ArgumentException">if argument is no Node or null.</exception>      
			public void SetDouble(object key, double value)
			{
				try
				{
					((double[]) this.DoubleValues)[((GraphAlgorithms.Vertex)key).Index] = value;
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Key must be of type Node.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Key must be non-null.");
					if (key is GraphAlgorithms.Vertex && ((GraphAlgorithms.Vertex)key).Graph == null)
						throw new ArgumentException("Key is not in graph");
					throw new NotSupportedException("Cannot set double in this type of Map!");
				}
			}
			
			/// <summary>
			/// Sets the image of a Node for the contained int
			/// </summary>
			/// <exception cref="ArgumentException">if argument is no Node or null.</exception>      
			public void SetInt(object key, int value)
			{
				try
				{
					((int[]) this.IntValues)[((GraphAlgorithms.Vertex)key).Index] = value;
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Key must be of type Node.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Key must be non-null.");
					if (key is GraphAlgorithms.Vertex && ((GraphAlgorithms.Vertex)key).Graph == null)
						throw new ArgumentException("Key is not in graph");
					throw new NotSupportedException("Cannot set int in this type of Map!");
				}
			}

			/// <summary>
			/// Sets the image of a Node for the contained bool
			/// </summary>
			/// <exception cref="ArgumentException">if argument is no Node or null.</exception>      
			public void SetBool(object key, bool value)
			{
				try
				{
					((bool[]) this.BoolValues)[((GraphAlgorithms.Vertex)key).Index] = value;
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Key must be of type Node.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Key must be non-null.");
					if (key is GraphAlgorithms.Vertex && ((GraphAlgorithms.Vertex)key).Graph == null)
						throw new ArgumentException("Key is not in graph");
					throw new NotSupportedException("Cannot set boolean in this type of Map!");
				}
			}
			
			#endregion
		}
		
		/// <summary>
	    /// Edge map implementation that uses predefined arrays as
	    /// backing data for its values.
	    /// </summary>
	    private sealed class EdgeArrayMap : GraphAlgorithms.IMutablePropertyStore
		{
			/// <summary>
			/// Same layout as NodeArrayMap, but the arrays are indexed by Edge.Index.
			/// </summary>
			internal double[] DoubleValues;
			internal int[] IntValues;
			internal bool[] BoolValues;
			internal object[] ObjectValues;

			internal EdgeArrayMap(double[] doubleValues, int[] intValues, bool[] boolValues, object[] objectValues)
			{
				DoubleValues = doubleValues;
				IntValues = intValues;
				BoolValues = boolValues;
				ObjectValues = objectValues;
			}

			#region Maps implementation
			/// <summary>
			/// Gets the image of an Edge for the contained Object
			/// </summary>
			/// <returns> The value stored at the edge's index</returns>
			/// <exception cref="ArgumentException">if argument is no Edge or null.</exception>      
			public object GetValue(object key)
			{
				try
				{
					// A key that is not an Edge fails this cast and is reported as
					// ArgumentException.
					return ((object[]) this.ObjectValues)[((GraphAlgorithms.Edge)key).Index];
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Argument must be of type Edge.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Argument must be non-null.");
					if (key is GraphAlgorithms.Edge && ((GraphAlgorithms.Edge)key).Graph == null)
						throw new ArgumentException("Argument is not in graph");
					throw new NotSupportedException("Cannot get Object from this type of Map!");
				}
			}

			/// <summary>
			/// Gets the image of an Edge for the contained double
			/// </summary>
			/// <returns> The value stored at the edge's index</returns>
			/// <exception cref="ArgumentException">if argument is no Edge or null.</exception>      
			public double GetDoubleValue(object key)
			{
				try
				{
					return ((double[]) this.DoubleValues)[((GraphAlgorithms.Edge)key).Index];
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Argument must be of type Edge.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Argument must be non-null.");
					if (key is GraphAlgorithms.Edge && ((GraphAlgorithms.Edge)key).Graph == null)
						throw new ArgumentException("Argument is not in graph");
					throw new NotSupportedException("Cannot get double from this type of Map!");
				}
			}
	
			/// <summary>
			/// Gets the image of an Edge for the contained int
			/// </summary>
			/// <returns> The value stored at the edge's index</returns>
			/// <exception cref="ArgumentException">if argument is no Edge or null.</exception>      
			public int GetIntValue(object key)
			{
				try
				{
					return ((int[]) this.IntValues)[((GraphAlgorithms.Edge)key).Index];
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Argument must be of type Edge.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Argument must be non-null.");
					if (key is GraphAlgorithms.Edge && ((GraphAlgorithms.Edge)key).Graph == null)
						throw new ArgumentException("Argument is not in graph");
					throw new NotSupportedException("Cannot get int from this type of Map!");
				}
			}
			
			/// <summary>
			/// Gets the image of an Edge for the contained bool
			/// </summary>
			/// <returns> The value stored at the edge's index</returns>
			/// <exception cref="ArgumentException">if argument is no Edge or null.</exception>      
			public bool GetBoolValue(object key)
			{
				try
				{
					return ((bool[]) this.BoolValues)[((GraphAlgorithms.Edge)key).Index];
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Argument must be of type Edge.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Argument must be non-null.");
					if (key is GraphAlgorithms.Edge && ((GraphAlgorithms.Edge)key).Graph == null)
						throw new ArgumentException("Argument is not in graph");
					throw new NotSupportedException("Cannot get boolean from this type of Map!");
				}
			}
			
			/// <summary>
			/// Sets the image of an Edge for the contained Object
			/// </summary>
			/// <exception cref="ArgumentException">if argument is no Edge or null.</exception>      
			public void SetObject(object key, object value)
			{
				try
				{
					((object[]) this.ObjectValues)[((GraphAlgorithms.Edge)key).Index] = value;
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Key must be of type Edge.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Key must be non-null.");
					if (key is GraphAlgorithms.Edge && ((GraphAlgorithms.Edge)key).Graph == null)
						throw new ArgumentException("Key is not in graph");
					throw new NotSupportedException("Cannot set Object in this type of Map!");
				}
			}
			
			/// <summary>
			/// Sets the image of an Edge for the contained double
			/// </summary>
			/// <exception cref="ArgumentException">if argument is no Edge or null.</exception>      
			public void SetDouble(object key, double value)
			{
				try
				{
					((double[]) this.DoubleValues)[((GraphAlgorithms.Edge)key).Index] = value;
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Key must be of type Edge.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Key must be non-null.");
					if (key is GraphAlgorithms.Edge && ((GraphAlgorithms.Edge)key).Graph == null)
						throw new ArgumentException("Key is not in graph");
					throw new NotSupportedException("Cannot set double in this type of Map!");
				}
			}
			
			/// <summary>
			/// Sets the image of an Edge for the contained int
			/// </summary>
			/// <exception cref="ArgumentException">if argument is no Edge or null.</exception>      
			public void SetInt(object key, int value)
			{
				try
				{
					((int[]) this.IntValues)[((GraphAlgorithms.Edge)key).Index] = value;
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Key must be of type Edge.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Key must be non-null.");
					if (key is GraphAlgorithms.Edge && ((GraphAlgorithms.Edge)key).Graph == null)
						throw new ArgumentException("Key is not in graph");
					throw new NotSupportedException("Cannot set int in this type of Map!");
				}
			}

			/// <summary>
			/// Sets the image of an Edge for the contained bool
			/// </summary>
			/// <exception cref="ArgumentException">if argument is no Edge or null.</exception>      
			public void SetBool(object key, bool value)
			{
				try
				{
					((bool[]) this.BoolValues)[((GraphAlgorithms.Edge)key).Index] = value;
				}
				catch (InvalidCastException)
				{
					throw new ArgumentException("Key must be of type Edge.");
				}
				catch (NullReferenceException)
				{
					if (key == null)
						throw new ArgumentException("Key must be non-null.");
					if (key is GraphAlgorithms.Edge && ((GraphAlgorithms.Edge)key).Graph == null)
						throw new ArgumentException("Key is not in graph");
					throw new NotSupportedException("Cannot set boolean in this type of Map!");
				}
			}			    
			#endregion
		}	
		
		/// <summary>
	    /// Read access to the values of a backing <see cref="zaldaNia.yFiles.Util.IMap"/>.
	    /// </summary>
	    /// <seealso cref="Algorithms.MapFactory.MapAdapter"/>
	    internal class MapValueAdapter : GraphAlgorithms.ITypedAccessor
		{
			/// <summary>
			/// Read by the setters in MapAdapter as well, so reads and writes always go through the
			/// same IMap.
			/// </summary>
			internal zaldaNia.yFiles.Util.IMap Map;

			/// <summary>
		    /// Initializes a new instance of the <see cref="MapValueAdapter"/> class.
		    /// </summary>
		    /// <param name="map">The backing map.</param>
		    internal MapValueAdapter(zaldaNia.yFiles.Util.IMap map)
		    {
			    this.Map = map;
		    }

		    #region IMapper Members

			public virtual object GetValue(object key)
			{
				return Map.Get(key);
			}

			public virtual int GetIntValue(object key)
			{
				object o = Map.Get(key);
				
				// Null is not IConvertible, so a key with no stored value, or one holding a
				// non-convertible object, reads as 0 instead of throwing.
				if (!(o is IConvertible))
				{
					return 0;
				}

				return GraphLayout.UtilityHelpers.ConvertToInt32((IConvertible) o);
			}

			public virtual double GetDoubleValue(object key)
			{
				object o = Map.Get(key);
				
				if (!(o is IConvertible))
				{
					return 0;
				}

				return GraphLayout.UtilityHelpers.ConvertToDouble((IConvertible) o);
			}

			public virtual bool GetBoolValue(object key)
			{
				// Only a boxed true gives true. Null, false, or any other object such as the
				// string "true" all read as false.
				return true.Equals(Map.Get(key));
			}
			#endregion
		}
		
		/// <summary>
	    /// A map implementation that maps nodes or edges to other values.
	    /// </summary>
	    /// <seealso cref="Algorithms.MapFactory.CreateDefaultNodeMap"/>
	    /// <seealso cref="Algorithms.MapFactory.CreateDefaultWritableNodeMap"/>
	    /// <seealso cref="Algorithms.MapFactory.AdaptNodeMap"/>
	    /// <seealso cref="Algorithms.MapFactory.AdaptWritableNodeMap"/>
	    /// <seealso cref="Algorithms.MapFactory.AdaptMap(zaldaNia.yFiles.Util.IMap)"/>
	    internal class MapAdapter : MapFactory.MapValueAdapter, GraphAlgorithms.IMutablePropertyStore, GraphAlgorithms.IMutableStore
		{
		    /// <summary>
		    /// Initializes a new instance of the <see cref="MapAdapter"/> class.
		    /// </summary>
		    /// <param name="map">The backing map.</param>
		    internal MapAdapter(zaldaNia.yFiles.Util.IMap map) : base(map)
		    {}

			#region IMap Members
			  
			public virtual void SetObject(object key, object  value)
			{
				Map.Put(key, value);
			}
    
			public virtual void SetInt(object key, int value)
			{
				Map.Put(key, value);
			}
    
			public virtual void SetDouble(object key, double value)
			{
				Map.Put(key, value);
			}
    
			public virtual void SetBool(object key, bool value)
			{
				// Stores a boxed bool, so GetBoolValue's true.Equals check matches it later.
				Map.Put(key, (value)  ?  true   :   false);
			}
			#endregion
		}

		/// <summary>
		/// A node/edge map implementation that maps nodes/edges to other values 
		/// with fast reinitialization. The values are kept in versioned entries
		/// of a backing map.
		/// </summary>
		/// <remarks>
		/// You can reinitialize the values with SetDefaultValue() such that
		/// all stored entries become outdated at once. Outdated entries
		/// return the <code>defaultValue</code>.
		/// </remarks>
		public sealed class DefaultObjectMap : GraphAlgorithms.IMutablePropertyStore, GraphAlgorithms.IMutableStore
		{
			#region Fields

		    /// <summary>
		    /// Starts at 0, and the constructor's SetDefaultValue call raises it to 1 before any
		    /// entry is written. Each entry records the version it was written under.
		    /// </summary>
		    private int version;
			/// <summary>
			/// Provider and acceptor must reach the same storage. Entries written through acceptor
			/// are read back only through provider, and every stored value must be an ObjectEntry
			/// or the casts below throw InvalidCastException.
			/// </summary>
			private readonly GraphAlgorithms.ITypedAccessor provider;
			private readonly GraphAlgorithms.IBackingMap acceptor;
			private object defaultValue;
			#endregion

			#region Constructors
			/// <summary>
			/// Creates a new instance of <code>DefaultObjectMap</code>. The values of of the 
			/// <code>Map</code> are initialized to <Code>defaultValue</Code> by default.
			/// </summary>
			public DefaultObjectMap(GraphAlgorithms.IBackingMap backingMap, object defaultValue) 
				: this (backingMap, backingMap, defaultValue)
			{}

			/// <summary>
			/// Defines a <see langword="new"/> instance of the <see cref="DefaultObjectMap"/> class.
			/// </summary>
			/// <param name="backingProvider">The backing provider.</param>
			/// <param name="backingAcceptor">The backing acceptor.</param>
			/// <param name="defaultValue">The default value.</param>
		    public DefaultObjectMap(GraphAlgorithms.ITypedAccessor backingProvider, GraphAlgorithms.IBackingMap backingAcceptor, object defaultValue)
		    {
			    provider = backingProvider;
			    acceptor = backingAcceptor;
			    this.SetDefaultValue(defaultValue);
		    }
			#endregion

			#region InternalCharacter

			/// <summary>
			/// Sets all values to <code>value</code>.
			/// </summary>
			public void SetDefaultValue(object value)
			{				
				this.defaultValue = value;
				// Every entry stamped with an older version now reads as the default, without
				// touching the backing map. Example: write key A at version 1, call
				// SetDefaultValue, and the version becomes 2, so A reads as the new default.
				version++; //invalidate all entries
			}
			#endregion
    
			#region IMap Members
			public object GetValue(object key)
			{
				// A key never written returns null from the provider, which is treated the same as
				// an outdated entry.
				ObjectEntry map = (ObjectEntry) provider.GetValue(key);
				if (map == null) return defaultValue;
				if (map.Version != version)
				{
					//this version information is outdated
					map.Value = null;
					return defaultValue;
				}
				else
					return map.Value;
			}
    
			/// <summary>
			/// Sets the image of a Node/Edge to value.
			/// </summary>
			public void SetObject(object key,  object  value)
			{
				ObjectEntry map = (ObjectEntry) provider.GetValue(key);
				// The acceptor is called only the first time a key is seen. Later writes,
				// including writes to outdated entries, update the existing entry in place and
				// restamp it with the current version.
				if (map == null)
				{
					map = new ObjectEntry();
					map.Value = value;
					map.Version = version;
					acceptor.SetObject(key, map);
				}
				else
				{
					map.Value = value;
					map.Version = version;
				}
			}

			public bool GetBoolValue(object key)
			{
				// Values are untyped objects here, so typed reads are refused. Typed writes below
				// are boxed and stored through SetObject.
				throw new NotSupportedException();
			}

			public double GetDoubleValue(object key)
			{
				throw new NotSupportedException();
			}

			public int GetIntValue(object key)
			{
				throw new NotSupportedException();
			}

			public void SetBool(object key, bool value)
			{
				SetObject(key, value);
			}

			public void SetDouble(object key, double value)
			{
				SetObject(key, value);
			}

			public void SetInt(object key, int value)
			{
				SetObject(key, value);
			}

			#endregion
    
			#region Inner Class 
			/// <summary>
			/// Versioned entry that is stored in the backing map.
			/// </summary>
			/// <seealso cref="Algorithms.MapFactory.DefaultObjectMap"/>
			internal sealed class ObjectEntry
			{
				public int Version;
				public object  Value;
			}
			#endregion
		}

		/// <summary>
		/// A node/edge map implementation that maps nodes/edges to double values 
		/// with fast reinitialization. The values are kept in versioned entries
		/// of a backing map.
		/// </summary>
		/// <remarks>
		/// You can reinitialize the values with SetDefaultValue() such that
		/// all stored entries become outdated at once. Outdated entries
		/// return the <code>defaultValue</code>.
		/// </remarks>
    	public sealed  class DefaultDoubleMap: GraphAlgorithms.IMutablePropertyStore, GraphAlgorithms.IMutableStore
		{
			#region Fields
			private int version;
			private readonly GraphAlgorithms.ITypedAccessor provider;
			private readonly GraphAlgorithms.IBackingMap acceptor;
	        private double defaultValue;
		    /// <summary>
		    /// Holds the default as a nullable, so GetValue can return it as an object. It is
		    /// assigned together with defaultValue and is therefore never null once constructed.
		    /// </summary>
		    private double? doubleContainer;
			#endregion

			#region Constructors

		    /// <summary>
		    /// Initializes a new instance of the <see cref="DefaultDoubleMap"/> class
		    /// with the provided default value for mapped Nodes or Edges.
		    /// </summary>
		    /// <param name="backingMap">The backing data structure for mapped Nodes or Edges.</param>
		    /// <param name="defaultValue">The default value.</param>
		    public DefaultDoubleMap(GraphAlgorithms.IBackingMap backingMap, double defaultValue) : this(backingMap,
		                                                                                       backingMap,
		                                                                                       defaultValue)
		    {
		    }

		    /// <summary>
		    /// Defines a <see langword="new"/> instance of the <see cref="DefaultDoubleMap"/> class.
		    /// </summary>
		    /// <param name="backingProvider">The p-map like interface that calls <see cref="GraphAlgorithms.ITypedAccessor.GetValue(object)"/> methods.</param>
		    /// <param name="backingAcceptor">The a-map like interface that calls <see cref="GraphAlgorithms.IBackingMap.SetObject(object,object)"/> methods.</param>
		    /// <param name="defaultValue">The default value.</param>
		    public DefaultDoubleMap(GraphAlgorithms.ITypedAccessor backingProvider, GraphAlgorithms.IBackingMap backingAcceptor, double defaultValue)
		    {
			    provider = backingProvider;
			    acceptor = backingAcceptor;
			    SetDefaultValue(defaultValue);
		    }
			#endregion

			#region InternalCharacter

			/// <summary>
			/// Sets all values to the default value.
			/// </summary>
			public void SetDefaultValue(double value)
			{				
				this.defaultValue = value;
			    this.doubleContainer = value;
				version++; //invalidate all entries
			}
			#endregion

			#region IMap Members
			public object GetValue(object key)
			{
				DoubleEntry map = (DoubleEntry) provider.GetValue(key);
				// Boxing a non-null double? yields a boxed double, so callers see the same type as
				// for a stored value.
				if (map == null) return doubleContainer;
				if (map.Version != version) return doubleContainer;
				else return map.Value;
			}
    
			/// <summary>
			/// Sets the image of a Node/Edge to value.
			/// </summary>
			public void SetObject(object key, object value)
			{
				// The value must be IConvertible, for example a boxed int or double, and it is
				// stored as a double.
				SetDouble(key, GraphLayout.UtilityHelpers.ConvertToDouble((IConvertible) value));
			}

			public bool GetBoolValue(object key)
			{
				throw new NotSupportedException();
			}

			public double GetDoubleValue(object key)
			{
				DoubleEntry map = (DoubleEntry) provider.GetValue(key);
				if (map == null) return defaultValue;
				if (map.Version != version)
				{
					return defaultValue;
				}
				else
					return map.Value;
			}

			public int GetIntValue(object key)
			{
				// The double is passed through RoundToEven before the cast to int.
				return (int) GraphLayout.UtilityHelpers.RoundToEven(GetDoubleValue(key));
			}

			public void SetBool(object key, bool value)
			{
				throw new NotSupportedException();
			}

			public void SetDouble(object key, double value)
			{
				DoubleEntry map = (DoubleEntry) provider.GetValue(key);
				if (map == null)
				{
					map = new DoubleEntry();
					map.Value = value;
					map.Version = version;
					acceptor.SetObject(key, map);
				}
				else
				{
					map.Value = value;
					map.Version = version;
				}
			}

			public void SetInt(object key, int value)
			{
				// The int widens to double without loss, so GetIntValue returns it unchanged.
				SetDouble(key, value);
			}
			#endregion
    
			#region Inner Class 
			/// <summary>
			/// Versioned entry that is stored in the backing map.
			/// </summary>
			/// <seealso cref="Algorithms.MapFactory.DefaultDoubleMap"/>
			internal sealed class DoubleEntry
			{
				public int Version;
				public double Value;
			}
			#endregion
		}
		
		/// <summary>
		/// A node/edge map implementation that maps nodes/edges to int values 
		/// with fast reinitialization. The values are kept in versioned entries
		/// of a backing map.
		/// </summary>
		/// <remarks>
		/// You can reinitialize the values with SetDefaultValue() such that
		/// all stored entries become outdated at once. Outdated entries
		/// return the <code>defaultValue</code>.
		/// </remarks>
		public sealed  class DefaultIntMap: GraphAlgorithms.IMutablePropertyStore, GraphAlgorithms.IMutableStore
		{
			#region Fields
		    private int version;
			private readonly GraphAlgorithms.IBackingMap acceptor;
			private readonly GraphAlgorithms.ITypedAccessor provider;
			private int defaultValue;
			/// <summary>
			/// Mirrors defaultValue so GetValue can return the default as a boxed int.
			/// </summary>
			private System.Nullable<int> intContainer;
			#endregion

			#region Constructors
			/// <summary>
			/// Creates a new instance of <code>DefaultIntMap</code>. The values of of the 
			/// <code>Map</code> are initialized to <Code>defaultValue</Code> by default.
			/// </summary>
            public DefaultIntMap(GraphAlgorithms.IBackingMap backingMap, int defaultValue)
				: this (backingMap, backingMap, defaultValue)
			{}

		  /// <summary>
		  /// Defines a <see langword="new"/> instance of the <see cref="DefaultIntMap"/> class.
		  /// </summary>
		  /// <param name="backingProvider">The backing provider.</param>
		  /// <param name="backingAcceptor">The backing acceptor.</param>
		  /// <param name="defaultValue">The default value.</param>
		    public DefaultIntMap(GraphAlgorithms.ITypedAccessor backingProvider, GraphAlgorithms.IBackingMap backingAcceptor, int defaultValue) 
		    {
			    provider = backingProvider;
			    acceptor = backingAcceptor;
			    this.SetDefaultValue(defaultValue);
		    }
			#endregion

			#region InternalCharacter

			/// <summary>
			/// Sets all values to the default value.
			/// </summary>
			public void SetDefaultValue(int value)
			{				
				this.defaultValue = value;
			    this.intContainer = value;
				version++; //invalidate all entries
			}
			#endregion

			#region IMap Members
			public object GetValue(object key)
			{
				IntEntry map = (IntEntry) provider.GetValue(key);
				if (map == null) return intContainer;
				if (map.Version != version) return intContainer;
				else return map.Value;
			}
    
			/// <summary>
			/// Sets the image of a Node/Edge to value.
			/// </summary>
			public void SetObject(object key, object value)
			{
				// The value is converted to int before storing, so a double passed here is reduced
				// to an int.
				SetInt(key, GraphLayout.UtilityHelpers.ConvertToInt32((IConvertible) value));
			}

			public bool GetBoolValue(object key)
			{
				throw new NotSupportedException();
			}

			public double GetDoubleValue(object key)
			{
				// Reads back as a whole number. Writing doubles through SetDouble is refused.
				return GetIntValue(key);
			}

			public int GetIntValue(object key)
			{
				IntEntry map = (IntEntry) provider.GetValue(key);
				if (map == null) return defaultValue;
				if (map.Version != version) return defaultValue;
				else return map.Value;
			}

			public void SetBool(object key, bool value)
			{
				throw new NotSupportedException();
			}

			public void SetDouble(object key, double value)
			{
				throw new NotSupportedException();
			}

			public void SetInt(object key, int value)
			{
				IntEntry map = (IntEntry) provider.GetValue(key);
				if (map == null)
				{
					map = new IntEntry();
					map.Value = value;
					map.Version = version;
					acceptor.SetObject(key, map);
				}
				else
				{
					map.Value = value;
					map.Version = version;
				}
			}
			#endregion
    
			#region Inner Class 
			/// <summary>
			/// Versioned entry that is stored in the backing map.
			/// </summary>
			/// <seealso cref="Algorithms.MapFactory.DefaultIntMap"/>
			internal sealed class IntEntry
			{
				public int Version;
				public int Value;
			}
			#endregion
		}

		/// <summary>
		/// A node/edge map implementation that maps nodes/edges to bool values 
		/// with fast reinitialization. The values are kept in versioned entries
		/// of a backing map.
		/// </summary>
		/// <remarks>
		/// You can reinitialize the values with SetDefaultValue() such that
		/// all stored entries become outdated at once. Outdated entries
		/// return the <code>defaultValue</code>.
		/// </remarks>	
		public sealed class DefaultBoolMap  : GraphAlgorithms.IMutablePropertyStore, GraphAlgorithms.IMutableStore
		{
			#region Fields
			private int version;
			private readonly GraphAlgorithms.ITypedAccessor provider;
			private readonly GraphAlgorithms.IBackingMap acceptor;
			private bool defaultValue;
		    /// <summary>
		    /// Mirrors defaultValue so GetValue can return the default as a boxed bool.
		    /// </summary>
		    private bool? boolContainter;
			#endregion

			#region Constructors
			/// <summary>
			/// Creates a new instance of <code>DefaultBoolMap</code>. The values of of the 
			/// <code>Map</code> are initialized to <Code>defaultValue</Code> by default.
			/// </summary>
            public DefaultBoolMap(GraphAlgorithms.IBackingMap backingMap, bool defaultValue)
				: this (backingMap, backingMap, defaultValue)
			{}

            /// <summary>
            /// Defines a <see langword="new"/> instance of the <see cref="DefaultBoolMap"/> class.
            /// </summary>
            /// <param name="backingProvider">The backing provider.</param>
            /// <param name="backingAcceptor">The backing acceptor.</param>
            /// <param name="defaultValue">The default value.</param>
		    public DefaultBoolMap(GraphAlgorithms.ITypedAccessor backingProvider, GraphAlgorithms.IBackingMap backingAcceptor, bool defaultValue) 
		    {
			    provider = backingProvider;
			    acceptor = backingAcceptor;
			    SetDefaultValue(defaultValue);
		    }
			#endregion

			#region InternalCharacter

			/// <summary>
			/// Sets all values to the default value.
			/// </summary>
			public void SetDefaultValue(bool value)
			{
				defaultValue = value;
				boolContainter = value;
				version++; //invalidate all entries
			}
			#endregion

			#region IMap Members
			public object GetValue(object key)
			{
				BoolEntry map = (BoolEntry) provider.GetValue(key);
				if (map == null) return boolContainter;
				if (map.Version != version) return boolContainter;
				return map.Value;
			}
    
			/// <summary>
			/// Sets the image of a Node/Edge to value.
			/// </summary>
			public void SetObject(object key, object value)
			{
				// The unboxing to bool? throws InvalidCastException for any boxed value that is
				// not a bool.
				SetBool(key, GraphLayout.UtilityHelpers.ConvertToBoolean((IConvertible) (bool?) value));
			}

			public bool GetBoolValue(object key)
			{
				BoolEntry map = (BoolEntry) provider.GetValue(key);
				if (map == null) return defaultValue;
				if (map.Version != version) return defaultValue;
				return map.Value;
			}

			public double GetDoubleValue(object key)
			{
				throw new NotSupportedException();
			}

			public int GetIntValue(object key)
			{
				throw new NotSupportedException();
			}

			public void SetBool(object key, bool value)
			{
				BoolEntry map = (BoolEntry) provider.GetValue(key);
				if (map == null)
				{
					map = new BoolEntry();
					map.Value = value;
					map.Version = version;
					acceptor.SetObject(key, map);
				}
				else
				{
					map.Value = value;
					map.Version = version;
				}
			}

			public void SetDouble(object key, double value)
			{
				throw new NotSupportedException();
			}

			public void SetInt(object key, int value)
			{
				throw new NotSupportedException();
			}
			#endregion
    
			#region Inner Class 
			/// <summary>
			/// Versioned entry that is stored in the backing map.
			/// </summary>
			/// <seealso cref="Algorithms.MapFactory.DefaultBoolMap"/>
			internal sealed class BoolEntry
			{
				public int Version;
				public bool  Value;
			}
			#endregion
		}
		#endregion
	}
}
