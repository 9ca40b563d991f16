/*
 * Validates and reads the syntax tree of a CREATE or ALTER EVENT NOTIFICATION statement, whose
 * node holds its parts as a fixed chain of siblings: a definition node carrying the name, an ON
 * node carrying the scope, a data node with an optional fan-in marker, a named node carrying a
 * list, a node with two string constants, and one final node. CheckStructure walks that chain and
 * returns the statement node itself at the first mismatch. The properties reach each part by
 * counting siblings from the first child, so they rely on the shape that CheckStructure accepts.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    using System.Collections.Generic;
    using System.Linq;
    using antlr.collections;
    using ZalriLio.DalbeBex.ASTParser.Resolvers;
    using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

    /// <summary>
    /// Leaf class for CREATE EVENT NOTIFICATION
    /// </summary>
    public sealed class EventNotification : CreateOrAlterStatement
    {
        /// <summary>
        /// Checks for valid EVENT NOTIFICATION ast structure. This checks for required child elements.
        /// </summary>
        /// <returns>null if valid AST, this object instance if the structure is not valid</returns>
        public override AST CheckStructure()
        {
            // The base check runs first; if it reports a node, that node is returned unchanged and
            // none of the checks below run.
            var invalidAst = base.CheckStructure();
            if (invalidAst == null)
            {
                // Each child is fetched in turn and must exist. Together with the test on the
                // sixth child's next sibling, this requires exactly six children.
                var del = getFirstChild();
                if (del == null)
                {
                    return this;
                }

                var on = del.getNextSibling();
                if (on == null)
                {
                    return this;
                }

                AST data = on.getNextSibling();
                if (data == null)
                {
                    return this;
                }

                var named = data.getNextSibling();
                if (named == null)
                {
                    return this;
                }

                var eventTypeList = named.getNextSibling();
                if (eventTypeList == null)
                {
                    return this;
                }

                var notificationwith = eventTypeList.getNextSibling();
                if (notificationwith == null)
                {
                    return this;
                }

                // A seventh child makes the statement invalid even if the first six are well
                // formed.
                if (notificationwith.getNextSibling() != null)
                {
                    return this;
                }

                if (del.Type != ElementTypes.DEFINE_EVENT_NOTIFICATION)
                {
                    return this;
                }

                // The definition node must carry a Name as its first child, because NewObjectNode
                // reads the name from there.
                if (!(del.getFirstChild() is Name))
                {
                    return this;
                }

                if (on.Type != ElementTypes.EVENT_NOTIFICATION_ON)
                {
                    return this;
                }

                // Scope maps the ON node's first child to a scope. Any type other than the
                // database, server or queue markers gives Unknown, which fails here.
                if (Scope == NotificationScope.Unknown)
                {
                    return this;
                }

                if (data.Type != ElementTypes.DATA_IS)
                {
                    return this;
                }

                // The data node may have no child at all. If it has one, that child must be the
                // fan-in marker, which is what WithFanIn tests.
                var dataOption = data.getFirstChild();
                if (dataOption != null)
                {
                    if (dataOption.Type != ElementTypes.DATA_IS_FOR_FANIN)
                    {
                        return this;
                    }
                }

                if (named.Type != ElementTypes.NAMED)
                {
                    return this;
                }

                // The list under the named node is the list whose children Events returns.
                if (named.getFirstChild().Type != ElementTypes.LIST)
                {
                    return this;
                }

                // Every child of the fifth node must be a string constant, and there must be
                // exactly two. BrokerService reads the first and BrokerInstance reads the second,
                // so three string children would fail here even though each one is valid.
                var eventTypeCount = 0;
                foreach (var e in ((Element)eventTypeList).GetChildren())
                {
                    eventTypeCount++;
                    if (!(e is Constant constant))
                    {
                        return this;
                    }

                    // ConstantType is tested as a flag set, so a constant passes whenever the
                    // StringValue bit is set, whatever other bits it carries.
                    if ((constant.ConstantType & ConstantType.StringValue) == 0)
                    {
                        return this;
                    }
                }

                if (eventTypeCount != 2)
                {
                    return this;
                }
            }

            return invalidAst;
        }

        /// <inheritdoc />
        public override Name NewObjectNode => getFirstChild().getFirstChild() as Name;

        /// <inheritdoc />
        public override SqlObjectType NewObjectType => SqlObjectType.EventNotification;

        /// <inheritdoc />
        public override bool IsAlter => Type != ElementTypes.CREATE_EVENT_NOTIFICATION;

        /// <summary>
        /// The scope of the event notification
        /// </summary>
        public NotificationScope Scope
        {
            get
            {
                // The scope is decided by the type of the first child of the second (ON) node.
                switch (getFirstChild().getNextSibling().getFirstChild().Type)
                {
                    case ElementTypes.DATA_IS_FOR_DATABASE:
                        return NotificationScope.Database;
                    case ElementTypes.DATA_IS_FOR_SERVER:
                        return NotificationScope.Server;
                    case ElementTypes.DATA_IS_FOR_QUEUE:
                        return NotificationScope.Queue;
                    default:
                        return NotificationScope.Unknown;
                }
            }
        }

        /// <summary>
        /// The queue being used for the event notification. Throws if the event notification does not have queue scope.
        /// </summary>
        public Name Queue
        {
            get
            {
                // The scope node is read fresh on each call, and only the queue scope carries a
                // child holding the queue name.
                var notificationScope = getFirstChild().getNextSibling().getFirstChild();
                if (notificationScope.Type != ElementTypes.DATA_IS_FOR_QUEUE)
                {
                    throw new System.InvalidOperationException("Tried to get the queue for an event notification that does not have queue scope");
                }
                return (Name)notificationScope.getFirstChild();
            }
        }

        /// <summary>
        /// True if the event notification is fan in, false otherwise.
        /// </summary>
        public bool WithFanIn
        {
            get
            {
                // The third child is the data node. It reports fan-in only when its first child
                // exists and has the fan-in type.
                var isForfanin = getFirstChild().getNextSibling().getNextSibling();
                if (isForfanin.getFirstChild() != null && isForfanin.getFirstChild().Type == ElementTypes.DATA_IS_FOR_FANIN)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A collection of all message types and schema collections which event notification is listening for.
        /// </summary>
        public ICollection<string> Events
        {
            get
            {
                // Each call builds a new list, with every entry's identifier quotes removed
                // through Name.RemoveQuotesFromIdentifier.
                return getFirstChild().getNextSibling().getNextSibling().getNextSibling().getFirstChild()
                    .GetChildren().Select(x => Name.RemoveQuotesFromIdentifier(x.getText())).ToList();
            }
        }

        /// <summary>
        /// The broker service being used to recieve events.
        /// </summary>
        public string BrokerService => ((Constant)getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().getFirstChild()).StringValue;

        /// <summary>
        /// The broker instance used to receieve events.
        /// </summary>
        public string BrokerInstance => ((Constant)getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().getFirstChild().getNextSibling()).StringValue;
    }
}
