/*
 * Visitor with one callback for each of five kinds: Node, Leaf, Branch, Group and Item.
 */
namespace Traversal
{
    internal interface INodeVisitor
    {
        void VisitNode(Node node);
        void VisitLeaf(Leaf leaf);
        void VisitBranch(Branch branch);
        void VisitGroup(Group group);
        void VisitItem(Item item);
    }
}
