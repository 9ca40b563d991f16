using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Editor;
using ZalriLio.SqlPrompt.Metadata.Script;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    // 027 also has an older CommonUI.Editor.Selection, which this namespace would find first.
    using Selection = ZalriLio.SqlPrompt.Metadata.Editor.Selection;

    internal class SyntaxErrorMarkerFactory
    {
        public IEnumerable<SyntaxErrorMarker> GetMarkersForNodes(IEnumerable<IErrorNode> errorNodes,
                                                                 IScriptProvider scriptProvider)
        {
            // Tokens from all error nodes are pooled and ordered by End, so tokens from different
            // nodes can share one marker.
            var tokens = new List<IToken>(errorNodes.SelectMany(x => x.Tokens).OrderBy(x => x.End));

            IToken initialItem = tokens.FirstOrDefault();
            IToken currentItem = tokens.FirstOrDefault();

            foreach (var token in tokens.Skip(1))
            {
                // A gap of more than one character from the previous token starts a new marker.
                // For example, with tokens 0-5 and 6-9, 6-5=1, so they share the marker 0-9.
                if (token.Start - currentItem.End > 1)
                {
                    yield return new SyntaxErrorMarker(
                        new Selection(initialItem.Start, currentItem.End, scriptProvider));

                    initialItem = token;
                }
                currentItem = token;
            }

            // Null only when there were no tokens, so empty input yields no markers.
            if (initialItem != null)
            {
                yield return new SyntaxErrorMarker(
                    new Selection(initialItem.Start, currentItem.End, scriptProvider));
            }
        }
    }
}
