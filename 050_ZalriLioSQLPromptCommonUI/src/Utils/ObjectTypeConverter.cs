/*
 * Maps a metadata object's SqlPromptObjectType to the nullable SsmsObjectType used for scripting.
 * Column- and parameter-like kinds defer to their owning object, and a few kinds choose between
 * two results by checking the object's runtime interface. Every kind not listed yields null.
 */
using ZalriLio.SharedSSMS;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
  public static class ObjectTypeConverter
  {
    /// <summary>
    /// The argument must also implement ICandidate, or the cast throws InvalidCastException. A null
    /// argument passes the cast but then fails with NullReferenceException when ObjectType is read.
    /// </summary>
    public static SsmsObjectType? GetObjectType(IDbObject inputObject)
    {
      switch (((ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.ICandidate) inputObject).ObjectType)
      {
        // Columns and parameters take their owner's type. For example, a table column recurses
        // once on the table and returns ddl_table. A null Owner ends the recursion with a
        // NullReferenceException when ObjectType is read.
        case SqlPromptObjectType.l_Columns_l:
        case SqlPromptObjectType.l_MapReferencedColumns_l:
        case SqlPromptObjectType.l_MapOldColumns_l:
        case SqlPromptObjectType.l_MapParameters_l:
          return ObjectTypeConverter.GetObjectType(inputObject.Owner);
        case SqlPromptObjectType.l_ApplicationRole_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_application_role_Script);
        case SqlPromptObjectType.l_Database_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_database_Script);
        case SqlPromptObjectType.l_Schema_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_schema_Script);
        case SqlPromptObjectType.l_StoredProcedure_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_stored_proc);
        // Objects implementing IDmlTriggerCandidate map to ddl_table_dml_trigger, and every other
        // object of this kind maps to ddl_dml_trigger.
        case SqlPromptObjectType.l_Probababaloo_l:
          return !(inputObject is ZalriLio.SqlPrompt.Metadata.CandidateInterfaces.IDmlTriggerCandidate) ? new SsmsObjectType?(SsmsObjectType.ddl_dml_trigger) : new SsmsObjectType?(SsmsObjectType.ddl_table_dml_trigger);
        case SqlPromptObjectType.l_XmlSchemaCollection_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_xml_schema);
        case SqlPromptObjectType.l_ConstraintReferences_l:
        case SqlPromptObjectType.l_DataType_l:
        case SqlPromptObjectType.l_tblDataTypes_l:
        case SqlPromptObjectType.l_SFN_ReturnType_l:
        case SqlPromptObjectType.l_MF_ReturnType_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_udt_script);
        case SqlPromptObjectType.l_Constraint_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_xml_schema);
        case SqlPromptObjectType.l_Index_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_index);
        case SqlPromptObjectType.l_ScalarFunction_l:
        case SqlPromptObjectType.l_TableFunction_l:
        case SqlPromptObjectType.l_InlineFunction_l:
        case SqlPromptObjectType.l_MapFunction_l:
        case SqlPromptObjectType.l_FunctionMapScalarPart_l:
        case SqlPromptObjectType.l_ImplicitFunctionMapScalarPart_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_function);
        // Both table kinds are split by interface rather than by enum value. An ITableDataType
        // yields ddl_tabletype and anything else yields ddl_table, so an l_TableType_l object
        // without that interface still maps to ddl_table.
        case SqlPromptObjectType.l_Table_l:
        case SqlPromptObjectType.l_TableType_l:
          return !(inputObject is ITableDataType) ? new SsmsObjectType?(SsmsObjectType.ddl_table) : new SsmsObjectType?(SsmsObjectType.ddl_tabletype);
        case SqlPromptObjectType.l_MapUserParameter_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_parameter);
        case SqlPromptObjectType.l_HierarchyIdMethod_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_hierarchyid);
        case SqlPromptObjectType.l_ExtendedProperty_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_table_extended_property);
        case SqlPromptObjectType.l_Statistics_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_statistics);
        case SqlPromptObjectType.l_Trigger_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_trigger);
        case SqlPromptObjectType.l_LoginUser_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_user_login_mapping_skip_login);
        case SqlPromptObjectType.l_Synonym_l:
          return new SsmsObjectType?(SsmsObjectType.ddl_synonym);
        // Returns an empty nullable (HasValue false) for every kind not listed above.
        default:
          return new SsmsObjectType?();
      }
    }
  }
}
