/*
 * Menu change notifier: a MenuChanged event and an OnMenuChanged method.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Options
{
	public interface IMenuChangeController
	{
		event EventHandler MenuChanged;
		void OnMenuChanged();
	}
}
