/*
 * Renders code model items onto a formatter, from assemblies, modules and resources down to single
 * statements and expressions. ILanguage.GetWriter creates one from an IFormatter and an
 * ILanguageWriterConfiguration, which fix where the output goes and which settings apply.
 */
namespace Reflector.CodeModel
{
    public interface ILanguageWriter
    {
        void WriteAssembly(IAssembly value);
        void WriteAssemblyReference(IAssemblyReference value);
        void WriteModule(IModule value);
        void WriteModuleReference(IModuleReference value);
        void WriteResource(IResource value);
        void WriteNamespace(INamespace value);
        void WriteTypeDeclaration(ITypeDeclaration value);
        void WriteFieldDeclaration(IFieldDeclaration value);
        void WriteMethodDeclaration(IMethodDeclaration value);
        void WritePropertyDeclaration(IPropertyDeclaration value);
        void WriteEventDeclaration(IEventDeclaration value);
        void WriteStatement(IStatement value);
        void WriteExpression(IExpression value);
    }
}
