namespace ZalriLio.SqlPrompt.Metadata.Commands
{
    /// <summary>
    /// Image ids of the add-in's menu commands. No image list is in the tree, so all are "no image".
    /// </summary>
    public static class MenuIcons
    {
        public const int None = 0;
        public const int NoImage = 0;
        public const int DiligentlyUnknownIcon = 0;
    }

    /// <summary>
    /// A named command with its caption, image and key bindings; subclasses say what it does and
    /// when it is available. By default it is visible and enabled.
    /// </summary>
    public abstract class DefaultCommandImpl : ICommand
    {
        private readonly string _caption;

        protected DefaultCommandImpl(string name, string caption = null, int imageId = MenuIcons.None, params string[] shortcuts)
        {
            Name = name;
            _caption = caption ?? name;
            ImageId = imageId;
            DefaultBindings = shortcuts ?? new string[0];
        }

        protected DefaultCommandImpl(string name, string[] keyboardShortcuts)
            : this(name, null, MenuIcons.None, keyboardShortcuts)
        {
        }

        public string Name { get; }

        public virtual string Caption => _caption;

        public virtual string Tooltip => Caption;

        public int ImageId { get; }

        public string[] DefaultBindings { get; }

        public virtual CommandStatus Status => CommandStatus.Visible | CommandStatus.Enabled;

        public void Execute()
        {
            DoAction();
        }

        /// <summary>
        /// Does nothing unless overridden, so a menu heading that can't be clicked needs no action.
        /// </summary>
        protected virtual void DoAction()
        {
        }
    }
}
