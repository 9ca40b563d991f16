/*
 * Running-programs page contract: the settable list of running programs, whether they have been
 * checked, Back and Continue commands with matching events, and Reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Installer.Model;
using ZalriLio.Honeycomb.Wpf;

namespace ZalriLio.Installer.UI.ViewModel
{
	public interface IRunningProgramsViewModel : INotifyPropertyChanged
    {
        RelayCommand BackCommand { get; }
        RelayCommand ContinueCommand { get; }
        event EventHandler<EventArgs> BackClicked;
        event EventHandler<EventArgs> ContinueClicked;
        bool RunningProgramsChecked { get; }
        IEnumerable<RunningProgram> RunningPrograms { get; set; }
        void Reset();
    }
}
