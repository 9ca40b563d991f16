/*
 * Immutable event data pairing an IOption with an OptionController. Both are fixed by the
 * constructor and only read back through properties.
 */
using System;

namespace ZalriLio.SQLToolsUI.ProjectConfiguration.Options
{
    public class OptionEventArgs : EventArgs
    {
        private readonly IOption _option;
        private readonly OptionController _controller;

        public OptionEventArgs(IOption option, OptionController controller)
        {
            _option = option;
            _controller = controller;
        }

        public IOption Option
        {
            get
            {
                return _option;
            }
        }

        public OptionController Controller
        {
            get
            {
                return _controller;
            }
        }
    }
}
