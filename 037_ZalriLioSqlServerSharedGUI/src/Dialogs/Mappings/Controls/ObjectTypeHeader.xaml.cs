/*
 * Header control that exposes two TableViewModel values, Left and Right, and a
 * SynchronizationDirection as dependency properties, so markup can bind them and be updated when
 * they change. Apart from the property registrations and the CLR wrappers around GetValue and
 * SetValue, the code-behind holds no logic; any display comes from the markup loaded by
 * InitializeComponent.
 */
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Services.Mappings;
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.Controls
{
    public partial class ObjectTypeHeader : UserControl
    {
        /// <summary>
        /// Left and Right both default to null, so the header starts with no tables until values
        /// are bound or set.
        /// </summary>
        public static readonly DependencyProperty LeftProperty = DependencyProperty.Register(
            nameof(Left), typeof(TableViewModel), typeof(ObjectTypeHeader),
            new PropertyMetadata(default(TableViewModel)));

        public static readonly DependencyProperty RightProperty = DependencyProperty.Register(
            nameof(Right), typeof(TableViewModel), typeof(ObjectTypeHeader),
            new PropertyMetadata(default(TableViewModel)));

        /// <summary>
        /// Defaults to the enum's zero value until a binding or setter supplies a direction.
        /// </summary>
        public static readonly DependencyProperty SynchronizationDirectionProperty = DependencyProperty.Register(
            nameof(SynchronizationDirection), typeof(SynchronizationDirection), typeof(ObjectTypeHeader),
            new PropertyMetadata(default(SynchronizationDirection)));

        public ObjectTypeHeader()
        {
            InitializeComponent();
        }

        public SynchronizationDirection SynchronizationDirection
        {
            get => (SynchronizationDirection) GetValue(SynchronizationDirectionProperty);
            set => SetValue(SynchronizationDirectionProperty, value);
        }

        public TableViewModel Left
        {
            get => (TableViewModel) GetValue(LeftProperty);
            set => SetValue(LeftProperty, value);
        }

        public TableViewModel Right
        {
            get => (TableViewModel) GetValue(RightProperty);
            set => SetValue(RightProperty, value);
        }
    }
}
