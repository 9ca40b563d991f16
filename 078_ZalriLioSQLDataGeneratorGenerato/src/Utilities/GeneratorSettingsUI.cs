using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Generators.Utilities
{
    /// <summary>
    /// A generator's settings panel: its properties in a grid; each change goes to the generator and
    /// is reported through Modified.
    /// </summary>
    public class GeneratorSettingsUI : UserControl, IGeneratorSimpleUI
    {
        private SDGTable m_SDGTable;
        private SDGField m_SDGField;
        private readonly PropertyGrid m_Grid;
        private readonly object m_Generator;
        private readonly TypeDescriptionProvider m_Provider;

        public GeneratorSettingsUI(object generator)
        {
            // The members the generator hides from saving (its settings panel, this one among them)
            // stay out of the grid: reading them while this panel is built would build another.
            m_Generator = generator;
            m_Provider = new SavedPropertiesProvider(generator);
            TypeDescriptor.AddProvider(m_Provider, generator);
            m_Grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = generator, ToolbarVisible = false };
            m_Grid.PropertyValueChanged += (sender, e) => GeneratorChanged();
            Controls.Add(m_Grid);
        }

        /// <summary>
        /// The generator was changed outside the grid (by a settings panel's own button): the grid
        /// shows its new values and the change is reported.
        /// </summary>
        protected void GeneratorChanged()
        {
            m_Grid.Refresh();
            Modified?.Invoke(this, new ModifiedGeneratorDataEventArgs(m_SDGTable, m_SDGField));
        }

        public ModifiedGeneratorDataEventHandler Modified { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                TypeDescriptor.RemoveProvider(m_Provider, m_Generator);
            base.Dispose(disposing);
        }

        public void ConfigureFieldAndTable(SDGTable table, SDGField field)
        {
            m_SDGTable = table;
            m_SDGField = field;
        }

        /// <summary>
        /// Describes a generator by the properties it saves (DesignerSerializationVisibility not Hidden).
        /// </summary>
        private sealed class SavedPropertiesProvider : TypeDescriptionProvider
        {
            public SavedPropertiesProvider(object generator) : base(TypeDescriptor.GetProvider(generator))
            {
            }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                return new SavedProperties(base.GetTypeDescriptor(objectType, instance));
            }
        }

        private sealed class SavedProperties : CustomTypeDescriptor
        {
            public SavedProperties(ICustomTypeDescriptor parent) : base(parent)
            {
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                return GetProperties(null);
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                return new PropertyDescriptorCollection(base.GetProperties(attributes).Cast<PropertyDescriptor>()
                    .Where(p => p.SerializationVisibility != DesignerSerializationVisibility.Hidden).ToArray());
            }
        }
    }
}
