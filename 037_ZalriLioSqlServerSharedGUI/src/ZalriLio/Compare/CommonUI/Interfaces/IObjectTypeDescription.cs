using System.Drawing;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.Compare.CommonUI.Interfaces
{
    /// <summary>Display names and icons of one kind of schema object.</summary>
    public interface IObjectTypeDescription : System.IComparable<IObjectTypeDescription>
    {
        ObjectType ObjectType { get; }

        string NameSingular { get; }

        string NamePlural { get; }

        Image ObjectTypeImage { get; }
        Image GrayScaleImage { get; }
        Image BlackImage { get; }
        Image WhiteImage { get; }

        bool ShouldShowSummaryView();
    }
}
