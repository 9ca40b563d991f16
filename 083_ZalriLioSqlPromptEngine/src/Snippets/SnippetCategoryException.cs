/*
 * Holds a category name for snippet-category errors on top of the manager kept by
 * SnippetManagerException, and subclasses supply only constructors. The name is written to
 * SerializationInfo and read back under the CategoryName key, so GetObjectData and the
 * serialization constructor must use the same key.
 */
using System;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// An abstract class for exceptions related to snippets.
    /// </summary>
    [Serializable()]
    public abstract class SnippetCategoryException : SnippetManagerException, ISerializable
    {
        private string m_name;

        internal SnippetCategoryException(SnippetManager manager, string categoryName)
            : base(manager)
        {
            m_name = categoryName;
        }

        internal SnippetCategoryException(string message, SnippetManager manager, string categoryName)
            : base(message, manager)
        {
            m_name = categoryName;
        }

        internal SnippetCategoryException(string message, Exception innerException, SnippetManager manager,
            string categoryName)
            : base(message, innerException, manager)
        {
            m_name = categoryName;
        }

        //Required for serializable
        internal SnippetCategoryException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // GetString throws SerializationException when the key is absent, so data written
            // without CategoryName cannot be read back.
            m_name = info.GetString("CategoryName");
        }

        /// <summary>
        /// Under code access security, serializing requires the SerializationFormatter permission
        /// from the immediate caller and, through the full Demand, from every caller on the stack.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter=true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Checked first so that AddValue is never called on a null info.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("CategoryName", m_name);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Gets the name of the category in question.
        /// </summary>
        /// <value>A non-empty string naming the offending category name.</value>
        public string CategoryName
        {
            get { return m_name; }
        }
    }
}
