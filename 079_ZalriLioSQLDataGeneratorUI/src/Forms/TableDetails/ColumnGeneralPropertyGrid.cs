using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;
using ZalriLio.DalbeBex.Engine;

using ZalriLio.SQLDataGenerator.UI.Common;
using ZalriLio.SQLDataGenerator.UI.UI_Grid_Controls.LiveDatabaseSource;
using System.Runtime.CompilerServices;

namespace ZalriLio.SQLDataGenerator.UI.Forms.TableDetails
{
    /// <summary>
    /// Flexible property grid editor for column generators.
    /// </summary>
    public class ColumnGeneralPropertyGrid : UserControl, IGeneratorSimpleUI
    {
        public ColumnGeneralPropertyGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This may be null; it is checked before being raised.
        /// </summary>
        public ModifiedGeneratorDataEventHandler Modified { get; set; }

        /// <summary>
        /// This must run before any edit: SetPropertyValue uses the stored field and table. The
        /// field must not be null, because RefreshDetails reads its Generator.
        /// </summary>
        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            m_SDGTable = table;
            m_SDGField = field;
            RefreshDetails();
        }

        /// <summary>
        /// Setups the type convertors.
        /// </summary>
        /// <param name="info">The property info instance.</param>
        /// <param name="propSpec">The active property specification.</param>
        private static void SetupTypeConvertors(PropertyInfo info, PropertySpec propSpec)
        {
            // Only attributes declared directly on this property are read, and only the first one
            // found is used.
            object[] attributes = info.GetCustomAttributes(typeof(TypeConverterAttribute), false);
            if (attributes.Length > 0)
            {
                TypeConverterAttribute attribute = (TypeConverterAttribute)attributes[0];
                propSpec.ConverterTypeName = attribute.ConverterTypeName;
            }
        }

        /// <summary>
        /// Setups the type of the editor.
        /// </summary>
        /// <param name="info">The property info instance.</param>        
        /// <param name="propSpec">The active property specification.</param>
        private static void SetupEditorType(PropertyInfo info, PropertySpec propSpec)
        {
            // Special Editor handling first
            if (info.PropertyType == typeof(LiveDatabaseSource))
            {
                // This return keeps an EditorAttribute on the property from replacing the
                // LiveDatabaseSource editor.
                propSpec.EditorTypeName = typeof(LiveDatabaseSourceFormatEditor).AssemblyQualifiedName;
                return;
            }

            // Otherwise the standard ones
            object[] attributes = info.GetCustomAttributes(typeof(EditorAttribute), false);
            if (attributes.Length > 0)
            {
                EditorAttribute attribute = (EditorAttribute)attributes[0];
                propSpec.EditorTypeName = attribute.EditorTypeName;
            }
        }

        /// <summary>
        /// Determines whether the property info marks as read only based on certain pre-defined attributes.
        /// </summary>
        /// <param name="info">The property info instance.</param>
        /// <param name="field">The active field instance used to query properties who's 
        /// read only state is derived from other field properties, eg. null proprtion is
        /// read only if the field doesnt allow nulls.</param>
        /// <returns>True if the property is readonly, false otherwise.</returns>
        private static bool IsAttributeReadOnly(PropertyInfo info, SDGField field)
        {
            bool readOnly = false;
            switch (info.Name)
            {
                case "Unique":
                    readOnly = field.Unique;
                    readOnly = false;
                    break;
                // Both null settings are locked when the column does not allow nulls.
                case "NullProportion": // is readonly if nulls are not allowed
                case "NullsAllowed":
                    readOnly = !field.AllowsNulls;
                    break;
            }
            return readOnly;
        }

