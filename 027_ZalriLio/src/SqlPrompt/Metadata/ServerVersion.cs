/*
 * Numbers the known server versions, including Azure and PDW kinds, with zero meaning Unknown.
 */
using System.Runtime.InteropServices;

namespace ZalriLio.SqlPrompt.Metadata
{
	[ComVisible(true)]
	public enum ServerVersion
	{
		Unknown = 0,
		Sql2000 = 1,
		Sql2005 = 2,
		Sql2008 = 3,
		PDW = 4,
		Sql2012 = 5,
		Sql2014 = 6,
		SqlAzureV11 = 7,
		Sql2016 = 8,
		SqlAzureV12 = 9,
		Sql2017 = 10
	}
}
