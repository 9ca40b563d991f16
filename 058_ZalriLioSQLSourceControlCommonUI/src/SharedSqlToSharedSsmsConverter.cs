using System;
using SmartAssembly.Attributes;
using ZalriLio.SharedSSMS;
using ZalriLio.SharedSSMS.Interface;
using ZalriLio.Shared.SQL;

namespace ZalriLio.SQLSourceControl.CommonUI
{
	internal static class SharedSqlToSharedSsmsConverter
	{
		/// <summary>
		/// Converts the ZalriLio.Shared.SQL DBConnectionInformation to the IConnectionProperties in ZalriLio.Shared.SSMS
		/// IMPORTANT: there's a conversion in the other direction built into the libraries. However, I found that it behaves pretty badly and does things like CharToBoolean conversion & back again, which can introduce cases
		/// when the two configurations aren't quite exactly the same, wasting a lot of my time. Avoid.
		/// </summary>
		[DoNotCaptureVariables]
		internal static IConnectionProperties Convert(DBConnectionInformation dbConnectionInformation)
		{
			// Copies the fields one by one, including the password, so both sides keep identical
			// values without any type conversions in between.
			if(dbConnectionInformation == null)
				throw new ArgumentNullException("dbConnectionInformation");

			return new ConnectionProperties
			       	{
			       		ServerName = dbConnectionInformation.ServerName,
			       		DatabaseName = dbConnectionInformation.DatabaseName,
			       		IntegratedSecurity = dbConnectionInformation.IntegratedSecurity,
			       		UserName = dbConnectionInformation.UserName,
			       		Password = dbConnectionInformation.Password,
			       	};
		}
	}
}
