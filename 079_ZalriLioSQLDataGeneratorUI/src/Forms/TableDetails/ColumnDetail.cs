/*
 * Edits the data-generation settings for one table column. It shows a generator picker at the top,
 * a panel that hosts a settings control for the chosen generator or for a foreign key, and a Save
 * as button. ConfigureFieldAndTable stores the table and field, resets the picker, then either
 * rebuilds the hosted control or, when the table is null, only removes the old one. Changes made
 * in the hosted control and picks in the picker are both re-raised through this control's Modified
 * event.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.SQLDataGenerator.UI.Controls;

namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    public partial class ColumnDetail : UserControl, IGeneratorSimpleUIEx
    {
        private DataGeneratorController m_DataGeneratorController;
        /// <summary>
        /// The control currently docked in panel1, and the same object again in the next field when
        /// it also implements the extended interface, otherwise null.
        /// </summary>
        private IGeneratorSimpleUI m_MainControl;
        private IGeneratorSimpleUIEx m_MainControlEx;
        private SDGField m_SDGField;
        private SDGTable m_SDGTable;
        private IContainer components;
        private Panel panel1;
        private SelectGenerator m_SelectGenerator;
        private Panel panel2;
        private Label label1;
        private ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor interactiveHelpAnchor1;
        private Button saveRegEx;

        public ColumnDetail()
        {
            InitializeComponent();

            interactiveHelpAnchor1.HelpText = Properties.Resources.SDG_IH_SelectGenerators;
        }

        public ModifiedGeneratorDataEventHandler Modified { get; set; }

        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            // The old field is kept so that DeletePreviousUserControl can detach its generator
            // from the control being removed.
            var previousGeneratorField = m_SDGField;
            m_SDGTable = table;
            m_SDGField = field;

            SetupSelectGenerator();

            if (m_SDGTable != null)
            {
                RefreshDetails(previousGeneratorField);
            }
            else
                DeletePreviousUserControl(previousGeneratorField);
        }

        public void SetUpGeneratorFactory(DataGeneratorController dataGeneratorController)
        {
            m_DataGeneratorController = dataGeneratorController;
        }

        private void RefreshDetails(SDGField previousGeneratorField)
        {
            SuspendLayout();
            DeletePreviousUserControl(previousGeneratorField);

            var v = CreateUserControl();
            // The separator and heading are shown only when CreateUserControl found a settings
            // control to host.
            panel2.Visible = label1.Visible = v != UIGeneratorStyle.None;

            // This pairs with the unsubscription in DeletePreviousUserControl, so a disposed
            // control no longer reaches ModifiedHandler.
            if (m_MainControl != null) m_MainControl.Modified += ModifiedHandler;
            HookUpSaveAs();

            ResumeLayout(false);
            PerformLayout();
        }

        private void HookUpSaveAs()
        {
            // This reads m_SDGField.Generator, so RefreshDetails needs a non-null field.
            saveRegEx.Enabled = !(m_SDGField.Generator is ICannotSaveAsGenerator);
        }

        private void DeletePreviousUserControl(SDGField previousGeneratorField)
        {
            var previousControl = m_MainControl as UserControl;
            if (previousControl != null)
            {
                // The control is removed from the panel before it is disposed. Both references are
                // then cleared so that no later call reaches the disposed control.
                panel1.Controls.Remove(previousControl);
                m_MainControl.Modified -= ModifiedHandler;
                previousControl.Dispose();

                m_MainControl = null;
                m_MainControlEx = null;
            }

            // The null-conditional covers the first configuration and the call from
            // GeneratorDetailEvent, where the previous field is null.
            var uiWirer = previousGeneratorField?.Generator as IGeneratorUI;
            if (uiWirer != null) uiWirer.UserControl = null;
        }

        private UIGeneratorStyle CreateUserControl()
        {
            // Generator details take precedence, then the foreign-key flag, and anything else
            // gives None. For example, a foreign-key column with no details gets a
            // ForeignKeyControl and GenericUI.
            var columnSetting = UIGeneratorStyle.GenericUI;

            if (m_SDGField.GeneratorDetails != null)
                columnSetting = CreateGeneratorSpecifiedUserControl(columnSetting);
            else if (m_SDGField.ForeignKey)
            {
                CreateForeignKeyUI();
                columnSetting = UIGeneratorStyle.GenericUI;
            }
            else
                columnSetting = UIGeneratorStyle.None;

            return columnSetting;
        }

        private void CreateForeignKeyUI()
        {
            var foreignKeyControl = new ForeignKeyControl();
            foreignKeyControl.ConfigureFieldAndTable(m_SDGTable, m_SDGField);

            panel1.Controls.Add(foreignKeyControl);
            foreignKeyControl.Dock = DockStyle.Fill;
            m_MainControl = foreignKeyControl;
            m_MainControlEx = m_MainControl as IGeneratorSimpleUIEx;
        }

        private void ModifiedHandler(object sender, ModifiedGeneratorDataEventArgs e)
        {
            if (Modified != null) Modified(this, e);
        }

        private void SetupSelectGenerator()
        {
            // This runs before RefreshDetails replaces the hosted control, so the controller goes
            // to the control that is still shown.
            if (m_MainControlEx != null)
                m_MainControlEx.SetUpGeneratorFactory(m_DataGeneratorController);

            var selectGenerator = m_SelectGenerator.Initialize(m_SDGField);
            if (m_SDGField != null)
            {
                if (m_SDGField.Generator != null && m_SDGField.GeneratorDetails != null)
                {
                    m_SelectGenerator.Text = m_SDGField.GeneratorDetails.DisplayName;
                    // The picker is enabled only when Initialize returns more than 1, so a result
                    // of 1 leaves it disabled.
                    m_SelectGenerator.Enabled = selectGenerator > 1;
                }
                else
                {
                    m_SelectGenerator.Enabled = false;
                }
            }
        }

        private void GeneratorDetailEvent(object sender, GeneratorDetailEventArgs eventArgs)
        {
            // Picks are ignored for computed and foreign-key columns.
            if (!m_SDGField.IsComputed &&
                m_SDGField.SDGFieldType != SDGFieldType.ForeignKey)
            {
                var generatorDetails = eventArgs.GeneratorDetails;
                // Details with no generator type name clear the column's generator.
                if (generatorDetails.GeneratorTypeName == null) generatorDetails = null;
                m_SDGField.AssignGenerator(generatorDetails);

                // The old field is the same object, so null is passed; the current control is
                // still removed through m_MainControl.
                RefreshDetails(null);
                if (Modified != null)
                    Modified(this, new ModifiedGeneratorDataEventArgs(m_SDGTable, m_SDGField));
            }
        }

        private void saveRegEx_Click(object sender, EventArgs e)
        {
            var saveMechanism = new SaveGeneratorAs(m_DataGeneratorController, m_SDGField);
            var generatorDetails = saveMechanism.SaveAs();

            // A null result means nothing was saved. Otherwise the saved details go through the
            // same path as a picker choice, so the field is reassigned and Modified is raised.
            if (generatorDetails != null)
            {
                GeneratorDetailEvent(this, new GeneratorDetailEventArgs(generatorDetails));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Child controls, including the hosted settings control, are disposed by the base
            // class along with this control.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.interactiveHelpAnchor1 = new ZalriLio.Shared.Controls.InteractiveHelp.InteractiveHelpAnchor();
            this.saveRegEx = new System.Windows.Forms.Button();
            this.m_SelectGenerator = new ZalriLio.SQLDataGenerator.UI.Controls.SelectGenerator();
            this.SuspendLayout();
            //
            // panel1
            //
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.panel1.BackColor = System.Drawing.SystemColors.Control;
            this.panel1.Location = new System.Drawing.Point(30, 56);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(619, 277);
            this.panel1.TabIndex = 3;
            //
            // panel2
            //
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.panel2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel2.Location = new System.Drawing.Point(104, 40);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(552, 1);
            this.panel2.TabIndex = 9;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label1.Location = new System.Drawing.Point(7, 33);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(93, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Generator settings";
            //
            // interactiveHelpAnchor1
            //
            this.interactiveHelpAnchor1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.interactiveHelpAnchor1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.interactiveHelpAnchor1.HelpSource = null;
            this.interactiveHelpAnchor1.HelpText = null;
            this.interactiveHelpAnchor1.Location = new System.Drawing.Point(545, 6);
            this.interactiveHelpAnchor1.MaximumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.MinimumSize = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.Name = "interactiveHelpAnchor1";
            this.interactiveHelpAnchor1.Size = new System.Drawing.Size(16, 16);
            this.interactiveHelpAnchor1.TabIndex = 10;
            //
            // saveRegEx
            //
            this.saveRegEx.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.saveRegEx.AutoSize = true;
            this.saveRegEx.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.saveRegEx.Image = ((System.Drawing.Image)(ZalriLio.SQLDataGenerator.UI.Properties.Resources.save_as));
            this.saveRegEx.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.saveRegEx.Location = new System.Drawing.Point(567, 3);
            this.saveRegEx.Name = "saveRegEx";
            this.saveRegEx.Size = new System.Drawing.Size(82, 23);
            this.saveRegEx.TabIndex = 28;
            this.saveRegEx.Text = "Save as...";
            this.saveRegEx.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.saveRegEx.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.saveRegEx.UseVisualStyleBackColor = true;
            this.saveRegEx.Click += new System.EventHandler(this.saveRegEx_Click);
            //
            // m_SelectGenerator
            //
            this.m_SelectGenerator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SelectGenerator.Location = new System.Drawing.Point(10, 3);
            this.m_SelectGenerator.Name = "m_SelectGenerator";
            this.m_SelectGenerator.Size = new System.Drawing.Size(574, 24);
            this.m_SelectGenerator.TabIndex = 4;
            this.m_SelectGenerator.GeneratorDetailEvent += new ZalriLio.SQLDataGenerator.UI.Controls.GeneratorDetailEvent(this.GeneratorDetailEvent);
            //
            // ColumnDetail
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMargin = new System.Drawing.Size(5, 5);
            this.AutoScrollMinSize = new System.Drawing.Size(650, 300);
            this.Controls.Add(this.saveRegEx);
            this.Controls.Add(this.interactiveHelpAnchor1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_SelectGenerator);
            this.Controls.Add(this.panel1);
            this.Name = "ColumnDetail";
            this.Size = new System.Drawing.Size(655, 333);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
