/*
 * Reports the running product's version from ProductInfo as an IVersionProvider.
 */
using System;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness
{
	internal sealed class CurrentVersionProvider : IVersionProvider
	{
		public Version GetVersion() => ProductInfo.ProductVersion;
	}
}
