/*
 * Builds the Ninject modules for a given DTE2 application object.
 */
using System.Collections.Generic;
using EnvDTE80;
using Ninject.Modules;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface ISsmsFactory
{
    IEnumerable<INinjectModule> GetModules(DTE2 dte2);
}
