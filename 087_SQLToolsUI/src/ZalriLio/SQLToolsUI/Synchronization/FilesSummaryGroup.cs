using System.Drawing;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;

namespace ZalriLio.SQLToolsUI.Synchronization
{
    /// <summary>
    /// A SummaryGroup that is used to group messages related to a create script.
    /// </summary>
    public sealed class FilesSummaryGroup : SummaryGroup
    {
        private readonly ObjectType m_ObjectType;
        private readonly string m_FileName;

        /// <summary>
        /// The file name is shown as the title verbatim, with no item count appended, unlike the
        /// other summary groups.
        /// </summary>
        public FilesSummaryGroup(ObjectType createObjectType, string fileName)
        {
            m_ObjectType = createObjectType;
            m_FileName = fileName;
        }

        /// <summary>
        /// Gets the ObjectType this group applies to.
        /// </summary>
        public ObjectType ObjectType
        {
            get { return m_ObjectType; }
        }

        /// <summary>
        /// Gets the group's title.
        /// </summary>
        public override string GroupTitle
        {
            get { return m_FileName; }
        }

        /// <summary>
        /// Gets the image to display as the group's icon, typecast to an Image.
        /// </summary>
        public override Image Image
        {
            get
            {
                // Groups with a known object type show that type's icon; Unknown, and None (a
                // rewritten file, which holds no one type), fall back to the generic modify-script
                // image, so this never returns null.
                if (m_ObjectType != ObjectType.Unknown && m_ObjectType != ObjectType.None)
                    return Common.ObjectTypeHelper.GetImageForObjectType(m_ObjectType);
                return ApplicationConfiguration.ImageRepository.ModifyScript;
            }
        }
    }
}
