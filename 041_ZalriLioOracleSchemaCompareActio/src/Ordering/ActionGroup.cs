using System.Collections.Generic;
using System.Text;
using ZalriLio.Oracle.SchemaCompare.Actions.Ordering.References;
using ZalriLio.Oracle.SchemaCompare.Actions.Actions;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Ordering
{
    /// <summary>
    /// Represents one or more actions to be performed on an object, named by <see cref="ObjectModel.ObjectReference"/>, with type <see cref="ActionGroupType"/> - e.g an object might be created then dropped.
    /// </summary>
    class ActionGroup
    {
        /// <summary>
        /// Gets the operations performed on the object, together with their order.
        /// </summary>
        public LinkedList<ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action> ActionsList { get; private set; }

        /// <summary>
        /// Gets all the references this node has to schema objects that must be evaluated before this one.
        /// </summary>
        public List<IReference> BeforeReferences { get; private set; }

        /// <summary>
        /// Gets all the references this node has to schema objects that must be evaluated after this one.
        /// </summary>
        public List<IReference> AfterReferences { get; private set; }

        /// <summary>
        /// Pairs each object with its action group type; a group built with the two-argument
        /// constructor starts with exactly one pair, and more may be added later.
        /// </summary>
        public List<KeyValuePair<ObjectReference, ActionGroupType>> Operations { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActionGroup"/> class.
        /// </summary>
        public ActionGroup()
        {
            // All lists start empty, never null, so callers can add to them and iterate them
            // without checks.
            ActionsList = new LinkedList<ZalriLio.Oracle.SchemaCompare.Actions.Actions.Action>();
            BeforeReferences = new List<IReference>();
            AfterReferences = new List<IReference>();
            Operations = new List<KeyValuePair<ObjectReference, ActionGroupType>>();
        }

        public ActionGroup(ObjectReference objectReference, ActionGroupType actionGroupType)
            : this()
        {
            // Chains to the parameterless constructor first, so Operations exists before the first
            // pair is added.
            Operations.Add(new KeyValuePair<ObjectReference, ActionGroupType>(objectReference, actionGroupType));
        }

        /// <summary>
        /// Adds an action to this node requiring the given node to be evaluated before it.
        /// </summary>
        /// <param name="actionGroup">The action group that must be evaluated before this one.</param>
        public void AddNodeBeforeThisOne(ActionGroup actionGroup)
        {
            // Records a direct dependency on another group. Nothing here checks for cycles or
            // duplicates; adding the same group twice stores two references.
            BeforeReferences.Add(new ActionGroupRef(actionGroup));
        }

        /// <summary>
        /// Adds an action to this node requiring the given node to be evaluated after it.
        /// </summary>
        /// <param name="actionGroup">The action group that must be evaluated after this one.</param>
        public void AddNodeAfterThisOne(ActionGroup actionGroup)
        {
            AfterReferences.Add(new ActionGroupRef(actionGroup));
        }

        /// <summary>
        /// Adds an action to this node requiring the given dependencies to be evaluated before it.
        /// </summary>
        /// <param name="referenceType">Type of reference this dependency defines.</param>
        /// <param name="dependencyType">Type of dependency these action group types must be evaluated before this one.</param>
        /// <param name="actionGroupType">Specific dependent action group type (or All).</param>
        public void AddNodeBeforeThisOne(ReferenceType referenceType, DependencyType dependencyType, ActionGroupType actionGroupType)
        {
            // Adds a rule-based reference matched by reference and dependency type, rather than a
            // link to one specific group.
            BeforeReferences.Add(new DependenciesRef(referenceType, dependencyType, actionGroupType));
        }

        /// <summary>
        /// Adds an action to this node requiring the given dependencies to be evaluated after it.
        /// </summary>
        /// <param name="referenceType">Type of reference this dependency defines.</param>
        /// <param name="dependencyType">Type of dependency these action group types must be evaluated after this one.</param>
        /// <param name="actionGroupType">Specific dependent action group type (or All).</param>
        public void AddNodeAfterThisOne(ReferenceType referenceType, DependencyType dependencyType, ActionGroupType actionGroupType)
        {
            AfterReferences.Add(new DependenciesRef(referenceType, dependencyType, actionGroupType));
        }

        /// <summary>
        /// Adds an action to this node requiring the given object to be evaluated before it.
        /// </summary>
        /// <param name="objectReference">The object that must be evaluated before this one.</param>
        /// <param name="actionGroupType">The type of action group required before this one.</param>
        public void AddNodeBeforeThisOne(ObjectReference objectReference, ActionGroupType actionGroupType)
        {
            // Refers to an object by name and action type, so the matching group can be found
            // later by the ordering code.
            BeforeReferences.Add(new ObjectRef(objectReference, actionGroupType));
        }

        /// <summary>
        /// Adds an action to this node requiring the given object to be evaluated after it.
        /// </summary>
        /// <param name="objectReference">The object that must be evaluated after this one.</param>
        /// <param name="actionGroupType">The type of action group required after this one.</param>
        public void AddNodeAfterThisOne(ObjectReference objectReference, ActionGroupType actionGroupType)
        {
            AfterReferences.Add(new ObjectRef(objectReference, actionGroupType));
        }

        /// <summary>
        /// Gets the names of the objects ordered by this node and their action group types.
        /// </summary>
        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            // Pairs are appended with no separator between them, e.g. two pairs give "A, CreateB,
            // Drop"; an empty Operations list gives an empty string.
            foreach (KeyValuePair<ObjectReference, ActionGroupType> pair in Operations)
            {
                s.Append(pair.Key.ToString());
                s.Append(", ");
                s.Append(pair.Value.ToString());
            }
            return s.ToString();
        }
    }
}
