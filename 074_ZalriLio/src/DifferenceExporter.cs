/*
 * Export fills the inherited TableDifferences list from the controller's session and then hands
 * off to the base CSV export, so excluded mappings never reach the output.
 */
using ZalriLio.SQLDataCompare.Engine;

// Exports only the table differences whose mapping is included
internal class DifferenceExporter : CsvExporter
{
    public DifferenceExporter(ControllerBase engineController) : base(engineController)
    {
    }

    public override void Export()
    {
        foreach (TableDifference difference in EngineController.Session.TableDifferences)
        {
            if (difference.TableMapping.Include)
            {
                TableDifferences.Add(difference);
            }
        }
        base.Export();
    }
}
