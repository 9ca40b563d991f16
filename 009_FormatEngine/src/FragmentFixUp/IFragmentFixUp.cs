using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.FragmentFixUp
{
    /// <summary>
    /// A fix up to be applied on an AST prior to formatting
    /// </summary>
    /// <typeparam name="TFragmentType">The type of fragment</typeparam>
    internal interface IFragmentFixUp<in TFragmentType> where TFragmentType : TSqlFragment
    {
        /// <summary>
        /// Applies the fixes
        /// </summary>
        /// <param name="fragment">The fragment that should have fixes applied to it</param>
        void FixUp(TFragmentType fragment);
    }
}
