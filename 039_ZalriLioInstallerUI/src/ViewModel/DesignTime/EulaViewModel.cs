/*
 * Builds a sample licence document in code for the designer, instead of loading RTF. This gives
 * the EULA page a heading, two numbered lines and a long body to lay out.
 */
using System.Windows;
using System.Windows.Documents;

namespace ZalriLio.Installer.UI.ViewModel.DesignTime
{
    internal class EulaViewModel : global::ZalriLio.Installer.UI.ViewModel.EulaViewModel
    {
        public EulaViewModel()
        {
            // This runs after the base constructor, so any document the base assigned is
            // overwritten by this one.
            EulaDocument = new FlowDocument();
            // The heading uses size 24 bold, while the list lines and body use 12, giving the page
            // a visible contrast between title and text.
            var p = new Paragraph(new Run($"Zalrilio EULA")) { FontSize = 24, FontWeight = FontWeights.Bold };
            EulaDocument.Blocks.Add(p);
            p = new Paragraph(new Run($"1. Do this")) { FontSize = 12 };
            EulaDocument.Blocks.Add(p);
            p = new Paragraph(new Run($"2. Don't do that")) { FontSize = 12 };
            EulaDocument.Blocks.Add(p);
            // Long placeholder Latin text in a single Run shows how a long licence body wraps and
            // scrolls on the page.
            p = new Paragraph(new Run($"\nLorem ipsum dolor sit amet, consectetur adipiscing elit. Quod cum accidisset ut alter alterum necopinato videremus, surrexit statim. Quae quidem vel cum periculo est quaerenda vobis; Ita relinquet duas, de quibus etiam atque etiam consideret. Zenonis est, inquam, hoc Stoici. Etenim semper illud extra est, quod arte comprehenditur. Duo Reges: constructio interrete.\n\nNihil enim iam habes, quod ad corpus referas; Eademne, quae restincta siti? Nam memini etiam quae nolo, oblivisci non possum quae volo. Atque haec ita iustitiae propria sunt, ut sint virtutum reliquarum communia. Satis est ad hoc responsum. Heri, inquam, ludis commissis ex urbe profectus veni ad vesperum. Non laboro, inquit, de nomine. Qui autem esse poteris, nisi te amor ipse ceperit?\n\nQuae si potest singula consolando levare, universa quo modo sustinebit? Sed quanta sit alias, nunc tantum possitne esse tanta. Laboro autem non sine causa; Nam ante Aristippus, et ille melius. Indicant pueri, in quibus ut in speculis natura cernitur.\n\nDe malis autem et bonis ab iis animalibus, quae nondum depravata sint, ait optime iudicari. Istic sum, inquit. Ut proverbia non nulla veriora sint quam vestra dogmata. Quorum sine causa fieri nihil putandum est. Nisi autem rerum natura perspecta erit, nullo modo poterimus sensuum iudicia defendere. Equidem e Cn.\n\nQuo tandem modo? Nam si quae sunt aliae, falsum est omnis animi voluptates esse e corporis societate. Portenta haec esse dicit, neque ea ratione ullo modo posse vivi; Quid autem habent admirationis, cum prope accesseris? Haec igitur Epicuri non probo, inquam.\n")) { FontSize = 12 };
            EulaDocument.Blocks.Add(p);
        }
    }
}
