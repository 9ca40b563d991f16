using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.UI.Services.Models
{
    /// <summary>
    /// A change picked on the changes screen and handed to the filter or static-data dialog. A
    /// change that is not of a database object (a script file, say) has no object id.
    /// </summary>
    public class ChangeForAuxiliaryDialog
    {
        private readonly DatabaseObjectId m_DatabaseObjectId;

        public ChangeForAuxiliaryDialog(DatabaseObjectId databaseObjectId)
        {
            m_DatabaseObjectId = databaseObjectId;
        }

        public DatabaseObjectId ToDatabaseObjectIdOrDefault()
        {
            return m_DatabaseObjectId;
        }
    }
}