        /// <summary>
        /// Retrieves the catergory description.
        /// </summary>
        /// <param name="info">The property info instance.</param>
        /// <param name="category">The resulting category of the property.</param>
        /// <param name="description">The resulting description of the property.</param>
        private static bool GetCatergoryDescription(PropertyInfo info, ref string category, ref string description)
        {
            bool showProperty = true;
            switch (info.Name)
            {
                case "UIGeneratorStyle":    // Do not show this property
                    showProperty = false;
                    break;

                // Defaults for standard properties
                case "Unique":
                    category = "Standard";
                    description = "Specifies if the data is unique or not";
                    break;
                case "Seed":
                    category = "Standard";
                    description = "Specifies the seed of the data";
                    break;
                case "NullsAllowed":
                    category = "Standard";
                    description = "Specifies if nulls are allowed or not";
                    break;
                case "NullProportion":
                    category = "Standard";
                    // For example, 0.25 means about a quarter of the generated values are null.
                    description = "Specifies the proportion of nulls (1=100%)";
                    break;
                default:
                    // Set the default category and description as 
                    // per the generators instance attributes
                    category = "Specific";
                    description = string.Empty;
                    break;
            }

            // Fetch catergory defaults from attributes
            object[] catergoryAttrs = info.GetCustomAttributes(typeof(CategoryAttribute), false);
            // A CategoryAttribute or DescriptionAttribute on the property overrides the defaults
            // set above, including those for the standard properties.
            if (catergoryAttrs.Length > 0)
            {
                CategoryAttribute catergoryAttr = (CategoryAttribute)catergoryAttrs[0];
                category = catergoryAttr.Category;
            }

            // Fetch description defaults from attributes
            object[] descriptionAttrs = info.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (descriptionAttrs.Length > 0)
            {
                DescriptionAttribute descriptionAttr = (DescriptionAttribute)descriptionAttrs[0];
                description = descriptionAttr.Description;
            }

            return showProperty;

        }

        /// <summary>
        /// Gets the value back from the generator instance.
        /// </summary>
        /// <param name="sender">The instance raising the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void GetPropertyValue(object sender, PropertySpecEventArgs e)
        {
        }

        /// <summary>
        /// Sets the value from the generator instance.
        /// </summary>
        /// <param name="sender">The instance raising the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void SetPropertyValue(object sender, PropertySpecEventArgs e)
        {
            // Only properties registered by ConfigureProperties are written. Modified is raised
            // only after SetValue returns, so a setter that throws reports no change.
            if (m_PropertyInfos.ContainsKey(e.Property.Name))
            {
                IGenerator generator = m_SDGField.Generator;
                if (generator != null)
                {
                    m_PropertyInfos[e.Property.Name].SetValue(generator, e.Value, null);
                    if (Modified != null)
                        Modified(this, new ModifiedGeneratorDataEventArgs(m_SDGTable, m_SDGField));
                }
            }
        }

        /// <summary>
        /// Refreshes the details.
        /// </summary>
        private void RefreshDetails()
        {
            // A fresh bag is built on every refresh so the grid never shows rows or handlers left
            // over from the previous field.
            m_PropertyBag = new PropertyTable();
            m_PropertyBag.GetValue += GetPropertyValue;
            m_PropertyBag.SetValue += SetPropertyValue;
            ConfigureProperties(m_SDGField, m_SDGField.Generator);
            // The bag is assigned to the grid only after it is fully populated, so the grid reads
            // the complete set of rows.
            m_PropertyGrid.SelectedObject = m_PropertyBag;
        }

