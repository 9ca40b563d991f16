/*
 * Ordered collection of command bar items with general list operations and factory helpers that
 * create buttons, check boxes, combo boxes, menus and separators. The Add helpers take caption,
 * optional image, click handler and key binding in a fixed order; the Insert helpers take the same
 * values after a leading index. Each helper returns the created item through its specific
 * interface.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace Reflector
{
    public interface ICommandBarItemCollection : ICollection, IEnumerable
    {
        void Add(ICommandBarItem value);
        /// <summary>
        /// Takes an untyped ICollection, so item types are not checked at compile time.
        /// </summary>
        void AddRange(ICollection values);
        void Insert(int index, ICommandBarItem value);
        void Remove(ICommandBarItem item);
        void RemoveAt(int index);

        void Clear();
        bool Contains(ICommandBarItem item);
        int IndexOf(ICommandBarItem item);

        /// <summary>
        /// The indexer is read-only; positions change only through Insert, Remove or RemoveAt.
        /// </summary>
        ICommandBarItem this[int index] { get; }

        ICommandBarSeparator AddSeparator();

        ICommandBarButton AddButton(string caption, EventHandler clickHandler);
        ICommandBarButton AddButton(string caption, EventHandler clickHandler, Keys keyBinding);
        ICommandBarButton AddButton(string caption, Image image, EventHandler clickHandler);
        ICommandBarButton AddButton(string caption, Image image, EventHandler clickHandler, Keys keyBinding);

        ICommandBarCheckBox AddCheckBox(string caption);
        ICommandBarCheckBox AddCheckBox(string caption, Keys keyBinding);
        ICommandBarCheckBox AddCheckBox(string caption, Image image);
        ICommandBarCheckBox AddCheckBox(string caption, Image image, Keys keyBinding);

        /// <summary>
        /// The ComboBox instance is supplied by the caller.
        /// </summary>
        ICommandBarComboBox AddComboBox(string caption, ComboBox comboBox);

        /// <summary>
        /// Menus take an identifier in addition to the caption.
        /// </summary>
        ICommandBarMenu AddMenu(string identifier, string caption);
        ICommandBarMenu AddMenu(string identifier, string caption, Image image);

        ICommandBarButton InsertButton(int index, string caption, EventHandler clickHandler);
        ICommandBarButton InsertButton(int index, string caption, EventHandler clickHandler, Keys keyBinding);
        ICommandBarButton InsertButton(int index, string caption, Image image, EventHandler clickHandler);
        ICommandBarButton InsertButton(int index, string caption, Image image, EventHandler clickHandler, Keys keyBinding);

        ICommandBarCheckBox InsertCheckBox(int index, string caption);
        ICommandBarMenu InsertMenu(int index, string identifier, string caption);
        ICommandBarSeparator InsertSeparator(int index);
    }
}
