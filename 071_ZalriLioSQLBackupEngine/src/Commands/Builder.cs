using System;
using System.Collections.Generic;
using ZalriLio.SQLBackup.Engine.Functional;

namespace ZalriLio.SQLBackup.Engine.Commands
{
    /// <summary>
    /// Base class for command builders that can validate their entire current state,
    /// reporting a list of any errors found, and optionally fixing them.
    /// <para>
    /// The idiom for the use of a builder with an additional <code>build()</code> operation
    /// is to call <code>ReportAndFixErrors</code> during <code>build()</code>.
    /// </para>
    /// </summary>
    public abstract class Builder
    {
        /// <summary>
        /// Maybe report and fix errors.
        /// </summary>
        /// <param name="builderErrors">List to which any builder errors should be added.</param>
        /// <param name="buildIsComplete">True iff no further modifications should be made to the Builder.</param>
        /// <param name="fixBuilderErrors">True iff builder errors should be fixed, so that client code continues to observe a valid state in the Builder.</param>
        internal abstract void ReportAndMaybeFixErrors(ref FList<BuilderError> builderErrors, bool buildIsComplete, bool fixBuilderErrors);
        
        /// <summary>
        /// Validate the entire current state of a builder, reporting a list
        /// of any errors found and fixing them.
        /// </summary>
        /// <param name="buildIsComplete">
        /// True 
        /// <em>iff</em> the Builder will not be used after the call, and thus the
        /// call can change the state of the Builder in a manner that would entirely 
        /// change the meaning of a call to its <code>build()</code> method, but reach a valid state.
        /// For example, a method such as <code>canBuild()</code> might be best called before the
        /// complete object is required, and thus supply false.
        /// </param>
        public FList<BuilderError> ReportAndFixErrors(bool buildIsComplete)
        {
            // Every call starts from an empty list, so errors from earlier calls never show up in
            // the result.
            FList<BuilderError> builderErrors = FList<BuilderError>.Empty;
            // Passing true lets the subclass change its own state to a valid one, so later reads
            // of the builder see the fixed values.
            ReportAndMaybeFixErrors(ref builderErrors, buildIsComplete, true);
            return builderErrors;
        }

