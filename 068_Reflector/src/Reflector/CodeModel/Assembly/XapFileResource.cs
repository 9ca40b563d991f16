/*
 * A file resource that also remembers which XapFile it was extracted from.
 */
using Reflector.CodeModel.Memory;

namespace Reflector.CodeModel.Assembly
{
    public class XapFileResource : FileResource
    {
        private XapFile m_Xap;
        internal XapFile Xap
        {
            get { return m_Xap; }
            set { m_Xap = value; }
        }
    }
}
