/*
 * Event data that carries one IDependencyObject, fixed when the object is built, and two writable
 * flags. Handlers can set Cancel and Flag, and the code that raised the event can read them back
 * after the handlers run.
 */
using System;

namespace App.Controls
{
    internal class ItemEventArgs : System.EventArgs
    {
        private bool cancel;
        private bool flag;
        private readonly global::Dependencies.IDependencyObject obj;

        public ItemEventArgs(global::Dependencies.IDependencyObject obj)
        {
            this.obj = obj;
        }

        public bool Cancel
        {
            get
            {
                return this.cancel;
            }
            set
            {
                this.cancel = value;
            }
        }

        public bool Flag
        {
            get
            {
                return this.flag;
            }
            set
            {
                this.flag = value;
            }
        }

        /// <summary>
        /// Read-only. The constructor stores whatever it is given, null included, without checking
        /// it.
        /// </summary>
        public global::Dependencies.IDependencyObject Object
        {
            get
            {
                return this.obj;
            }
        }
    }
}