        /// <summary>
        /// Configures the properties from the given generator instance.
        /// </summary>
        /// <param name="field">The field.</param>
        /// <param name="generator">The generator.</param>
        private void ConfigureProperties(SDGField field, IGenerator generator)
        {
            // m_PropertyInfos is keyed by property name and filled with Add, so it must be emptied
            // before each rebuild. Otherwise names from the previous generator would stay matched,
            // or a repeated name would throw.
            m_PropertyInfos.Clear();

            // With no generator the grid is hidden and the bag stays empty, so no edits can reach
            // SetPropertyValue.
            if (generator != null)
            {
                // Get the properties via reflection from the meta data
                PropertyInfo[] infos = generator.GetType().GetProperties();

                // Show the grid
                m_PropertyGrid.Visible = true;

                // Add the properties to the grid
                foreach (PropertyInfo info in infos)
                {
                    // Check to see if the visibilty of the serialization is visible
                    DesignerSerializationVisibility visible = DesignerSerializationVisibility.Visible;
                    var annot = info.GetCustomAttributes(typeof(DesignerSerializationVisibilityAttribute), false);
                    if (annot.Length > 0)
                    {
                        visible = ((DesignerSerializationVisibilityAttribute)annot[0]).Visibility;
                    }

                    // Properties marked Hidden or Content are left out of the grid. Properties
                    // with no such attribute count as Visible.
                    if (visible == DesignerSerializationVisibility.Visible)
                    {
                        // Passing true also finds non-public accessors, so a property with a
                        // private setter still counts as writable and gets an editable row.
                        MethodInfo getMethod = info.GetGetMethod(true);
                        MethodInfo setMethod = info.GetSetMethod(true);

                        // Write-only properties are skipped because their current value cannot be
                        // read into the bag.
                        if (getMethod != null)
                        {
                            // Determine the category and descriptions
                            string category = "Standard";
                            string description = "Description";
                            // A false result drops the property entirely. Only UIGeneratorStyle
                            // returns false.
                            if (GetCatergoryDescription(info, ref category, ref description))
                            {
                                PropertySpec spec = new PropertySpec(info.Name,
                                    info.PropertyType,
                                    category,
                                    description);

                                SetupEditorType(info, spec);
                                SetupTypeConvertors(info, spec);

                                List<Attribute> attributes = new List<Attribute>();
                                foreach (var attribute in info.GetCustomAttributes(false))
                                {
                                    Attribute attr = attribute as Attribute;
                                    if (attr != null)
                                    {
                                        attributes.Add(attr);
                                    }
                                }

                                // A property with no setter, or one locked by the field's null
                                // rules, is shown read-only. The computed ReadOnly attribute is
                                // appended after any attributes declared on the property.
                                if (setMethod == null || IsAttributeReadOnly(info, field))
                                    attributes.Add(ReadOnlyAttribute.Yes);
                                else
                                    attributes.Add(ReadOnlyAttribute.No);

                                // The display name changes only for a unique column; the property
                                // name in the bag stays "Unique", so lookups by name still match.
                                if (info.Name == "Unique" && field.Unique)
                                {
                                    attributes.Add(new DisplayNameAttribute(info.Name + " (recommended True)"));
                                }

                                spec.Attributes = attributes.ToArray();
                                m_PropertyBag.Properties.Add(spec);
                                m_PropertyBag[info.Name] = info.GetValue(generator, null);
                                m_PropertyInfos.Add(info.Name, info);
                            }
                        }
                    }
                }
            }
            else
            {
                // Hide the grid since we dont know what to show
                m_PropertyGrid.Visible = false;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_PropertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // m_PropertyGrid
            // 
            this.m_PropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PropertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.m_PropertyGrid.Location = new System.Drawing.Point(0, 0);
            this.m_PropertyGrid.Name = "m_PropertyGrid";
            this.m_PropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.m_PropertyGrid.Size = new System.Drawing.Size(565, 298);
            this.m_PropertyGrid.TabIndex = 5;
            // 
            // ColumnGeneralPropertyGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_PropertyGrid);
            this.Name = "ColumnGeneralPropertyGrid";
            this.Size = new System.Drawing.Size(600, 300);
            this.ResumeLayout(false);

        }

        private PropertyTable m_PropertyBag;
        private SDGField m_SDGField;
        private SDGTable m_SDGTable;

        // Components
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PropertyGrid m_PropertyGrid;

        // Local components
        private readonly Dictionary<string, PropertyInfo> m_PropertyInfos = new Dictionary<string, PropertyInfo>();
    }
}
