/*
 * Holds shared settings for generators whose values have a length between a minimum and maximum: a
 * uniqueness flag and the column's field size, both read from the parameters, plus the two length
 * bounds. The length setters reject values below 0 or above the field size. The rule that the
 * minimum must not exceed the maximum is only reported as an error by GetMessages, so the bounds
 * can be set in either order.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;
using ZalriLio.SQLDataGenerator.Generators.Resources;

namespace ZalriLio.SQLDataGenerator.Generators
{
    public abstract class BaseMinMaxLengthGenerator : GeneratorBase, IUniqueableGenerator, IGeneratorUIStyle, IErrorsAndWarnings
    {
        #region State

        protected bool m_Initializing;
        protected bool m_Unique;
        /// <summary>
        /// Stays 0 when the parameters are null, and then the length setters accept only 0.
        /// </summary>
        protected int m_DefinedSize;
        protected int m_MinLength;
        protected int m_MaxLength;

        #endregion

        #region Constructors

        public BaseMinMaxLengthGenerator(GeneratorParameters parameters)
            : base(parameters)
        {
            if (m_Parameters != null)
            {
                m_Unique = m_Parameters.Unique;
                m_DefinedSize = parameters.FieldSize();
            }
        }

        #endregion

        #region IColumnUIStyle Members

        public virtual UIGeneratorStyle UIGeneratorStyle
        {
            get { return  UIGeneratorStyle.Range; }
        }

        #endregion

        #region Public Properties        
        public bool Unique
        {
            get { return m_Unique; }
            set { m_Unique = value; }
        }

        public Int32 MinLength
        {
            get { return m_MinLength; }
            set
            {
                // This checks the bound on its own, not against MaxLength. With a field size of
                // 50, setting 60 throws, but a minimum of 40 above a maximum of 10 is accepted
                // here and flagged by GetMessages.
                if (value < 0 || value > m_DefinedSize)
                {
                    throw new ArgumentOutOfRangeException(ExceptionStrings.InvalidLength);
                }
                m_MinLength = value;
            }
        }

        public Int32 MaxLength
        {
            get { return m_MaxLength; }
            set
            {
                if (value < 0 || value > m_DefinedSize)
                {
                    throw new ArgumentOutOfRangeException(ExceptionStrings.InvalidLength);
                }
                m_MaxLength = value;
            }
        }
        #endregion

        /// <summary>
        /// Makes sure <see cref="MinLength"/> is not greater than <see cref="MaxLength"/>.
        /// </summary>
        public IEnumerable<GeneratorMessage> GetMessages()
        {
            if (m_MinLength.CompareTo(m_MaxLength) > 0)
            {
                yield return new Error("max < min", "The minimum length must be less than or equal to the maximum length");
            }
        }
    }
}
