using Reflector.CodeModel;
using Xunit;
using ZalriLio.DalbeBex.Engine.ClrMetaData;
using Memory = Reflector.CodeModel.Memory;

namespace Backend.Tests.EngineDeploy
{
    /// <summary>
    /// Comparing CLR assembly metadata: two assemblies are the same when their classes
    /// match by name, visibility and members. The assemblies are made in the code model here;
    /// loading one from bytes needs the code model's AssemblyManager, which does not build yet.
    /// </summary>
    public class ClrAssemblyComparisonTests
    {
        private static IAssembly Build(MethodVisibility formatVisibility)
        {
            var format = new Memory.MethodDeclaration { Name = "Format", Visibility = formatVisibility };
            var parse = new Memory.MethodDeclaration { Name = "Parse", Visibility = MethodVisibility.Public };
            var type = new Memory.TypeDeclaration { Name = "PostCode", Namespace = "Sales.Clr", Visibility = TypeVisibility.Public };
            type.Methods.Add(format);
            type.Methods.Add(parse);
            var module = new Memory.Module { Name = "Sales.Clr.dll" };
            module.Types.Add(type);
            var assembly = new Memory.Assembly { Name = "Sales.Clr" };
            assembly.Modules.Add(module);
            return assembly;
        }

        [Fact]
        public void MatchingAssembliesCompareEqualAndAChangedMethodVisibilityDoesNot()
        {
            Assert.True(AssemblyComparison.Compare(Build(MethodVisibility.Public), Build(MethodVisibility.Public)));
            Assert.False(AssemblyComparison.Compare(Build(MethodVisibility.Public), Build(MethodVisibility.Private)));
        }

        [Fact]
        public void SameNamedClassesInDifferentNamespacesDoNotCompareEqual()
        {
            Assert.False(AssemblyComparison.Compare(BuildWithPostCodeIn("Sales.Clr"), BuildWithPostCodeIn("Sales.Clr.Legacy")));
        }

        private static IAssembly BuildWithPostCodeIn(string ns)
        {
            var type = new Memory.TypeDeclaration { Name = "PostCode", Namespace = ns, Visibility = TypeVisibility.Public };
            var module = new Memory.Module { Name = "Sales.Clr.dll" };
            module.Types.Add(type);
            var assembly = new Memory.Assembly { Name = "Sales.Clr" };
            assembly.Modules.Add(module);
            return assembly;
        }
    }
}
