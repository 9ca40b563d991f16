using System;
using System.ComponentModel;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    /// <summary>
    /// PropertyChanged reports one property; PropertiesChanged reports a batch, for example when
    /// options load.
    /// </summary>
    public interface INotifiableOptions
    {
        event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when multiple properties changed at the same time.
        /// </summary>
        event EventHandler<PropertiesChangedEventArgs> PropertiesChanged;
    }
}
