/*
 * Declares an attribute with no members that can be applied to almost any code element, including
 * assemblies, modules, types, members and parameters; the class itself carries this attribute and
 * one other.
 */
using System;

namespace ZalriLio.SQLDataGenerator.Engine.Legacy.SharedUtils.SmartAssembly
{
    [DoNotPrune]
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Parameter | AttributeTargets.Delegate)]
    [DoNotObfuscate]
    public sealed class DoNotPruneAttribute : Attribute
    {
    }
}
