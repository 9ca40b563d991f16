using System;
using System.Diagnostics;
using System.Windows.Input;

namespace ZalriLio.Honeycomb.Wpf {
    /// <summary>
    /// Responsible for wrapping delegate's up into a command interface for use in a WPF application.
    /// </summary>
    public class RelayCommand : ICommand {
        readonly Action<object> m_Execute;
        readonly Predicate<object> m_CanExecute;

        /// <summary>
        /// Creates a new RelayCommand.
        /// </summary>
        /// <param name="execute">The action that will be invoked when this command is executed.</param>
        /// <param name="canExecute">The predicate function that will be invoked when CanExecute is required.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null) {
            if (execute == null) {
                // Execute is called without a null check, so a missing action has to fail here
                // rather than on first use.
                throw new ArgumentNullException(nameof(execute));
            }

            m_Execute = execute;
            m_CanExecute = canExecute;
        }
        
        [DebuggerStepThrough]
        public bool CanExecute(object parameters) {
            // A command built without a predicate can always execute.
            return m_CanExecute == null || m_CanExecute(parameters);
        }

        /// <summary>
        /// Registers <see cref="ICommand.CanExecuteChanged"/> to dispatcher's <see cref="P:System.Windows.Input.CommandManager.RequerySuggested"/>,
        /// thus forcing a refresh of all commands to synchronize with the dispatcher.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            // RequerySuggested holds its handlers weakly, so a subscriber has to keep its own
            // reference to the handler or it may stop being called.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Executes this commands using the given parameters.
        /// </summary>
        /// <param name="parameters">The parameters being passed to the stored execute method.</param>
        public void Execute(object parameters) {
            m_Execute(parameters);
        }
    }
}
