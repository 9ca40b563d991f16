/*
 * Turns eight bytes of log data into a SqlDateTime: the int at the offset is the time count and
 * the int four bytes later the day count; an OverflowException from the constructor is logged and
 * answered with SqlDateTime.MinValue.
 */
using System;
using System.Data.SqlTypes;

namespace ZalriLio.LogRescue.Engine.SqlLogDataTypes
{
	public sealed class SqlDateTimeHelper
	{
		private SqlDateTimeHelper()
		{
		}
		
		internal static unsafe SqlDateTime FromLogData(byte[] data, ushort offSet)
		{
			if (data.Length - offSet < 8) 
			{ 
				throw new ArgumentException("Length of binary date data is not 8!");
			}
			int dayCount = 0, timecount = 0;
			fixed( byte* tempData = &data[0] )
			{
				dayCount = *(Int32*)(tempData+offSet+4);
				timecount = *(Int32*)(tempData+offSet);
			}
			
			
			try
			{
				return new SqlDateTime(dayCount,timecount);
			}
			catch( OverflowException )
			{
				LogEngine.Log("ERROR: data time corruption.");
				return SqlDateTime.MinValue;
			}
		}
	}
}
