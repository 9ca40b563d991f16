using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using ZalriLio.SQLDataGenerator.Generators.Resources;

namespace ZalriLio.SQLDataGenerator.Generators
{
    /// <summary>
    /// The base class for generators that operate on TMinMax, and increment themselves by 
    /// TIncrement.
    /// </summary>
    public abstract class BaseNumericGenerator<TMinMax, TIncrement> : GeneratorBase, IUniqueableGenerator, 
        IMinMaxGenerator<TMinMax>, ISequenceGenerator<TIncrement>, IGeneratorUIStyle, IErrorsAndWarnings
        where TMinMax : IComparable
    {
        #region State
        protected bool m_Unique;
        protected TMinMax m_MinValue;
        protected TMinMax m_MaxValue;
        protected TIncrement m_Increment;
        protected bool m_UseSequence;
        #endregion

        #region Constructors
        /// <summary>
        /// Unique is taken from the column parameters when they are given; otherwise it stays false
        /// until the property is set.
        /// </summary>
        public BaseNumericGenerator(GeneratorParameters parameters)
            : base(parameters)
        {
            if (m_Parameters != null)
            {
                m_Unique = m_Parameters.Unique;
            }
        }
        #endregion

        #region IColumnUIStyle Members
        /// <summary>
        /// Returns how the <see cref="GeneratorUI"/> is presented.
        /// </summary>
        public virtual UIGeneratorStyle UIGeneratorStyle
        {
            get { return UIGeneratorStyle.Range; }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns increment in how fast the integers increment from one Next to another.
        /// </summary>
        public TIncrement Increment
        {
            get { return m_Increment; }
            // Every setter goes through a virtual Validate hook so a subclass can adjust or reject
            // the value before it is stored.
            set { m_Increment = ValidateIncrement(value); }
        }

        /// <summary>
        /// Gets if the numbers are generated sequentially between <see cref="MinValue"/> and <see cref="MaxValue"/>.
        /// </summary>
        public bool UseSequence
        {
            get { return m_UseSequence; }
            set { m_UseSequence = value; }
        }

        /// <summary>
        /// Gets or sets if the returned integer values will be made Unique.
        /// </summary>
        public bool Unique
        {
            get { return m_Unique; }
            set { m_Unique = ValidateUnique(value); }
        }

        /// <summary>
        /// Gets or sets if the minimum value of the returned integer.
        /// </summary>
        public TMinMax MinValue
        {
            get { return m_MinValue; }
            set { m_MinValue = ValidateMinValue(value); }
        }

        /// <summary>
        /// Gets or sets if the macimum value of the returned integer.
        /// </summary>
        public TMinMax MaxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = ValidateMaxValue(value); }
        }
        #endregion

        private bool m_UseColumnOffset; 
        public bool UseColumnOffset
        {
            get { return m_UseColumnOffset; }
            set { m_UseColumnOffset = ValidateUseColumnOffset(value); }
        }

        #region Virtual methods

        /// <summary>
        /// The default hooks return the value unchanged.
        /// </summary>
        public virtual TIncrement ValidateIncrement(TIncrement val)
        {
            return val;
        }

        /// <summary>
        /// Makes sure the <see cref="Unique"/> property is set appropriately.
        /// </summary>
        public virtual bool ValidateUnique(bool val)
        {
            return val;
        }

        /// <summary>
        /// Makes sure the <see cref="MinValue"/> is valid for this generator.
        /// </summary>
        public virtual TMinMax ValidateMinValue(TMinMax val)
        {
            return val;
        }

        /// <summary>
        /// Makes sure the <see cref="MaxValue"/> is valid for this generator.
        /// </summary>
        public virtual TMinMax ValidateMaxValue(TMinMax val)
        {
            return val;
        }

        public virtual bool ValidateUseColumnOffset(bool val)
        {
            return val;
        }

        /// <summary>
        /// Gets the enumerator of numbers.
        /// </summary>
        /// <returns>An IEnumerator</returns>
        public override IEnumerator GetNonNullEnumerator(GenerationSession session)
        {
            // This check should always be performed using the appropriate Compare() 
            // overload since == and != return ReferenceEquals results for MinValue and MaxValue, 
            // which are boxed value types (ValueType) and IComparable
            if (!UseColumnOffset)
            {
                // The range check is skipped when UseColumnOffset is set. Min equal to max passes,
                // and max below min throws before any value is produced.
                if (m_MaxValue.CompareTo(m_MinValue) < 0)
                {
                    throw new ArgumentOutOfRangeException(ExceptionStrings.MinMustBeLessThanEqualToMax);
                }
            }
            return GetNumericEnumerator(session);
        }

        /// <summary>
        /// Subclasses produce the actual values. When UseColumnOffset is false, this runs only
        /// after the min/max check above has passed.
        /// </summary>
        public abstract IEnumerator GetNumericEnumerator(GenerationSession session);

        /// <summary>
        /// Makes sure <see cref="Unique"/>, <see cref="MinValue"/>, and <see cref="MaxValue"/> are 
        /// valid for the given TMinMax.
        /// </summary>
        /// <returns>An enumerator over all error messages for this generator</returns>
        public virtual IEnumerable<GeneratorMessage> GetMessages()
        {
            // Overrides can extend the messages returned by BaseGetMessages rather than replace
            // them.
            return BaseGetMessages();
        }

        /// <summary>
        /// Makes sure <see cref="Unique"/>, <see cref="MinValue"/>, and <see cref="MaxValue"/> are 
        /// valid for the given TMinMax.
        /// </summary>
        protected IEnumerable<GeneratorMessage> BaseGetMessages()
        {
            // A range where min equals max gives no message. Only max below min is reported.
            if (m_MinValue.CompareTo(m_MaxValue) > 0)
            {
                yield return new Error("max < min", ExceptionStrings.MinMustBeLessThanEqualToMax);
            }
        }
        #endregion

    }
}
