/*
 * Replaces every row of one named table in an output MSI database with the rows of the same table
 * in an input database.
 */
using Microsoft.Deployment.WindowsInstaller;

namespace ZalriLio.InstallerEngine.Msi;

public static class DatabaseExtension
{
    public static void CopyAllTableRecords(this Database inputDatabase, Database outputDatabase, string tableName)
    {
        using View inputView = inputDatabase.OpenView(inputDatabase.Tables[tableName].SqlSelectString, new object[0]);
        inputView.Execute();
        using View outputView = outputDatabase.OpenView(outputDatabase.Tables[tableName].SqlSelectString, new object[0]);
        outputView.Execute();
        // The output table is emptied before the copy, so the result replaces its rows rather than
        // merging with them; the table must exist in both databases because each one's select
        // string is looked up.
        outputDatabase.Execute("DELETE FROM `" + tableName + "`", new object[0]);
        foreach (Record record in inputView)
        {
            outputView.Insert(record);
        }
    }
}
