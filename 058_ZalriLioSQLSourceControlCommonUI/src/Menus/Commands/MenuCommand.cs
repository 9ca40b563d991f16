/*
 * Common base for context-menu commands. It holds the item's text and image, both checked for null
 * at construction, and a menu level that defaults to TopItem. Subclasses supply Execute and the
 * visibility and enabled checks.
 */
using System;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal abstract class MenuCommand : IMenuCommand
    {
        protected readonly string m_ItemText;
        protected readonly System.Drawing.Image m_ItemImage;

        public abstract void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection);
        public string ItemText { get { return m_ItemText; } }
        public System.Drawing.Image ItemImage { get { return m_ItemImage; } }
        /// <summary>
        /// Settable after construction; the provider overrides the default with an object
        /// initializer, for example SubItem for the revert and unlink commands.
        /// </summary>
        public MenuLevel Level { get; set; }
        public abstract bool IsVisibleFor(SelectedNode node);
        public abstract bool IsEnabledFor(SelectedNode node);

        protected MenuCommand(string itemText, System.Drawing.Image itemImage)
        {
            if (itemText == null) throw new ArgumentNullException("itemText");
            if (itemImage == null) throw new ArgumentNullException("itemImage");

            m_ItemText = itemText;
            m_ItemImage = itemImage;
            Level = MenuLevel.TopItem;
        }
    }
}
