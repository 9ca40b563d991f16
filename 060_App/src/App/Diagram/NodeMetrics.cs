/*
 * A plain holder of six integer size settings, with no behavior of its own.
 */
namespace App.Diagram
{
    internal class NodeMetrics
    {
        public int MarginSize;

        public int SpacingSize;

        public int InsetSize;

        public int ThicknessSize;

        public int LimitSize;

        public int StepSize;
    }
}
