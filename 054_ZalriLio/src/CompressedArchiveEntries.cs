using System;
using System.Collections.Generic;

partial class CompressedArchive
{
	void AddToCompressedHeaderList( ArchiveEntry header )
	{
		m_CompressedHeaderList.Add( header );

		List<ArchiveEntry> entries;
		if ( !m_PathComponents.TryGetValue( header.GetDirectory(), out entries ) )
		{
			entries = new List<ArchiveEntry>();
			m_PathComponents.Add( header.GetDirectory(), entries );
		}
		entries.Add( header );
	}
}
