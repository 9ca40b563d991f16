/*
 * A callback target that a writer notifies as it emits code. Paired Start and End calls bracket
 * types, methods, anonymous methods, properties, events, fields, fault blocks and definition ends.
 * Separate offset calls tie the emitted output to IL offsets, and the last two calls report local
 * variable aliases and constituent expressions.
 */
namespace Reflector.CodeModel
{
    public interface ILanguageWriterDelegate
    {
        void StartType(ITypeDeclaration type);
        void EndType(ITypeDeclaration type);
        void StartMethod(IMethodDeclaration method);
        void EndMethod(IMethodDeclaration method);
        void StartInsideFault();
        void EndInsideFault();
        void StartAnonymousMethod(IMethodDeclaration method);
        void EndAnonymousMethod(IMethodDeclaration method);
        void StartProperty(IMethodDeclaration property);
        void EndProperty(IMethodDeclaration property);
        /// <summary>
        /// Event accessors are passed as IMethodDeclaration, the same as property accessors, not as
        /// IEventDeclaration.
        /// </summary>
        void StartEvent(IMethodDeclaration property);
        void EndEvent(IMethodDeclaration property);
        void StartField(IFieldDeclaration field);
        void EndField(IFieldDeclaration field);
        void IlOffset(int offset);
        void IlOffsetEnd(int offset);
        void IlOffsetWeak(int offset);
        void IlOffsetIfBranchOrNop(int offset);
        
        void DefinitionEndStart();
        void DefinitionEndEnd();

        void LocalVariableAlias(int identifier, string alias);
        void AddConstituentExpressionStart(int offset);
    }
}
