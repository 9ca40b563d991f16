/*
 * Public marker attribute with no members, for methods, constructors, structs and classes;
 * DatabaseConnectionControl places it on its credential-taking methods.
 */
using System;

namespace ZalriLio.SQLTools.UI.MyComparisonProjects.Util
{
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Struct | AttributeTargets.Class)]
	public sealed class DoNotCaptureVariablesAttribute : Attribute
	{
	}
}
