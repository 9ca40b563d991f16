/*
 * Moves settings between data generators and the table details form, for generators whose value
 * type is only known as a type argument. Each method checks whether the generator implements a
 * typed min/max, distribution or sequence interface. If it does, the method either copies the
 * generator's values into NumericUpDown controls or a ColumnBasic, or writes decimal values from
 * the form back into the generator. A false return means the generator lacks that interface and
 * nothing was touched. The generic class converts through Convert, while the SqlMoney and
 * SqlDecimal classes use those types' own constructors and Value properties.
 */
using System;
using System.Data.SqlTypes;
using System.Linq;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using System.Windows.Forms;

namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    /// <summary>
    /// handles more complext "repetitive" type"cast" code 
    /// </summary>
    class TypeHelper<type>
    {
        /// <summary>
        /// Both bounds go through Convert.ChangeType, so for an integer type argument fractions
        /// round to nearest, halfway to even: 2.5 becomes 2 and 3.5 becomes 4. A bound beyond the
        /// target type's range throws OverflowException from the conversion.
        /// </summary>
        public static bool SetMinMax(IGenerator generator, decimal min, decimal max)
        {
            bool appliedMinMax = false;
            var minMaxGenerator = generator as IMinMaxGenerator<type>;
            if (minMaxGenerator != null)
            {
                minMaxGenerator.MinValue = (type) Convert.ChangeType(min, typeof (type));
                minMaxGenerator.MaxValue = (type) Convert.ChangeType(max, typeof (type));
                appliedMinMax = true;;
            }
            return appliedMinMax;
        }

        /// <summary>
        /// Uses the same conversion as SetMinMax, so an integer type argument rounds the values: a
        /// deviation of 0.4 becomes 0 for int.
        /// </summary>
        public static bool SetDeviationAndAverage(IGenerator generator, decimal dev, decimal average)
        {
            bool appliedDeviationAndValue = false;
            var distro = generator as IDistributionGenerator<type>;
            if (distro != null)
            {
                distro.Average =(type)Convert.ChangeType(average, typeof(type));
                distro.Deviation =(type)Convert.ChangeType(dev, typeof(type));
                appliedDeviationAndValue = true;
            }
            return appliedDeviationAndValue;
        }

        /// <summary>
        /// The caller supplies the range limits that suit this type argument. The generator's
        /// current bounds are then shown within those limits.
        /// </summary>
        internal static bool ConfigureMinMax(IGenerator generator, NumericUpDown minVal, NumericUpDown maxVal, decimal maximumValue, decimal minimumValue)
        {
            bool result = false;
            var minMaxGenerator = generator as IMinMaxGenerator<type>;
            if (minMaxGenerator != null)
            {
                // Minimum and Maximum are set before Value because NumericUpDown rejects a Value
                // outside its current range.
                minVal.Minimum = maxVal.Minimum = minimumValue;
                maxVal.Maximum = minVal.Maximum = maximumValue;
                minVal.Visible = maxVal.Visible = true;
                try
                {
                    // Convert.ToDecimal throws OverflowException when the generator's value lies
                    // beyond decimal, as double extremes do. The control is then pinned to the
                    // caller's limit.
                    maxVal.Value = Convert.ToDecimal(minMaxGenerator.MaxValue);
                }
                catch (OverflowException) //setting the property to the most it can hold OVERFLOW!
                {
                    maxVal.Value = maximumValue;
                }
                // Each bound has its own try, so an overflow on the maximum still lets the minimum
                // be filled.
                try
                {
                    minVal.Value = Convert.ToDecimal(minMaxGenerator.MinValue);
                }
                catch (OverflowException)
                {
                    minVal.Value = minimumValue;
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Average and deviation are converted with Convert.ToDecimal so the column control can
        /// hold them alongside the distribution style.
        /// </summary>
        internal static bool ConfigureDistribution(IGenerator generator, ColumnBasic columnBasic)
        {
            bool result = false;
            var distroGenerator = generator as IDistributionGenerator<type>;
            if (distroGenerator != null)
            {
                columnBasic.ConfigureDistrubution(
                    distroGenerator.StyleOfDistribution,
                    Convert.ToDecimal(distroGenerator.Average),
                    Convert.ToDecimal(distroGenerator.Deviation));
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Copies the sequence flag and the increment, converted to decimal, into the column
        /// control.
        /// </summary>
        internal static bool ConfigureSequenced(IGenerator generator, ColumnBasic columnBasic)
        {
            bool result = false;
            var sequenceGenerator = generator as ISequenceGenerator<type>;
            if (sequenceGenerator != null)
            {
                result = true;
                columnBasic.ConfigSequence(sequenceGenerator.UseSequence, Convert.ToDecimal(sequenceGenerator.Increment));
            }
            return result;
        }

        /// <summary>
        /// Only the style is stored, so no numeric conversion takes place and nothing can overflow.
        /// </summary>
        internal static bool SetDistribution(IGenerator generator, StyleOfDistribution distribution)
        {
            bool res = false;
            var distroGenerator = generator as IDistributionGenerator<type>;
            if (distroGenerator != null)
            {
                distroGenerator.StyleOfDistribution = distribution;
                res = true;
            }
            return res;
        }

        /// <summary>
        /// p becomes the UseSequence flag. The increment is converted with Convert.ChangeType,
        /// which rounds for integer types just as SetMinMax does.
        /// </summary>
        internal static bool SetSequence(IGenerator generator, bool p, decimal val)
        {
            bool result = false;
            var sequenceGenerator = generator as ISequenceGenerator<type>;
            if (sequenceGenerator != null)
            {
                sequenceGenerator.UseSequence = p;
                sequenceGenerator.Increment = (type) Convert.ChangeType(val, typeof (type));
                result = true;
            }
            return result;
        }
    }

    /// <summary>
    /// SqlMoney does not implement IConvertible, so the generic helper's Convert calls cannot
    /// produce it. These methods use its constructor and ToDecimal instead.
    /// </summary>
    class SQLMoneyTypeHelper
    {
        internal static bool Configure(IGenerator generator, NumericUpDown minVal, NumericUpDown maxVal)
        {
            bool result = false;
            var minMaxGenerator = generator as IMinMaxGenerator<SqlMoney>;
            if (minMaxGenerator != null)
            {
                // The limits come from SqlMoney's own range, which fits inside decimal, so these
                // ToDecimal calls cannot overflow.
                minVal.Minimum = maxVal.Minimum = SqlMoney.MinValue.ToDecimal();
                maxVal.Maximum = minVal.Maximum = SqlMoney.MaxValue.ToDecimal();
                minVal.Visible = maxVal.Visible = true;
                // Value reads the underlying decimal. A null SqlMoney throws SqlNullValueException
                // here.
                maxVal.Value = minMaxGenerator.MaxValue.Value;
                minVal.Value = minMaxGenerator.MinValue.Value;
                result = true;
            }
            return result;
        }

        internal static bool SetMinMax(IGenerator generator, decimal min, decimal max)
        {
            bool result = false;
            var minMaxGenerator = generator as IMinMaxGenerator<SqlMoney>;
            if (minMaxGenerator != null)
            {
                // The SqlMoney constructor throws OverflowException for a decimal beyond the money
                // range.
                minMaxGenerator.MinValue = new SqlMoney(min);
                minMaxGenerator.MaxValue = new SqlMoney(max);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// p becomes the UseSequence flag, and the increment is wrapped in a new SqlMoney.
        /// </summary>
        internal static bool SetSequence(IGenerator generator, bool p, decimal val)
        {
            bool result = false;
            var sequenceGenerator = generator as ISequenceGenerator<SqlMoney>;
            if (sequenceGenerator != null)
            {
                sequenceGenerator.UseSequence = p;
                sequenceGenerator.Increment = new SqlMoney(val);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The SqlMoney increment is turned into a decimal with ToDecimal before it reaches
        /// ConfigSequence.
        /// </summary>
        internal static bool ConfigureSequenced(IGenerator generator, ColumnBasic columnBasic)
        {
            bool result = false;
            var SequenceGenerator = generator as ISequenceGenerator<SqlMoney>;
            if (SequenceGenerator != null)
            {
                result = true;
                columnBasic.ConfigSequence(SequenceGenerator.UseSequence, SequenceGenerator.Increment.ToDecimal());
            }
            return result;
        }
    }

    /// <summary>
    /// SqlDecimal can hold values beyond decimal, so reading its bounds into the controls needs
    /// overflow handling that the money helper does not.
    /// </summary>
    class SQLDecimalTypeHelper
    {
        internal static bool Configure(IGenerator generator, NumericUpDown minVal, NumericUpDown maxVal)
        {
            bool result = false;
            var minMaxGenerator = generator as IMinMaxGenerator<SqlDecimal>;
            if (minMaxGenerator != null)
            {
                minVal.Visible = maxVal.Visible = true;
                // The control is limited to the decimal range, which is narrower than SqlDecimal;
                // values outside it throw when .Value is read and are pinned to the limit instead.
                minVal.Minimum = maxVal.Minimum = decimal.MinValue;
                maxVal.Maximum = minVal.Maximum = decimal.MaxValue;
                try
                {
                    minVal.Value = minMaxGenerator.MinValue.Value;
                }
                catch (OverflowException)
                {
                    minVal.Value = decimal.MinValue;
                }
                try
                {
                    maxVal.Value = minMaxGenerator.MaxValue.Value;
                }
                catch (OverflowException)
                {
                    maxVal.Value = decimal.MaxValue;
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The bounds arrive already as SqlDecimal and are stored unchanged, with no conversion or
        /// rounding.
        /// </summary>
        internal static bool SetMinMax(IGenerator generator, SqlDecimal min, SqlDecimal max)
        {
            bool result = false;
            var minMaxGenerator = generator as IMinMaxGenerator<SqlDecimal>;
            if (minMaxGenerator != null)
            {
                minMaxGenerator.MinValue = min;
                minMaxGenerator.MaxValue = max;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// The increment is handed to ConfigSequenceDecimal as a SqlDecimal without being converted
        /// to decimal.
        /// </summary>
        internal static bool ConfigureSequenced(IGenerator generator, ColumnBasic columnBasic)
        {
            bool result = false;
            var SequenceGenerator = generator as ISequenceGenerator<SqlDecimal>;
            if (SequenceGenerator != null)
            {
                result = true;
                columnBasic.ConfigSequenceDecimal(SequenceGenerator.UseSequence, SequenceGenerator.Increment);
            }
            return result;
        }

        /// <summary>
        /// Both the flag and the SqlDecimal increment are stored as given.
        /// </summary>
        internal static bool SetSequence(IGenerator generator, bool p, SqlDecimal val)
        {
            bool result = false;
            var SequenceGenerator = generator as ISequenceGenerator<SqlDecimal>;
            if (SequenceGenerator != null)
            {
                SequenceGenerator.UseSequence = p;
                SequenceGenerator.Increment = val;
                result = true;
            }
            return result;
        }
    }
}
