/*
 * Adds window sizing, match search into a distances array, and skipping to the window stream.
 */
using System;

interface IMatchFinder : IInWindowStream
{
	void Create(UInt32 historySize, UInt32 keepAddBufferBefore, 
			UInt32 matchMaxLen, UInt32 keepAddBufferAfter);
	UInt32 GetMatches(UInt32 []distances);
	void Skip(UInt32 num);
}
