/*
 * Internal contract for a control whose only member is a read-only Visible flag.
 */
using System.Windows;
using ZalriLio.SQLPrompt.CommonUI.Editor;
using ZalriLio.SQLPrompt.CommonUI.Options;
using System.Windows.Controls;

namespace ZalriLio.SQLPrompt.CommonUI.Transparency
{
	interface ITransparentEnabledControl
	{
		bool Visible { get; }
	}
}
