// IndexRecord's other half (in no file): the sysindexes row's status, read where the constructor writes it (bytes 8-11).
internal partial class IndexRecord
{
	internal unsafe int Status
	{
		get
		{
			fixed( byte* pData = &rowData[0] )
			{
				return *(int*)(pData+8);
			}
		}
	}
}
