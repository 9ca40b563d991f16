/*
 * Class whose private constructor only builds two SqlConnection objects from strings holding the
 * same settings in different order.
 */
using System.Data.SqlClient;

namespace ZalriLio.SqlPrompt.Engine.NewEngine
{
  public class tsts
  {
    tsts()
    {
      var first = new SqlConnection("Data Source =.;Mode=Exclusive providerName=Microsoft.SqlServerCe.Client.3.5");
      var second = new SqlConnection("Mode=Exclusive providerName=Microsoft.SqlServerCe.Client.3.5; Data Source =.;");
    }
  }
}
