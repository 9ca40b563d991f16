namespace ZalriLio.Licensing.Client
{
    using System;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class ClientResources
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal ClientResources()
        {
        }

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    System.Resources.ResourceManager manager;
                    manager = new System.Resources.ResourceManager(LicensingForms.StringTable.DecodeEntry154(), typeof(ClientResources).Assembly);
                    resourceMan = manager;
                }

                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string String001
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry153(), resourceCulture); }
        }

        internal static string String002
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry152(), resourceCulture); }
        }

        internal static string String003
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry151(), resourceCulture); }
        }

        internal static string String004
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry150(), resourceCulture); }
        }

        internal static string String005
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry149(), resourceCulture); }
        }

        internal static string String006
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry148(), resourceCulture); }
        }

        internal static string String007
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry147(), resourceCulture); }
        }

        internal static string String008
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry146(), resourceCulture); }
        }

        internal static string String009
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry145(), resourceCulture); }
        }

        internal static string String010
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry144(), resourceCulture); }
        }

        internal static string String011
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry143(), resourceCulture); }
        }

        internal static string String012
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry142(), resourceCulture); }
        }

        internal static string String013
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry141(), resourceCulture); }
        }

        internal static string String014
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry140(), resourceCulture); }
        }

        internal static string String015
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry139(), resourceCulture); }
        }

        internal static string String016
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry138(), resourceCulture); }
        }

        internal static string String017
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry137(), resourceCulture); }
        }

        internal static string String018
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry136(), resourceCulture); }
        }

        internal static string String019
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry135(), resourceCulture); }
        }

        internal static string String020
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry134(), resourceCulture); }
        }

        internal static string String021
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry133(), resourceCulture); }
        }

        internal static string String022
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry132(), resourceCulture); }
        }

        internal static string String023
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry131(), resourceCulture); }
        }

        internal static string String024
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry130(), resourceCulture); }
        }

        internal static string String025
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry129(), resourceCulture); }
        }

        internal static string String026
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry128(), resourceCulture); }
        }

        internal static string String027
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry127(), resourceCulture); }
        }

        internal static string String028
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry126(), resourceCulture); }
        }

        internal static string String029
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry125(), resourceCulture); }
        }

        internal static string String030
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry124(), resourceCulture); }
        }

        internal static string String031
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry123(), resourceCulture); }
        }

        internal static string String032
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry122(), resourceCulture); }
        }

        internal static string String033
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry121(), resourceCulture); }
        }

        internal static string String034
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry120(), resourceCulture); }
        }

        internal static string String035
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry119(), resourceCulture); }
        }

        internal static string String036
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry118(), resourceCulture); }
        }

        internal static string String037
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry117(), resourceCulture); }
        }

        internal static string String038
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry116(), resourceCulture); }
        }

        internal static string String039
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry115(), resourceCulture); }
        }

        internal static string String040
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry114(), resourceCulture); }
        }

        internal static string String041
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry113(), resourceCulture); }
        }

        internal static string String042
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry112(), resourceCulture); }
        }

        internal static string String043
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry111(), resourceCulture); }
        }

        internal static string String044
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry110(), resourceCulture); }
        }

        internal static string String045
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry109(), resourceCulture); }
        }

        internal static string String046
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry108(), resourceCulture); }
        }

        internal static string String047
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry107(), resourceCulture); }
        }

        internal static string String048
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry106(), resourceCulture); }
        }

        internal static string String049
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry105(), resourceCulture); }
        }

        internal static string String050
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry104(), resourceCulture); }
        }

        internal static string String051
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry103(), resourceCulture); }
        }

        internal static string String052
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry102(), resourceCulture); }
        }

        internal static string String053
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry101(), resourceCulture); }
        }

        internal static string String054
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry100(), resourceCulture); }
        }

        internal static string String055
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry099(), resourceCulture); }
        }

        internal static string String056
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry098(), resourceCulture); }
        }

        internal static string String057
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry097(), resourceCulture); }
        }

        internal static string String058
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry096(), resourceCulture); }
        }

        internal static string String059
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry095(), resourceCulture); }
        }

        internal static string String060
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry094(), resourceCulture); }
        }

        internal static string String061
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry093(), resourceCulture); }
        }

        internal static string String062
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry092(), resourceCulture); }
        }

        internal static string String063
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry091(), resourceCulture); }
        }

        internal static string String064
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry090(), resourceCulture); }
        }

        internal static string String065
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry089(), resourceCulture); }
        }

        internal static string String066
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry088(), resourceCulture); }
        }

        internal static string String067
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry087(), resourceCulture); }
        }

        internal static string String068
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry086(), resourceCulture); }
        }

        internal static System.Drawing.Bitmap Image01
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry085(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static string String069
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry084(), resourceCulture); }
        }

        internal static string String070
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry083(), resourceCulture); }
        }

        internal static string String071
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry082(), resourceCulture); }
        }

        internal static string String072
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry081(), resourceCulture); }
        }

        internal static string String073
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry080(), resourceCulture); }
        }

        internal static string String074
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry079(), resourceCulture); }
        }

        internal static string String075
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry078(), resourceCulture); }
        }

        internal static string String076
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry077(), resourceCulture); }
        }

        internal static string String077
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry076(), resourceCulture); }
        }

        internal static string String078
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry075(), resourceCulture); }
        }

        internal static string String079
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry074(), resourceCulture); }
        }

        internal static string String080
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry073(), resourceCulture); }
        }

        internal static string String081
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry072(), resourceCulture); }
        }

        internal static string String082
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry071(), resourceCulture); }
        }

        internal static string String083
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry070(), resourceCulture); }
        }

        internal static string String084
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry069(), resourceCulture); }
        }

        internal static string String085
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry068(), resourceCulture); }
        }

        internal static string String086
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry067(), resourceCulture); }
        }

        internal static System.Drawing.Bitmap Image02
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry066(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static string String087
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry065(), resourceCulture); }
        }

        internal static string String088
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry064(), resourceCulture); }
        }

        internal static string String089
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry063(), resourceCulture); }
        }

        internal static string String090
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry062(), resourceCulture); }
        }

        internal static string String091
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry061(), resourceCulture); }
        }

        internal static string String092
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry060(), resourceCulture); }
        }

        internal static string String093
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry059(), resourceCulture); }
        }

        internal static string String094
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry058(), resourceCulture); }
        }

        internal static string String095
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry057(), resourceCulture); }
        }

        internal static string String096
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry056(), resourceCulture); }
        }

        internal static string String097
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry055(), resourceCulture); }
        }

        internal static string String098
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry054(), resourceCulture); }
        }

        internal static string String099
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry053(), resourceCulture); }
        }

        internal static string String100
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry052(), resourceCulture); }
        }

        internal static string String101
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry051(), resourceCulture); }
        }

        internal static string String102
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry050(), resourceCulture); }
        }

        internal static string String103
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry049(), resourceCulture); }
        }

        internal static string String104
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry048(), resourceCulture); }
        }

        internal static System.Drawing.Bitmap Image03
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry047(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static string String105
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry046(), resourceCulture); }
        }

        internal static System.Drawing.Bitmap Image04
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry045(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image05
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry044(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image06
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry043(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image07
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry042(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image08
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry041(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image09
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry040(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image10
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry039(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image11
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry038(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image12
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry037(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image13
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry036(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image14
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry035(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static System.Drawing.Bitmap Image15
        {
            get
            {
                object image;
                image = ResourceManager.GetObject(LicensingForms.StringTable.DecodeEntry034(), resourceCulture);
                return ((System.Drawing.Bitmap)(image));
            }
        }

        internal static string String106
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry033(), resourceCulture); }
        }

        internal static string String107
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry032(), resourceCulture); }
        }

        internal static string String108
        {
            get { return ResourceManager.GetString(LicensingForms.StringTable.DecodeEntry031(), resourceCulture); }
        }
    }
}
namespace LicensingForms
{
    using ZalriLio.Licensing.Client;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Xml;

    internal partial class ProductListView : ProductListBase
    {
        private readonly ServiceContext serviceContext;

        private ActivationPage.ProductLookupHandler productLookup;

        internal ProductListView(PageBase.PageContext context, ActivationPage.ProductLookupHandler lookupHandler, System.Drawing.Image image)
            : base(context, image)
        {
            serviceContext = context.gp;
            productLookup += lookupHandler;
            this.VisibleChanged += ma;
            this.Visible = false;
            ey().sy((System.Drawing.Color.Red));
        }

        protected override void PopulateListView()
        {
            ey().Items.Clear();
            ActivationPage.ProductLookup lookup;
            lookup = new ActivationPage.ProductLookup();
            productLookup(this, lookup);
            string firstKey;
            firstKey = "";
            foreach (string key in lookup.od().Keys)
            {
                firstKey = key;
                break;
            }

            IList<Licence.Product> products;
            if ((lookup.od().TryGetValue(firstKey, out products)))
            {
                foreach (Licence.Product product in products)
                {
                    ey().Items.Add((string)(StringTable.DecodeEntry030() + product));
                }
            }

            ex().Visible = true;
        }
    }

    internal partial class WorkerFormBase : FormBase
    {
        internal WorkerFormBase.WorkerCallback Callback;

        private bool firstFlag;

        private bool secondFlag;

        private FormBase.EventSource formEvents;

        protected PageBase.PageContext PageContext;

        protected System.Threading.Thread WorkerThread;

        private WorkerFormBase.WorkerEventHandler workerEventHandler;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TableLayoutPanel layoutPanel;

        private System.Windows.Forms.Label captionLabel;

        private System.Windows.Forms.Panel contentPanel;

        private System.Windows.Forms.Label statusLabel;

        private ProgressHost progressHost;

        private System.Windows.Forms.Panel bottomPanel;

        private static readonly int delayMilliseconds = 1500;

        public WorkerFormBase()
            : base((PageBase.PageContext)null)
        {
        }

        internal WorkerFormBase(PageBase.PageContext context, WorkerFormBase.WorkerEventHandler handler, System.Drawing.Image image)
            : base(context, image)
        {
            nb();
            workerEventHandler = handler;
            this.VisibleChanged += ms;
            PageContext = context;
            WorkerThread = null;
            formEvents += PageContext.gt;
            Callback = new WorkerFormBase.WorkerCallback(mr);
            progressHost.wn(new ProgressState());
            progressHost.wn().b();
        }

        protected virtual void OnLicensingWorkerEventHandler(WorkerFormBase.WorkerEventArgs e)
        {
            if ((workerEventHandler != null))
            {
                workerEventHandler(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing && components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        internal class WorkerEventArgs
        {
            private bool cancelled;

            private bool completed;

            private string message;

            internal WorkerEventArgs()
            {
                completed = false;
                cancelled = false;
            }
        }

        internal class HandlerRegistration
        {
            internal EventHandler<EventArgs> handler;

            internal WorkerFormBase owner;

            internal HandlerRegistration(EventHandler<EventArgs> handler, WorkerFormBase owner)
            {
                this.handler = handler;
                this.owner = owner;
            }
        }

        internal delegate void WorkerEventHandler(object sender, WorkerFormBase.WorkerEventArgs e);

        internal delegate void WorkerCallback(object[] args);

        internal delegate void WorkerAction();
    }

    internal partial class StartingWorkerForm : WorkerFormBase
    {
        internal StartingWorkerForm(PageBase.PageContext context, WorkerFormBase.WorkerEventHandler handler, System.Drawing.Image image)
            : base(context, handler, image)
        {
            nj();
        }
    }

    internal partial class ProductSelectionForm : FormBase
    {
        private FormBase.EventSource formEvents;

        private readonly PageBase.PageContext pageContext;

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.TableLayoutPanel layoutPanel;

        private System.Windows.Forms.Label promptLabel;

        private System.Windows.Forms.SplitContainer outerSplitContainer;

        private System.Windows.Forms.SplitContainer innerSplitContainer;

        private System.Windows.Forms.ListBox groupListBox;

        private System.Windows.Forms.ListBox productListBox;

        private dc groupCaption;

        private dc productCaption;

        internal ProductSelectionForm(PageBase.PageContext context, System.Drawing.Image image)
            : base(context, image)
        {
            nw();
            pageContext = context;
            formEvents += pageContext.gt;
            this.VisibleChanged += nw;
            nv();
            promptLabel.Text = pageContext.gp.tc((ClientResources.String052));
            this.ej().Text = pageContext.gp.tc((ClientResources.String053));
            groupListBox.SelectedIndexChanged += nv;
            pageContext.gp.tc((ClientResources.String055), ref groupCaption);
            pageContext.gp.tc((ClientResources.String056), ref productCaption);
        }

        protected override void Dispose(bool disposing)
        {
            if ((disposing && components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        internal class ProductGroup
        {
            private readonly string name;

            private readonly IList<Licence.Product> products;

            internal ProductGroup(string name, IList<Licence.Product> products)
            {
                this.name = name;
                this.products = products;
            }

            public override string ToString()
            {
                return name;
            }
        }
    }

    internal partial class ActivationPage : PageBase
    {
        private Dictionary<string, IList<Licence.Product>> products;

        internal ActivationPage(Licence licence, System.Drawing.Icon icon)
            : base(licence, (ClientResources.String097), false, icon)
        {
            this.ob();
        }

        internal ActivationPage(Licence licence, DeactivationWork deactivationWork, DeactivationGetSerialNumber getSerialNumber, object state, System.Drawing.Icon icon)
            : base(deactivationWork, getSerialNumber, state, licence, (ClientResources.String097), false, icon)
        {
            this.ob();
        }

        protected override PageBase.PageHandlerSet PageHandlerConfigure()
        {
            ProductSelectionForm selectionForm;
            selectionForm = new ProductSelectionForm(fb, fb.gx);
            StartingWorkerForm workerForm;
            workerForm = new StartingWorkerForm(fb, new WorkerFormBase.WorkerEventHandler(ob), fb.gx);
            PageBase.PageEntry[] entries;
            entries = new PageBase.PageEntry[3];

            ConfigurationSet.ConfigurationItem[] selectionItems;
            selectionItems = new ConfigurationSet.ConfigurationItem[2];
            selectionItems[0] = new ConfigurationSet.ConfigurationItem(ConfigurationSet.ConfigurationKind.Next, false, new EventHandler<EventArgs>(ob), (StringTable.DecodeEntry002()), selectionForm);
            selectionItems[1] = new ConfigurationSet.ConfigurationItem(ConfigurationSet.ConfigurationKind.Cancel, true, new EventHandler<EventArgs>(ob), (StringTable.akk()));
            entries[0] = new PageBase.PageEntry(new EventHandler<PageBase.PageEventArgs>(fl), selectionForm, new ConfigurationSet(selectionItems));

            ConfigurationSet.ConfigurationItem[] workerItems;
            workerItems = new ConfigurationSet.ConfigurationItem[1];
            workerItems[0] = new ConfigurationSet.ConfigurationItem(ConfigurationSet.ConfigurationKind.Next, false, new EventHandler<EventArgs>(ob), (StringTable.DecodeEntry003()));
            entries[1] = new PageBase.PageEntry(new EventHandler<PageBase.PageEventArgs>(fl), workerForm, new ConfigurationSet(workerItems));

            ProductListView resultView;
            resultView = new ProductListView(fb, new ActivationPage.ProductLookupHandler(ob), fb.gx);
            ConfigurationSet.ConfigurationItem[] resultItems;
            resultItems = new ConfigurationSet.ConfigurationItem[1];
            resultItems[0] = new ConfigurationSet.ConfigurationItem(ConfigurationSet.ConfigurationKind.Finish, true, new EventHandler<EventArgs>(ob), (StringTable.DecodeEntry006()));
            entries[2] = new PageBase.PageEntry(new EventHandler<PageBase.PageEventArgs>(fl), resultView, new ConfigurationSet(resultItems));

            return new PageBase.PageHandlerSet(entries);
        }

        protected override string StrGetTitle()
        {
            return ClientResources.String061;
        }

        internal partial class ProductLookup
        {
            private Dictionary<string, IList<Licence.Product>> products;

            internal ProductLookup()
            {
                products = null;
            }
        }

        internal delegate string PageTitleGetter(object sender);

        internal delegate void ProductLookupHandler(object sender, ActivationPage.ProductLookup lookup);
    }

    internal sealed class StaticUtilities
    {
        private StaticUtilities()
        {
        }
    }

    internal sealed partial class XmlImageConverter
    {
        private XmlImageConverter()
        {
        }

        public static string ToXml(System.Drawing.Bitmap bitmap, string name)
        {
            System.Xml.XmlDocument document;
            document = new System.Xml.XmlDocument();
            System.Xml.XmlElement root;
            root = document.CreateElement((StringTable.ReadTextAt5068Len36()));
            document.AppendChild((root));
            ol(bitmap, document, name);
            return document.OuterXml;
        }

        public static System.Drawing.Image FromXml(string xml, string name)
        {
            System.Xml.XmlDocument document;
            document = new System.Xml.XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(xml);
            return FromXml(document, name);
        }

        public static System.Drawing.Image FromXml(System.Xml.XmlDocument document, string name)
        {
            foreach (System.Xml.XmlNode node in document.ChildNodes)
            {
                System.Xml.XmlElement element = node as System.Xml.XmlElement;
                if ((element != null && element.Name == ((string)StringTable.ReadTextAt5068Len36())))
                {
                    foreach (System.Xml.XmlElement child in element.ChildNodes)
                    {
                        if (((child.Name == (string)StringTable.ReadTextAt1314Len10()) && (child.HasAttribute((string)StringTable.ReadTextAt4268Len8()) && (child.GetAttribute((string)StringTable.ReadTextAt4268Len8()) == name))))
                        {
                            return ol(child);
                        }
                    }
                }
            }

            return null;
        }
    }
}
