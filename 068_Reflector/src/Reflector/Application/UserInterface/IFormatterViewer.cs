/*
 * Formatter viewer contract on top of IFormatter: navigating event, indentation and property
 * settings, font, reset and flush, focus, and named command hooks.
 */
using System.Drawing;
using Reflector.CodeModel;

namespace Reflector.Application.UserInterface
{
    interface IFormatterViewer : IFormatter
    {
        event NavigatingEventHandler Navigating;

        bool AllowProperties { get; set; }
        int Indentation { get; set; }

        void Reset();
        void Flush();

        Font Font { get; set; }
        bool AutoActivate { get; set; }

        bool Focus();
    	void AddCommand(string name, System.EventHandler eventHandler);
    }
}