        /// <summary>
        /// Set <code>nearestValidValue</code> to the nearest valid value for an intended value supplied as a <code>value</code> parameter,
        /// if and only if it is invalid:
        /// i.e. either out of a specified range by <code>inclusiveMin</code> and <code>inclusiveMax</code>, or not a multiple
        /// of a specified <code>step</code> above <code>inclusiveMin</code>.  If the caller has validly supplied the <code>inclusiveMin</code>, <code>inclusiveMax</code>, <code>step</code>, (i.e.
        /// no <code>throw</code>'s), the method will not throw any exceptions.
        /// </summary>
        ///
        /// <param name="builderErrors">List to which any builder errors should be added.</param>
        /// <param name="nearestValidValue">Out parameter into which the nearest valid value to <code>value</code> should be written if there was an error.  Equal to <code>value</code> otherwise.</param>
        /// <param name="value">The intended value</param>
        /// <param name="inclusiveMin">Inclusive minimum of the valid values; should be &lt;= <code>inclusiveMax</code>.</param>
        /// <param name="inclusiveMax">Inclusive maximum of the valid values; should be &gt;= <code>inclusiveMin</code>.</param>
        /// <param name="step">Minimum positive step between valid values.</param>
        /// <exception cref="ArgumentException">If <code>inclusiveMin</code> &gt; <code>inclusiveMax</code>, <code>step</code> &lt; 1, or the range is not a multiple of <code>step</code></exception>
        /// <returns>true iff no error</returns>
        protected static bool ReportBoundedIntegerError(ref FList<BuilderError> builderErrors, out int nearestValidValue, int value, int inclusiveMin, int inclusiveMax, int step)
        {
            // Argument checks throw before anything is added to builderErrors, so bad bounds never
            // leave a half-reported error.
            if (inclusiveMax < inclusiveMin)
            {
                throw new ArgumentException("inclusiveMax < inclusiveMin", "inclusiveMax");
            }
            if (step < 1)
            {
                throw new ArgumentException("step < 1", "step");
            }
            // Needed so that inclusiveMax is itself a valid value. For example, min 0, max 10,
            // step 3 is rejected because 10 is not reachable in steps of 3.
            if ((inclusiveMax - inclusiveMin) % step != 0)
            {
                throw new ArgumentException("(inclusiveMax - inclusiveMin) % step != 0", "inclusiveMax");
            }
            // Range checks come before the step check. An out-of-range value is clamped to a
            // bound, and the bound is valid because of the check above.
            if (value < inclusiveMin)
            {
                builderErrors = builderErrors.Cons(new BuilderError(String.Format(ZalriLio.SQLBackup.Engine.Properties.Resources.BuilderError_IntegerBelowMinimum, value, inclusiveMin)));
                nearestValidValue = inclusiveMin;
                return false;
            }
            else if (value > inclusiveMax)
            {
                builderErrors = builderErrors.Cons(new BuilderError(String.Format(ZalriLio.SQLBackup.Engine.Properties.Resources.BuilderError_IntegerAboveMaximum, value, inclusiveMax)));
                nearestValidValue = inclusiveMax;
                return false;
            }
            // Despite its name, this is the offset above the nearest lower valid value. It is
            // never negative because value >= inclusiveMin here.
            int distanceFromMaximum = (value - inclusiveMin) % step;
            if (distanceFromMaximum != 0)
            {
                builderErrors = builderErrors.Cons(new BuilderError(String.Format(ZalriLio.SQLBackup.Engine.Properties.Resources.BuilderError_IntegerInvalidStep, value, inclusiveMin, inclusiveMax, step)));
                // Rounds down to the lower valid value. For example, min 0, step 5, value 13 gives
                // an offset of 3 and a result of 10, which stays within the range.
                nearestValidValue = value - distanceFromMaximum;
                return false;
            }
            nearestValidValue = value;
            return true;
        }

        /// <summary>
        /// Overload with a step of 1.
        /// </summary>
        protected static bool ReportBoundedIntegerError(ref FList<BuilderError> builderErrors, out int nearestValidValue, int value, int inclusiveMin, int inclusiveMax)
        {
            return ReportBoundedIntegerError(ref builderErrors, out nearestValidValue, value, inclusiveMin, inclusiveMax, 1);
        }

        /// <summary>
        /// Assert that a builder has no errors, otherwise throw a BuilderException.
        /// </summary>
        /// <exception cref="BuilderException">If there are builderErrors.</exception>
        internal void AssertNoErrors()
        {
            // Uses buildIsComplete true, so the report covers the final state, and it never fixes
            // anything, so the builder is left as it was.
            FList<BuilderError> builderErrors = ReportErrors(true);
            // Throws with every collected error, not only the first one.
            if (!builderErrors.IsEmpty)
            {
                throw new BuilderException(builderErrors);
            }
        }

        /// <summary>
        /// Report-only counterpart of ReportAndFixErrors: fixBuilderErrors is false, so the
        /// builder's state is never changed.
        /// </summary>
        internal FList<BuilderError> ReportErrors(bool buildIsComplete)
        {
            FList<BuilderError> builderErrors = FList<BuilderError>.Empty;
            ReportAndMaybeFixErrors(ref builderErrors, buildIsComplete, false);
            return builderErrors;
        }
    }

    /// <summary>
    /// Encapsulates an error in a command builder,
    /// reported by the builder when an attempt is made to use
    /// its results to construct a command.
    /// </summary>
    public class BuilderError
    {
        /// <summary>
        /// Holds only a message, and it is not checked against null.
        /// </summary>
        private readonly String m_Message;
        public BuilderError(String message) {
            m_Message = message;
        }

        /// <summary>
        /// Human-readable message
        /// </summary>
        public String Message {
            get { return m_Message; }
        }

        /// <summary>
        /// Returns just the message, so joining a list of errors gives readable text.
        /// </summary>
        public override String ToString() {
            return Message;
        }
    }
}
