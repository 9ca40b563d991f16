/*
 * Corrects ranges of spatial index options and their parameters. Bounding-box and grids options
 * start at their opening parenthesis before the option-start adjustment; the grids FixUp then
 * rebuilds each grid parameter around its equals sign.
 */
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;
using Format.Engine.Formatting.Helpers;

namespace Format.Engine.FragmentFixUp
{
    internal class SpatialFragmentsFixUp :
        IFragmentFixUp<BoundingBoxParameter>,
        IFragmentFixUp<SpatialIndexOption>,
        IFragmentFixUp<GridsSpatialIndexOption>
    {
        public void FixUp(BoundingBoxParameter fragment)
        {
            fragment.FixUpOptionFragmentStart();
        }

        public void FixUp(SpatialIndexOption fragment)
        {
            // Bounding-box and grids options first move to their opening parenthesis before the
            // shared adjustment.
            if(fragment is BoundingBoxSpatialIndexOption || fragment is GridsSpatialIndexOption)
            {
                fragment.ShiftFragmentStartToToken(fragment.SurroundingParentheses().Start);
                fragment.FixUpOptionFragmentStart();
            }
            else
            {
                fragment.FixUpOptionFragmentStart();
            }

        }

        public void FixUp(GridsSpatialIndexOption fragment)
        {
            // The first equals sign is skipped, and each remaining one pairs by index with a grid
            // parameter. That parameter spans one token before and after it, as in LEVEL_1 = LOW.
            var gridTokens = fragment.GetTokens().AllOfType(TSqlTokenType.EqualsSign).Skip(1).ToList();
            for (var i = 0; i < gridTokens.Count; i++)
            {
                var gridParameter = fragment.GridParameters[i];
                var gridToken = gridTokens[i];
                gridParameter.PopulateTokenInformationFromToken(gridToken);
                gridParameter.ShiftFragmentStartBackByOne();
                gridParameter.ShiftFragmentEndForwardByOne();
            }
        }
    }
}
