/*
 * Takes a difference row's display name and singular type description from its left side when that
 * side exists, and otherwise from the right side.
 */
using ZalriLio.Compare.CommonUI.Shared.Model;
using Model = ZalriLio.SqlServer.SharedGUI.Model;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
	static class DifferenceUtils
  {
    public static string GetFullyQualifiedName(IDifferenceRow differenceRow)
    {
      return (differenceRow.LExists) ? differenceRow.LFullyQualifiedName : differenceRow.RFullyQualifiedName;
    }

    public static string GetObjectTypeDescription(IDifferenceRow differenceRow)
    {
      return (differenceRow.LExists) 
        ? Model.ObjectTypes.ObjectTypeDescription.GetLeftDescription(differenceRow).NameSingular
        : Model.ObjectTypes.ObjectTypeDescription.GetRightDescription(differenceRow).NameSingular;
    }
  }
}
