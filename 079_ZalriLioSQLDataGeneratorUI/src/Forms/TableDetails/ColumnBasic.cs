/*
 * Edits the shared settings of one column's data generator: seed, uniqueness, nulls and their
 * percentage, a min/max range, and sequential versus random values. ConfigureFieldAndTable must
 * run first. It casts the field's generator to optional capability interfaces, and each Configure
 * method shows or hides its controls depending on whether that cast succeeded, loading values
 * while m_Initializing blocks write-back. After that, the event handlers push edits into the
 * generator through one type helper per numeric type and raise Modified so the project is marked
 * dirty.
 */
using System;
using System.Data.SqlTypes;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.Engine.Utils;
using ZalriLio.SQLDataGenerator.UI.Controls;
using ZalriLio.SQLDataGenerator.UI.Properties;
using ZalriLio.Shared.Controls.InteractiveHelp;

namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    public partial class ColumnBasic : UserControl, IGeneratorSimpleUIEx
    {
        private DataGeneratorController m_DataGeneratorController;
        /// <summary>
        /// True while controls are being loaded from the model, so the ValueChanged and
        /// CheckedChanged handlers neither write back to the generator nor raise Modified.
        /// </summary>
        private bool m_Initializing;
        /// <summary>
        /// This and the following capability fields are views of m_SDGField.Generator obtained with
        /// as; each is null when the generator lacks that interface, which hides the matching
        /// controls.
        /// </summary>
        private IMinMaxGenerator<DateTime> m_MaxMinDate;
        private INullableGenerator m_Nullable;
        private SDGField m_SDGField;
        private SDGTable m_SDGTable;
        private ISeedableGenerator m_Seedable;
        private IUniqueableGenerator m_Uniquable;


        /// <summary>
        /// The help texts are assigned after InitializeComponent because the designer code sets
        /// every anchor's HelpText to null.
        /// </summary>
        public ColumnBasic()
        {
            InitializeComponent();

            m_MinMaxIH.HelpText = Resources.SDG_IH_MinMaxValue;
            interactiveHelpAnchor1.HelpText = Resources.SDG_IH_DistributionGroup;
            interactiveHelpAnchor2.HelpText = Resources.SDG_IH_Seed;
        }

        #region IGeneratorSimpleUI Members

        /// <summary>
        /// Invoked by MakeProjectDirty with the current table and field; it must be assigned before
        /// the first user edit reaches MakeProjectDirty.
        /// </summary>
        public ModifiedGeneratorDataEventHandler Modified { get; set; }

        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            m_Initializing = true;
            m_SDGTable = table;
            m_SDGField = field;

            m_Nullable = m_SDGField.Generator as INullableGenerator;
            m_Seedable = m_SDGField.Generator as ISeedableGenerator;
            m_Uniquable = m_SDGField.Generator as IUniqueableGenerator;
            m_MaxMinDate = m_SDGField.Generator as IMinMaxGenerator<DateTime>;

            // Widened to the decimal extremes before ConfigureMinMax, because a NumericUpDown
            // throws when Value is set outside Minimum..Maximum and the sequencing helpers may
            // assign the step through ConfigSequence.
            m_SequenceValue.Minimum = Decimal.MinValue;
            m_SequenceValue.Maximum = Decimal.MaxValue;
            
            // Order matters: ConfigureMinMax sets the spinner limits that the narrowing below
            // copies, and every step runs with m_Initializing true.
            ConfigureSeed();
            ConfigureUnique();
            ConfigureMinMax();
            ConfigureNulls();

            // Except for SqlDecimal generators, the step spinner is then narrowed to whatever
            // limits ConfigureMinMax left on the min and max spinners.
            if (!(m_SDGField.Generator is IMinMaxGenerator<SqlDecimal>))
            {
                m_SequenceValue.Minimum = m_MinValue.Minimum;
                m_SequenceValue.Maximum = m_MaxValue.Maximum;
            }

            m_Initializing = false;
        }

        public void SetUpGeneratorFactory(DataGeneratorController dataGeneratorController)
        {
            m_DataGeneratorController = dataGeneratorController;
        }

        #endregion

        /// <summary>
        /// A stored seed outside the spinner's range widens Minimum or Maximum first, since setting
        /// Value outside the range throws; for example, a seed above Int32.MaxValue raises Maximum
        /// to that seed.
        /// </summary>
        internal void ConfigureSeed()
        {
            if (m_Seedable != null)
            {
                m_SeedLabel.Visible = m_Seed.Visible = true;

                if (m_Seedable.Seed > Convert.ToInt64(m_Seed.Maximum))
                {
                    m_Seed.Maximum = m_Seedable.Seed;
                }

                if (m_Seedable.Seed < Convert.ToInt64(m_Seed.Minimum))
                {
                    m_Seed.Minimum = m_Seedable.Seed;
                }

                m_Seed.Value = m_Seedable.Seed;
            }
            else
            {
                // The seed help anchor is hidden along with the seed label and spinner.
                interactiveHelpAnchor2.Visible = m_SeedLabel.Visible = m_Seed.Visible = false;
            }
        }

        internal void ConfigureUnique()
        {
            if (m_Uniquable != null)
            {
                m_Unique.Visible = true;
                m_Unique.Checked = m_Uniquable.Unique;

                // The constraint warning is driven by m_SDGField.Unique (the column's own
                // constraint), not by the checkbox.
                m_Unique.Enabled = !m_SDGField.Unique;
                m_Unique.Enabled = true;

                // The icon appears when the column has a unique constraint but the generator is
                // not set to produce unique values; its tooltip is replaced by text built from the
                // field.
                UniqueWarningIcon.Visible = m_SDGField.Unique && !m_Unique.Checked;
                toolTip1.SetToolTip(UniqueWarningIcon, SDGFieldUtilities.UniqueMessage(m_SDGField));
            }
            else
            {
                m_Unique.Visible = false;
            }
        }

        internal void ConfigureNulls()
        {
            bool status;

            if (m_Nullable != null)
            {
                m_PercentNull.Visible = m_NullsTitle.Visible = m_AllowNulls.Visible = status = true;
                m_AllowNulls.Checked = m_Nullable.NullsAllowed;
                // NullProportion is a fraction and the spinner shows a percentage, so 0.25 is
                // displayed as 25.
                m_PercentNull.Value = Convert.ToDecimal(m_Nullable.NullProportion*100.0);
                m_NullsTitle.Enabled = m_PercentNull.Enabled = m_AllowNulls.Enabled = m_SDGField.AllowsNulls;
                DisplayAllowWarningsNull();
            }
            else
            {
                m_PercentNull.Visible = m_NullsTitle.Visible = m_AllowNulls.Visible = status = false;
            }

            // Called directly to sync the percent spinner and title Enabled with the checkbox,
            // overriding the assignment above; m_Initializing is still true, so nothing is written
            // to the generator.
            OnAllowNullsValue(null, null);
        }

        /// <summary>
        /// Returns whether the generator supports a min/max range; it also decides whether the
        /// sequential/random group is shown.
        /// </summary>
        internal bool ConfigureMinMax()
        {
            bool isMinMaxable;
            bool format = false;
            bool format1 = false;

            if (m_MaxMinDate != null)
            {
                isMinMaxable = true;
            }
            else
            {
                // Non-short-circuit | makes every helper run; the result is true if any one of
                // them reports true.
                isMinMaxable = TypeHelper<Double>.ConfigureMinMax(m_SDGField.Generator, m_MinValue, m_MaxValue, Decimal.MaxValue, Decimal.MinValue)
                              | TypeHelper<Single>.ConfigureMinMax(m_SDGField.Generator, m_MinValue, m_MaxValue, 
                              Decimal.MaxValue, Decimal.MinValue) | TypeHelper<Int32>.ConfigureMinMax(m_SDGField.Generator,
                                m_MinValue, m_MaxValue, Int32.MaxValue, Int32.MinValue) | TypeHelper<Byte>.ConfigureMinMax(m_SDGField.Generator,
                                m_MinValue, m_MaxValue, Byte.MaxValue, Byte.MinValue) | TypeHelper<Int16>.ConfigureMinMax(m_SDGField.Generator, 
                                m_MinValue, m_MaxValue, Int16.MaxValue, Int16.MinValue) | TypeHelper<Int64>.ConfigureMinMax(m_SDGField.Generator, m_MinValue,
                                m_MaxValue,Int64.MaxValue, Int64.MinValue) | SQLDecimalTypeHelper.Configure(m_SDGField.Generator,m_MinValue, 
                                m_MaxValue) | SQLMoneyTypeHelper.Configure(m_SDGField.Generator,m_MinValue, m_MaxValue);

                if (isMinMaxable)
                {
                    // Each sequencing helper receives this control, and the group stays visible
                    // only if at least one reports true.
                    format1 = TypeHelper<Double>.ConfigureSequenced(m_SDGField.Generator, this) | TypeHelper<Single>.ConfigureSequenced(m_SDGField.Generator, this) |
                                    TypeHelper<Int32>.ConfigureSequenced(m_SDGField.Generator, this) | TypeHelper<Byte>.ConfigureSequenced(m_SDGField.Generator, this) |
                                    TypeHelper<Int16>.ConfigureSequenced(m_SDGField.Generator, this) | TypeHelper<Int64>.ConfigureSequenced(m_SDGField.Generator, this) |
                                    SQLDecimalTypeHelper.ConfigureSequenced(m_SDGField.Generator, this) | SQLMoneyTypeHelper.ConfigureSequenced(m_SDGField.Generator, this);

                    if (format1)
                    {
                        // Distribution support is probed only for Int32, Single and Double, and
                        // only after sequencing succeeded.
                        format = TypeHelper<Int32>.ConfigureDistribution(m_SDGField.Generator, this) | TypeHelper<Single>.ConfigureDistribution(m_SDGField.Generator, this) |
                                    TypeHelper<Double>.ConfigureDistribution(m_SDGField.Generator, this);
                    }
                }
            }

            if (!isMinMaxable)
            {
                m_MinLabel.Visible = m_MinValue.Visible = m_MaxLabel.Visible = m_MaxValue.Visible = m_MinMaxIH.Visible = false;
            }

            // When no sequencing helper succeeded, the whole Distribution group is hidden,
            // including the step spinner and both radio buttons.
            if (!format1)
            {
                m_IncrementText.Visible = m_Sequence.Visible = m_SequenceValue.Visible = m_DistributionGroup.Visible = interactiveHelpAnchor1.Visible = m_Distribution.Visible = false;
            }

            if (!format && !format1)
            {
                m_Distribution.Visible = false;
            }
            return isMinMaxable;
        }

        /// <summary>
        /// Widens the current min/max so that val1 lies inside it; for example, with min 0 and max
        /// 10, a val1 of 15 makes max 15. Setting Value fires OnMinMaxChanged, which is inert only
        /// while m_Initializing is true.
        /// </summary>
        internal void ConfigureDistrubution(StyleOfDistribution styleOfDistribution, decimal val1, decimal val2)
        {
            if (val1 > m_MaxValue.Value)
            {
                m_MaxValue.Value = val1;
            }

            if (val1 < m_MinValue.Value)
            {
                m_MinValue.Value = val1;
            }
        }

        /// <summary>
        /// Checking a radio button fires its CheckedChanged handler, which enables or disables the
        /// step spinners before the value is loaded.
        /// </summary>
        internal void ConfigSequence(bool isSequenced, decimal value)
        {
            ConfigureSequenceChecks(isSequenced);
            m_SequenceValue.Visible = true;
            m_SequenceValue.Value = value;
        }

        /// <summary>
        /// Precision and Scale are copied from the value before the value itself is assigned.
        /// </summary>
        internal void ConfigSequenceDecimal(bool isSequenced, SqlDecimal value)
        {
            ConfigureSequenceChecks(isSequenced);
            m_SequenceDecimal.Visible = true;
            m_SequenceDecimal.Precision = value.Precision;
            m_SequenceDecimal.Scale = value.Scale;
            m_SequenceDecimal.Value = value;
        }

        /// <summary>
        /// Edits made while controls are being loaded are not reported as modifications.
        /// </summary>
        private void MakeProjectDirty()
        {
            if (!m_Initializing)
            {
                Modified(this, new ModifiedGeneratorDataEventArgs(m_SDGTable, m_SDGField));
            }
        }

        /// <summary>
        /// Both radio buttons sit in m_DistributionGroup, so checking one unchecks the other.
        /// </summary>
        private void ConfigureSequenceChecks(bool isSequenced)
        {
            if (isSequenced)
            {
                m_Sequence.Checked = true;
            }
            else
            {
                m_Distribution.Checked = true;
            }
        }

        /// <summary>
        /// Short-circuit || stops at the first helper that returns true. If a helper throws
        /// ArgumentOutOfRangeException, ConfigureMinMax is rerun before the message is shown; it
        /// runs with m_Initializing false, so any spinner value it changes re-enters this handler.
        /// </summary>
        private void OnMinMaxChanged(object sender, EventArgs e)
        {
            if (!m_Initializing)
            {
                try
                {
                    if (TypeHelper<Double>.SetMinMax(m_SDGField.Generator, m_MinValue.Value, m_MaxValue.Value) 
                        || TypeHelper<Single>.SetMinMax(m_SDGField.Generator, m_MinValue.Value, m_MaxValue.Value) || TypeHelper<Int32>.SetMinMax(m_SDGField.Generator, m_MinValue.Value, m_MaxValue.Value)
                        || TypeHelper<Byte>.SetMinMax(m_SDGField.Generator, m_MinValue.Value, m_MaxValue.Value) || TypeHelper<Int16>.SetMinMax(m_SDGField.Generator, m_MinValue.Value, m_MaxValue.Value)
                        || TypeHelper<Int64>.SetMinMax(m_SDGField.Generator,m_MinValue.Value, m_MaxValue.Value) || SQLDecimalTypeHelper.SetMinMax(m_SDGField.Generator, m_MinValue.Value, m_MaxValue.Value)
                        || SQLMoneyTypeHelper.SetMinMax(m_SDGField.Generator, m_MinValue.Value, m_MaxValue.Value))
                    {
                        MakeProjectDirty();
                    }
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    ConfigureMinMax();
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void OnChangedSeed(object sender, EventArgs e)
        {
            if (!m_Initializing && m_Seedable != null)
            {
                // The decimal spinner value is converted with Convert.ToInt32 before it is stored
                // as the seed.
                m_Seedable.Seed = Convert.ToInt32(m_Seed.Value);
                MakeProjectDirty();
            }
        }

        private void OnChangedUnique(object sender, EventArgs e)
        {
            if (m_Uniquable != null)
            {
                if (!m_Initializing)
                {
                    // The setter may refuse the change; after the message, the checkbox is
                    // reloaded from the generator's actual value with m_Initializing raised, so
                    // that reload does not re-enter this write-back.
                    try
                    {
                        m_Uniquable.Unique = m_Unique.Checked;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "SQL Data Generator");
                    }

                    m_Initializing = true;
                    m_Unique.Checked = m_Uniquable.Unique;
                    m_Initializing = false;

                    MakeProjectDirty();
                }

                // The warnings are refreshed even during initialization because this line sits
                // outside the m_Initializing check.
                UniqueWarningIcon.Visible = m_SDGField.Unique && !m_Unique.Checked;
                DisplayAllowWarningsNull();
            }
        }

        /// <summary>
        /// Also called with null arguments from ConfigureNulls; the Enabled updates always run,
        /// while the generator is updated only outside initialization.
        /// </summary>
        private void OnAllowNullsValue(object sender, EventArgs e)
        {
            m_PercentNull.Enabled = m_AllowNulls.Checked;
            m_NullsTitle.Enabled = m_AllowNulls.Checked;

            if (!m_Initializing && m_Nullable != null)
            {
                m_Nullable.NullsAllowed = m_AllowNulls.Checked;
                MakeProjectDirty();
            }
            DisplayAllowWarningsNull();
        }

        private void DisplayAllowWarningsNull()
        {
            // Shown only when uniqueness is on, nulls are allowed and the percentage is above
            // zero, for example unique, allowed and 5 percent.
            AllowNullsWarning.Visible = m_Unique.Checked && m_AllowNulls.Checked && (m_PercentNull.Value > 0);
        }

        private void OnSelectedSequence(object sender, EventArgs e)
        {
            m_SequenceValue.Enabled = true;
            m_SequenceDecimal.Enabled = true;
            SetSequence(true);
        }

        private void OnSelectedDistribution(object sender, EventArgs e)
        {
            m_SequenceValue.Enabled = false;
            m_SequenceDecimal.Enabled = false;
            SetSequence(false);
        }

        /// <summary>
        /// Every helper except SQLDecimalTypeHelper receives m_SequenceValue; the SqlDecimal helper
        /// receives m_SequenceDecimal. The || chain stops at the first helper that returns true.
        /// </summary>
        private void SetSequence(bool val)
        {
            if (!m_Initializing)
            {
                if (TypeHelper<Double>.SetSequence(m_SDGField.Generator, val, m_SequenceValue.Value) ||
                    TypeHelper<Single>.SetSequence(m_SDGField.Generator, val, m_SequenceValue.Value) ||
                    TypeHelper<Int32>.SetSequence(m_SDGField.Generator, val, m_SequenceValue.Value) ||
                    TypeHelper<Byte>.SetSequence(m_SDGField.Generator, val, m_SequenceValue.Value) ||
                    TypeHelper<Int16>.SetSequence(m_SDGField.Generator, val, m_SequenceValue.Value) ||
                    TypeHelper<Int64>.SetSequence(m_SDGField.Generator, val, m_SequenceValue.Value) ||
                    SQLDecimalTypeHelper.SetSequence(m_SDGField.Generator, val, m_SequenceDecimal.Value)||
                    SQLMoneyTypeHelper.SetSequence(m_SDGField.Generator, val, m_SequenceValue.Value))
                {
                    MakeProjectDirty();
                }
            }
        }

        private void OnChangedSequence(object sender, EventArgs e)
        {
            // Both step spinners are wired here; the sequenced flag is read from the Sequential
            // radio button rather than from the sender.
            SetSequence(m_Sequence.Checked);
        }

        private void OnPercentageNullsChanged(object sender, EventArgs e)
        {
            if (!m_Initializing && m_Nullable != null)
            {
                // The percentage is converted back to a fraction, so 25 becomes 0.25f.
                m_Nullable.NullProportion = (float) (Convert.ToDouble(m_PercentNull.Value)/100.0);
                DisplayAllowWarningsNull();
                MakeProjectDirty();
            }
        }

        private void Distribution_Enter(object sender, EventArgs e)
        {
        }

        private void m_NullsTitle_Click(object sender, EventArgs e)
        {
        }

        private void OnSaveAs(object sender, EventArgs e)
        {
            // Relies on SetUpGeneratorFactory having supplied the controller and on
            // ConfigureFieldAndTable having set the field.
            new SaveGeneratorAs(m_DataGeneratorController, m_SDGField).SaveAs();
        }
    }
}
