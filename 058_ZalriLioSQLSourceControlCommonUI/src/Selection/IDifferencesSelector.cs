/*
 * Selects the given differences; the argument is any IEnumerable, so lists or queries both work.
 */
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Selection;

internal interface IDifferencesSelector
{
    void Select(IEnumerable<IDifference> differences);
}
