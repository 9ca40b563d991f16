/*
 * Adds five queries named for the object or parent object ids of indexes, comments, view columns,
 * fields and procedures, the kinds whose base scripts accept a since value.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
    internal interface IIncrementalRegistrationQueryTextProvider : IDMVQueryTextProvider
    {
        string GetSqlIndexParentObjectIdScript();
        string GetSqlCommentObjectIdScript();
        string GetSqlViewColumnParentObjectIdScript();
        string GetSqlFieldParentObjectIdScript();
        string GetSqlProcedureObjectIdScript();
    }
}
