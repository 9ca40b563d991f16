/*
 * Maps code model items to items of the same interface type: assemblies, modules, assembly and
 * module references, namespaces, type declarations and field, method, property and event
 * declarations. Boolean parameters name the nested parts to include: the module list, the type
 * declaration list, member declaration lists and, for types, method bodies.
 */
using Reflector.CodeModel;

namespace Reflector
{
    public interface ITranslator
    {
        IAssembly TranslateAssembly(IAssembly value, bool moduleList);

        IModule TranslateModule(IModule value, bool typeDeclarationList);

        IAssemblyReference TranslateAssemblyReference(IAssemblyReference value);
        IModuleReference TranslateModuleReference(IModuleReference value);

        INamespace TranslateNamespace(INamespace value, bool memberDeclarationList);

        ITypeDeclaration TranslateTypeDeclaration(ITypeDeclaration value, bool memberDeclarationList, bool methodDeclarationBody);

        IFieldDeclaration TranslateFieldDeclaration(IFieldDeclaration value);
        IMethodDeclaration TranslateMethodDeclaration(IMethodDeclaration value);
        IPropertyDeclaration TranslatePropertyDeclaration(IPropertyDeclaration value);
        IEventDeclaration TranslateEventDeclaration(IEventDeclaration value);
    }
}
