/*
 * Gives the DTE2 application object, a UI invoker, and service lookup by a pair of types or by
 * GUIDs with an optional interface GUID.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Plugins.Services
{
	public interface IDteAddinServices
	{
		EnvDTE80.DTE2 Application { get; }
		System.ComponentModel.ISynchronizeInvoke UIInvoker { get; }
		object GetService(Type serviceType, Type interfaceType);

		object GetService(Guid sid, Guid? iid = null);
	}
}
