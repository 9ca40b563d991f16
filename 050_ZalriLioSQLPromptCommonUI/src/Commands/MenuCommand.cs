using System;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    /// <summary>
    /// An entry of the add-in's main menu as the older add-in shells build it (019's connection
    /// commands derive from it): a named command, a separator, or one of the add-in's commands shown
    /// as an entry. Written from the callers.
    /// </summary>
    public class MenuCommand : ICommand
    {
        public static readonly MenuCommand Separator = new MenuCommand("Separator") { IsSeparator = true };

        private readonly ICommand m_Command;

        public MenuCommand(string name)
        {
            Name = name;
        }

        public MenuCommand(ICommand command) : this(command.Name)
        {
            m_Command = command;
        }

        /// <summary>
        /// Raised when the entry's state may have changed, so the host reads Status again.
        /// </summary>
        public event EventHandler ChangedStatus;

        public string Name { get; }

        public bool IsSeparator { get; private set; }

        public virtual string Caption => m_Command?.Caption ?? Name;

        public virtual string Tooltip => m_Command?.Tooltip ?? Caption;

        public virtual CommandStatus Status => m_Command?.Status ?? CommandStatus.Visible | CommandStatus.Enabled;

        public int ImageId => m_Command?.ImageId ?? MenuIcons.None;

        public string[] DefaultBindings => m_Command?.DefaultBindings ?? new string[0];

        public virtual void Execute()
        {
            m_Command?.Execute();
        }

        protected void OnChangedStatus()
        {
            ChangedStatus?.Invoke(this, EventArgs.Empty);
        }
    }
}
