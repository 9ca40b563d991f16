/*
 * Gives static, lazily resolved access to the error reporter registered with the service locator.
 */
using ZalriLio.SQLSourceControl.CommonUI.ErrorHandling;
using ZalriLio.SQLSourceControl.Engine.Utils;
using System;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	class
	ErrorDialog
	{
		static readonly
		Lazy<IWithErrorsReported>
		s_WithErrorsReported
		;

		static
		ErrorDialog()
		{
			// Lazy defers the lookup until Reporter is first read and then reuses that one
			// instance; in the default thread-safe mode only one lookup runs.
			s_WithErrorsReported =
				new Lazy<IWithErrorsReported>(
					GetErrorReporter
				);
		}

		public ErrorDialog()
		{}

		private static IWithErrorsReported
		GetErrorReporter()
		{
			return
				NinjectExtensions
				.ServiceLocator
				.Get<IWithErrorsReported>();
		}

		public static IWithErrorsReported
		Reporter
		{
			get
			{
				return
					s_WithErrorsReported.Value;
			}
		}
	}
}
