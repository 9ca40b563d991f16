using System;

namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    /// <summary>
    /// EventArgs subclass containing a boolean indicating whether a control should be enabled
    /// </summary>
    public class EnabledEventArgs : EventArgs
    {
        /// <summary>
        /// Readonly and set only in the constructor, so one instance always carries the same
        /// enabled state to every handler.
        /// </summary>
        private readonly bool _isEnabled;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnabledEventArgs"/> class.
        /// </summary>
        /// <param name="isEnabled">if set to <c>true</c> [is enabled].</param>
        public EnabledEventArgs(bool isEnabled)
        {
            // The value is fixed here. Raise a new instance to signal a different state.
            _isEnabled = isEnabled;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            get { return _isEnabled; }
        }
    }
}
