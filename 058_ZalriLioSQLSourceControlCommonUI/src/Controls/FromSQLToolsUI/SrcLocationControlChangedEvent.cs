/*
 * Event arguments that carry the ISrcLocationControl passed to the constructor, held in a
 * read-only field and exposed through ChosenControl.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI
{
    internal sealed class SrcLocationControlChangedEvent : EventArgs
	{
        private readonly ISrcLocationControl m_ChosenControl;

        internal ISrcLocationControl ChosenControl
		{
			get { return m_ChosenControl; }
        }

        internal SrcLocationControlChangedEvent(ISrcLocationControl chosenControl)
        {
            m_ChosenControl = chosenControl;
        }
    }
}
