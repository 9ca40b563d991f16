/*
 * Try-style lookup of a source-control location of type TLoc, which must implement ISrcCLocation;
 * the bool tells whether the out value is usable.
 */
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls;

public interface IRepositoryBrowser<TLoc> where TLoc : ISrcCLocation
{
    bool TryGetSrcCLocation(out TLoc location);
}
