namespace ZalriLio.DalbeBex.Engine
{
	using System;

    /// <summary>
    /// Marked obsolete with error set, so any use fails to compile; kept only so the public type
    /// still exists.
    /// </summary>
    [Obsolete("This information is now in the SpatialIndex class", true)]
    public sealed class SpatialIndexInformation
	{
		/// <summary>
		/// Values for GridDensity.
		/// </summary>
		[Obsolete("Please use ZalriLio.DalbeBex.Engine.GridDensity (singular) instead", true)]
        public enum GridDensities : short
		{
		    /// <summary>
		    /// Low Grid Density.
		    /// </summary>
		    LOW = 16,

		    /// <summary>
		    /// Medium Grid Density.
		    /// </summary>
		    MEDIUM = 64,

		    /// <summary>
		    /// High Grid Density.
		    /// </summary>
		    HIGH = 256
		}

		/// <summary>
		/// SpatialIndexTypes. Values are self explanatory.
		/// </summary>
		[Obsolete("Please use ZalriLio.DalbeBex.Engine.SpatialIndexType (singular) instead", true)]
        public enum SpatialIndexTypes : byte
		{
		    /// <summary>
		    /// Value for Geometry Spatial Index.
		    /// </summary>
		    Geometry = 1,

		    /// <summary>
		    /// Value for Geography Spatial Index.
		    /// </summary>
		    Geography = 2
		}

		/// <summary>
		/// TesselationScheme. Values are self explanatory.
		/// </summary>
        [Obsolete("Please use ZalriLio.DalbeBex.Engine.TesselationScheme (singular) instead", true)]
        public enum TesselationSchemes : byte
		{
		    /// <summary>
		    /// Value for when TesselationScheme is Grid for Geometry.
		    /// </summary>
		    GeometryGrid = 1,

		    /// <summary>
		    /// Value for when TesselationScheme is Grid for Geography.
		    /// </summary>
		    GeographyGrid = 2
		}

		/// <summary>
		/// Defaults are every level at MEDIUM (64) and 16 cells per object; bounding box, index
		/// type and tessellation scheme keep their zero defaults, which are not valid members of
		/// their enums.
		/// </summary>
		internal SpatialIndexInformation()
		{
            // Set Defaults
            Level1Grid = GridDensities.MEDIUM;
            Level2Grid = GridDensities.MEDIUM;
            Level3Grid = GridDensities.MEDIUM;
            Level4Grid = GridDensities.MEDIUM;
            CellsPerObject = 16; // 16 is the default
		}

		#region Properties

		/// <summary>
		/// X value of the bounding box's lower-left (SW) corner point.
		/// </summary>
		public double BoundingBoxXMin { get; internal set; }

		/// <summary>
		/// X value of the bounding box's upper-right (NE) corner point.
		/// </summary>
		public double BoundingBoxXMax { get; internal set; }

		/// <summary>
		/// Y value of the bounding box's lower-left (SW) corner point.
		/// </summary>
		public double BoundingBoxYMin { get; internal set; }

		/// <summary>
		/// Y value of the bounding box's upper-right (NE) corner point.
		/// </summary>
		public double BoundingBoxYMax { get; internal set; }

		/// <summary>
		/// Grid density for level 1 (the highest-level) of the geometry index.
		/// </summary>
        public GridDensities Level1Grid { get; internal set; }

		/// <summary>
		/// Grid density for level 2 of the geometry index.
		/// </summary>
        public GridDensities Level2Grid { get; internal set; }

		/// <summary>
		/// Grid density for level 3 of the geometry index.
		/// </summary>
        public GridDensities Level3Grid { get; internal set; }

		/// <summary>
		/// Grid density for level 4 (the deepest level) of the geometry index.
		/// </summary>
        public GridDensities Level4Grid { get; internal set; }

		/// <summary>
		/// A short describing how any shape is divided into number of cells per object.
		/// </summary>
		public short CellsPerObject { get; internal set; }

	    /// <summary>
	    /// SpatialIndexType, mirroring the internal type.
	    /// </summary>
        public SpatialIndexTypes SpatialIndexType { get; set; }

	    /// <summary>
	    /// TesselationScheme, mirroring the internal type.
	    /// </summary>
        public TesselationSchemes TesselationScheme { get; set; }

		#endregion
	}
}
