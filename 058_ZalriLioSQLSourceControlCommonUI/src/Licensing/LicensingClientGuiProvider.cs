/*
 * Custom Ninject provider that builds the licensing client GUI with the owner window taken from
 * the container. Each Create call gathers product information from ProductInformationFactory and
 * resolves IWin32Window from the kernel. It then adapts this class's logger into the client's
 * logger type and asks the WinForms licensing factory for a client.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using JetBrains.Annotations;
using Ninject;
using Ninject.Activation;
using Ninject.Parameters;
using Ninject.Planning.Bindings;
using ZalriLio.Client.ActivationPluginShim;
using ZalriLio.Client.ActivationPluginShim.UI.WinForms;
using ZalriLio.Client.Shims.Common;
using ZalriLio.SQLSourceControl.Logging;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    /// <summary>
    /// A custom provider to allow us to inject the SSMS window handle to the licence client GUI.
    /// </summary>
    internal sealed class LicensingClientGuiProvider : IProvider<ILicensingClientGui>
    {
        /// <summary>
        /// Tells Ninject which type this provider produces.
        /// </summary>
        public Type Type
        {
            get { return typeof (ILicensingClientGui); }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "The framework uses this method, so cannot be static.")]
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "The framework expects the caller to provide valid parameters. Also covered elsewhere by the Not Null attribute.")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "compare", Justification = "The framework expects the caller to provide these parameters")]
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "parameters", Justification = "The framework expects the caller to provide these parameters")]
        public object Create([NotNull] IContext context)
        {
            var productInformation = ProductInformationFactory.Create();
            // IWin32Window must be bound in the kernel when Create runs; its resolution is not
            // guarded here.
            var windowHandle = context.Kernel.Get<IWin32Window>();

            var logger = LogManager.GetLogger<LicensingClientGuiProvider>();
            
            // The five delegates map info, warning and error text, plus the two exception-carrying
            // variants, onto the logger; the exception variants swap the argument order to put the
            // exception first.
            var rgClientLogger = new DefaultZalriLioClientLogger(
                str => logger.Info(str),
                str => logger.Warn(str),
                str => logger.Error(str),
                (str, ex) => logger.Warn(ex, str),
                (str, ex) => logger.Error(ex, str));

            // The (Icon) cast gives the null argument a type for overload resolution.
            return WinFormsLicensingClientFactory.GetClient(productInformation, windowHandle, rgClientLogger, (Icon)null);
        }
    }
}
