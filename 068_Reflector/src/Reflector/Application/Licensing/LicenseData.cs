/*
 * Declares alignment and edition enums directly at namespace level.
 */
using System.Xml.XPath;

namespace Reflector.Application.Licensing
{
        enum Alignment
        {
            Inherit,
            Left,
            Middle,
            Right
        }

        enum Edition
        {
            None,
            Standard,
            VS,
            VSPro,
            /// <summary>
            /// Fixed at 10, while None through VSPro take 0 to 3.
            /// </summary>
            Evaluation = 10
        }
}
