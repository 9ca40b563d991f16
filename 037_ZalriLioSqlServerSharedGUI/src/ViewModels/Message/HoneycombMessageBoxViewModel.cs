/*
 * Holds the contents of a message box: a title, error details and an ordered set of buttons.
 * ClickedButton is settable so that the pressed button can be recorded on this object. Each button
 * is either a PrimaryButton or a SecondaryButton carrying only its text. The static presets build
 * the common button sets.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ZalriLio.Compare.CommonUI.Shared;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Message
{
    public class HoneycombMessageBoxViewModel : INotifyPropertyChanged
    {

        public HoneycombMessageBoxViewModel(IEnumerable<ButtonDescription> buttons, MessageBoxViewModel errorDetails, string title)
        {
            // The buttons are enumerated once into a new collection, so later changes to the
            // caller's sequence do not appear here.
            Buttons = new ObservableCollection<ButtonDescription>(buttons);
            
            ErrorDetails = errorDetails;
            Title = title;
        }

        public ObservableCollection<ButtonDescription> Buttons { get; }

        public MessageBoxViewModel ErrorDetails { get; }

        public string Title { get; }
        /// <summary>
        /// The setter raises no PropertyChanged event.
        /// </summary>
        public ButtonDescription ClickedButton { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public abstract class ButtonDescription
    {
        protected ButtonDescription(string text)
        {
            Text = text;
        }

        public string Text { get; }

        /// <summary>
        /// Each access builds a new array. The secondary button comes first and the primary button
        /// last.
        /// </summary>
        public static ButtonDescription[] YesNo => new ButtonDescription[] { new SecondaryButton("No"), new PrimaryButton("Yes") };

        public static ButtonDescription[] OkCancel => new ButtonDescription[] { new SecondaryButton("Cancel"), new PrimaryButton("OK")};

        public static ButtonDescription[] Ok => new ButtonDescription[] { new PrimaryButton("OK")};
        
    }

    public class PrimaryButton : ButtonDescription
    {
        public PrimaryButton(string text) : base(text)
        { }
    }

    public class SecondaryButton : ButtonDescription
    {
        public SecondaryButton(string text) : base(text)
        {
            
        }
    }
}
