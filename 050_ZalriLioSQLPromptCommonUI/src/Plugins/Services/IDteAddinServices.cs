using System;
using System.ComponentModel;

using EnvDTE80;

namespace ZalriLio.SQLPrompt.CommonUI.Plugins.Services {
    public interface IDteAddinServices {
        DTE2 Application { get; }

        /// <summary>
        ///     Use this to invoke actions that must be performed on the UI thread
        /// </summary>
        ISynchronizeInvoke UIInvoker { get; }

        /// <summary>
        /// Host service lookup; iid is optional and can be left out when only the service Guid
        /// matters.
        /// </summary>
        object GetService(Type serviceType, Type interfaceType);
        object GetService(Guid sid, Guid? iid = null);
    }
}
