/*
 * Exposes a readable and writable active item with a change event, then adds two internal layers:
 * one whose same-named event carries AssemblyTreeViewActiveItemChangedEventArgs, and one that sets
 * the item with a new-tab flag.
 */
namespace Reflector
{
    #region usings

    using System;

    #endregion

    #region Interface IAssemblyBrowser

    public interface IAssemblyBrowser
    {
        event EventHandler ActiveItemChanged;
        object ActiveItem { get; set; }
    }

    internal interface IAssemblyBrowser2 : IAssemblyBrowser
    {
#pragma warning disable CS0108 // 'IAssemblyBrowser2.ActiveItemChanged' hides inherited member 'IAssemblyBrowser.ActiveItemChanged'. Use the new keyword if hiding was intended.
        /// <summary>
        /// Because this event hides the base one, an implementer must provide both events, and at
        /// least one of them must be explicit.
        /// </summary>
        event EventHandler<AssemblyTreeViewActiveItemChangedEventArgs> ActiveItemChanged;
#pragma warning restore CS0108 // 'IAssemblyBrowser2.ActiveItemChanged' hides inherited member 'IAssemblyBrowser.ActiveItemChanged'. Use the new keyword if hiding was intended.
    }

    internal interface IAssemblyBrowserInternal : IAssemblyBrowser2, IAssemblyBrowser
    {
        void SetActiveItem(object activeItem, bool openInNewTab);
    }

    #endregion
}
