/*
 * Produces a stream of "POINT(x y)" strings inside configured X and Y ranges, and checks those
 * ranges. GetNonNullEnumerator picks one of three paths. When both ranges collapse to a single
 * value, it yields one fixed point. When Unique is set, it scales pairs of seeded unique values
 * into the ranges. Otherwise it scales seeded Random doubles into the ranges. GetMessages reports
 * range errors using the coordinate names and valid limits that subclasses supply through the
 * abstract and virtual members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using System.Globalization;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;

namespace ZalriLio.SQLDataGenerator.Generators.CLR
{
    /// <summary>
    /// Base for point generators.
    /// </summary>
    public abstract class BasePointGenerator : GeneratorBase, IUniqueableGenerator, IErrorsAndWarnings
	{
        protected double m_MinX;
        protected double m_MaxX = 50;
        protected double m_MinY;
        protected double m_MaxY = 50;
	    protected bool m_Unique;
		/// <summary>
		/// Number of steps per axis in unique mode; each unique value is treated as a step index
		/// out of this count.
		/// </summary>
		const int c_Divisions = 2000000000;
        /// <summary>
        /// Coordinate names that subclasses supply; they appear in the error texts built by
        /// GetMessages.
        /// </summary>
        internal abstract string NameOfXCoordinate { get; }
	    internal abstract string NameOfYCoordinate { get; }

	    /// <summary>
	    /// Instantiates an instance of the POINT generator
	    /// </summary>
	    public BasePointGenerator(GeneratorParameters parameters) : base(parameters)
		{
		    // Starts from the parameters, but the Unique property can change it afterwards.
		    m_Unique = m_Parameters.Unique;
		}
		/// <summary>
		/// The minimum value for the X component of the POINT.
		/// </summary>
		public double MinX
		{
			get { return m_MinX; }
			set { m_MinX = value; }
		}

		/// <summary>
		/// The maximum value for the X component of the POINT.
		/// </summary>
		public double MaxX
		{
			get { return m_MaxX; }
			set { m_MaxX = value; }
		}

		/// <summary>
		/// The minimum value for the Y component of the POINT
		/// </summary>
		public double MinY
		{
			get { return m_MinY; }
			set { m_MinY = value; }
        }

		/// <summary>
		/// The maximum value for the Y component of the POINT
		/// </summary>
		public double MaxY
		{
			get { return m_MaxY; }
			set { m_MaxY = value; }
		}

	    /// <summary>
	    /// By default any finite double is valid; subclasses override these to narrow the limits
	    /// that ValidX and ValidY enforce.
	    /// </summary>
	    internal virtual double MinValidX { get { return double.MinValue;  }}
	    internal virtual double MaxValidX { get { return double.MaxValue; } }
	    internal virtual double MinValidY { get { return double.MinValue; } }
	    internal virtual double MaxValidY { get { return double.MaxValue; } }


	    public bool Unique
	    {
	        get { return m_Unique; }
	        set { m_Unique = value; }
	    }

	    public override IEnumerator GetNonNullEnumerator(GenerationSession session)
	    {
	        // Both ranges collapsed means only one distinct point can exist.
	        if (m_MinX == m_MaxX
	            && m_MinY == m_MaxY)
	        {
	            // With Unique set, the single point is yielded once and the stream ends; without
	            // it, the same point repeats forever.
	            do
	            {
	                yield return GetPointString(m_MinX, m_MinY);
	            } while (!m_Unique);

	            yield break;
	        }

	        if (m_Unique)
	        {
	            var xSpan = m_MaxX - m_MinX;
	            var ySpan = m_MaxY - m_MinY;

	            const int n = c_Divisions;
	            // Seeding with m_Seed makes the same seed give the same sequence of points.
	            var values = RandomSequence.UniqueValues(n, m_Seed).GetEnumerator();
	            while (values.MoveNext())
	            {
	                var x = values.Current;
	                // Values are consumed two at a time, X index first and Y index second; an
	                // unpaired last value ends the stream without a point.
	                if (!values.MoveNext())
	                    break;
	                var y = values.Current;
	                // Example: x = 0, n = 2000000000, MinX = 0, MaxX = 50 gives px = 0.5 /
	                // 2000000000 * 50 = 1.25e-8.
	                var px = (x + .5)/n*xSpan + m_MinX;
	                var py = (y + .5)/n*ySpan + m_MinY;
	                yield return GetPointString(px, py);
	            }
	        }
            else
	        {
	            var r = new Random(m_Seed);

	            // Here ySpan holds the X range width and xSpan the Y width, so py is the X
	            // coordinate; it is passed first below, which keeps X first in the output.
	            var ySpan = m_MaxX - m_MinX;
	            var xSpan = m_MaxY - m_MinY;

	            while (true)
	            {
	                var py = r.NextDouble() * ySpan + m_MinX;
	                var px = r.NextDouble() * xSpan + m_MinY;
	                yield return GetPointString(py, px);
	            }
	        }
    	}

		private static string GetPointString(double x, double y)
		{
		    // Invariant culture keeps the decimal separator as '.' whatever the thread culture, so
		    // the text stays parseable as a point.
		    return string.Format("POINT({0} {1})", x.ToString(CultureInfo.InvariantCulture),
		        y.ToString(CultureInfo.InvariantCulture));
		}

	    public virtual IEnumerable<GeneratorMessage> GetMessages()
	    {
	        // Each check is independent, so several errors can be yielded together; min equal to
	        // max is allowed.
	        if (m_MinX > m_MaxX)
	        {
	            yield return new Error(
	                string.Format("max {0} < min {0}", NameOfXCoordinate),
	                string.Format("The minimum {0} value must be less than or equal to the maximum {0} value", NameOfXCoordinate));
	        }

            if (m_MinY > m_MaxY)
            {
                yield return new Error(
                    string.Format("max {0} < min {0}", NameOfYCoordinate),
                    string.Format("The minimum {0} value must be less than or equal to the maximum {0} value", NameOfYCoordinate));
            }

            // Both ends of the range must lie within the valid limits.
            if (!ValidX(m_MinX) || !ValidX(m_MaxX))
            {
                yield return new Error(
                    string.Format("Invalid {0}", NameOfXCoordinate),
                    string.Format("{0} must be between {1} and {2}", NameOfXCoordinate, MinValidX, MaxValidX));
            }

            if (!ValidY(m_MinY) || !ValidY(m_MaxY))
            {
                yield return new Error(
                    string.Format("Invalid {0}", NameOfYCoordinate),
                    string.Format("{0} must be between {1} and {2}", NameOfYCoordinate, MinValidY, MaxValidY));
            }
        }

	    private bool ValidX(double val)
	    {
	        return val >= MinValidX && val <= MaxValidX;
	    }

        private bool ValidY(double val)
        {
            return val >= MinValidY && val <= MaxValidY;
        }
    }
}
