using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Format.Engine.Formatting.Options;
using Format.Engine.Loader;
using ZalriLio.SqlPrompt.Metadata.Options;
using Xunit;

namespace Backend.Tests.Format
{
    /// <summary>
    /// The mapping step: StyleMigrator turns v1 layout options into a v2 style, starting from
    /// the bundled old default style. (Reading the v1 file itself, StyleFileMigrator, waits for
    /// the v1 options loader.)
    /// </summary>
    public class StyleMigrationTests
    {
        /// <summary>
        /// v1 options with the given values; every other option reads as its type's default.
        /// </summary>
        private class V1Options : RealProxy
        {
            private readonly IDictionary<string, object> m_Values;

            private V1Options(IDictionary<string, object> values) : base(typeof(ILayoutOptions)) => m_Values = values;

            public static ILayoutOptions With(IDictionary<string, object> values) => (ILayoutOptions)new V1Options(values).GetTransparentProxy();

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                var name = call.MethodName.StartsWith("get_") ? call.MethodName.Substring(4) : call.MethodName;
                object value = m_Values.TryGetValue(name, out var given) ? given
                    : returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void MigratesV1OptionsOntoTheOldDefaultStyle()
        {
            var v1 = V1Options.With(new Dictionary<string, object>
            {
                { "ReservedWordsCasing", AutoCasingBehaviour.ForceUpperCase },
                { "BuiltInFunctionCasing", AutoCasingBehaviour.ForceLowerCamelCase },
                { "TabIndentingBehaviour", TabIndentingBehaviour.UseOnlyTabs },
                { "IndentationAmount", 2 },
                { "CommasAtStart", true },
                { "CreateBracketsAtStartOfLines", true },
                { "DoNotIndentProcedureContents", true },
            });

            var v2 = StyleMigrator.MigrateV1OptionsToV2(v1, "Team style");

            Assert.Equal("Team style", v2.Name);
            Assert.Equal(Casing.Uppercase, v2.ReservedKeywordsCasing);
            Assert.Equal(Casing.LowerCamelCase, v2.BuiltInFunctionCasing);
            Assert.Equal(Casing.LeaveAsIs, v2.GlobalVariablesCasing);
            Assert.Equal(TabBehaviour.OnlyTabs, v2.SpacesOrTabs);
            Assert.Equal(2, v2.NumberOfSpacesInTab);
            Assert.True(v2.PlaceCommasBeforeListItems);
            Assert.Equal(ClauseAlignment.Tabbed, v2.CreateAlterOpeningParenthesisAlignment);
            Assert.False(v2.IndentDdlClauses);
            Assert.Equal(10, v2.OptionsVersion);
        }
    }
}
