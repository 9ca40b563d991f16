/*
 * A label that reports, through the read-only IsTextTrimmed property, whether its text needs more
 * room than it is given. During measure it measures the template's PART_TextBlock with no width
 * limit when not wrapping, or at the available width when wrapping, and stores the full size.
 * During arrange it compares that stored size with the final bounds. The stored size links the two
 * passes, so arrange depends on the measure pass that runs before it.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZalriLio.Honeycomb.Wpf.Controls
{
    [TemplatePart(Name = PART_TextBlock, Type = typeof (TextBlock))]
    public class TrimmedLabel : Control
    {
        #region Member fields

        private const string PART_TextBlock = "PART_TextBlock";
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof (string), typeof (TrimmedLabel), new PropertyMetadata(null));

        /// <summary>
        /// IsTextTrimmed is set through this key, while IsTextTrimmedProperty below is the handle
        /// used for reading, binding and triggers.
        /// </summary>
        public static readonly DependencyPropertyKey IsTextTrimmedPropertyKey =
            DependencyProperty.RegisterReadOnly("IsTextTrimmed", typeof (bool), typeof (TrimmedLabel),
                new PropertyMetadata(false));

        public static readonly DependencyProperty IsTextTrimmedProperty = IsTextTrimmedPropertyKey.DependencyProperty;

        public static readonly DependencyProperty TextWrappingProperty =
            DependencyProperty.Register("TextWrapping", typeof (TextWrapping), typeof (TrimmedLabel),
                new PropertyMetadata(TextWrapping.NoWrap));

        private TextBlock m_TextBlock;
        /// <summary>
        /// The size the text needs without trimming, written in MeasureOverride and read in
        /// ArrangeOverride. It stays empty until a template part is found.
        /// </summary>
        private Size m_TextBlockFullSize;

        #endregion

        #region .ctor/Init

        static TrimmedLabel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (TrimmedLabel),
                new FrameworkPropertyMetadata(typeof (TrimmedLabel)));
        }

        #endregion

        #region Properties

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsTextTrimmed
        {
            get { return (bool) GetValue(IsTextTrimmedProperty); }
            private set { SetValue(IsTextTrimmedPropertyKey, value); }
        }

        public TextWrapping TextWrapping
        {
            get { return (TextWrapping) GetValue(TextWrappingProperty); }
            set { SetValue(TextWrappingProperty, value); }
        }

        #endregion

        #region Methods

        public override void OnApplyTemplate()
        {
            m_TextBlock = GetTemplateChild(PART_TextBlock) as TextBlock;

            base.OnApplyTemplate();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Without the template part the full size is empty, so arrange reports no trimming.
            if (m_TextBlock != null)
            {
                if (TextWrapping == TextWrapping.NoWrap)
                {
                    m_TextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    m_TextBlockFullSize = m_TextBlock.DesiredSize;
                }
                else
                {
                    m_TextBlock.Measure(new Size(constraint.Width, double.PositiveInfinity));
                    m_TextBlockFullSize = m_TextBlock.DesiredSize;
                }
            }
            else
                m_TextBlockFullSize = new Size();

            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (TextWrapping == TextWrapping.NoWrap)
                IsTextTrimmed = m_TextBlockFullSize.Width > arrangeBounds.Width;
            else
                IsTextTrimmed = m_TextBlockFullSize.Height > arrangeBounds.Height;
            return base.ArrangeOverride(arrangeBounds);
        }

        #endregion
    }
}
