/*
 * Runs the deactivation wizard as three pages: choosing a serial number, running the deactivation
 * on a worker page, and a finished page. Every button defined here is bound to OnDialogAction with
 * a command string, which is mapped to a code that drives page changes by index. The order of
 * descriptors in PageHandlerConfigure must therefore match the GoToPage numbers. The intro page's
 * selection is stored in m_adsArLic and wizardParams.pendingValues, then handed to the finished
 * page through Stage1. The worker's outcome comes back through LicensingWorkerEventHandler as a
 * button command.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;

internal class DeactivationPage : LicensingWizardForm
{
	internal delegate string TitleProvider(object objContext);

	internal delegate void SelectionHandler(object sender, DeactivationPage.ProductSelectionEventArgs e);

	/// <summary>
	/// Created anew on each Next from the intro page; the same instance is shared through
	/// wizardParams.pendingValues.
	/// </summary>
	private Dictionary<string, IList<Licence.LicenceFeature>> m_adsArLic;

	internal DeactivationPage(Licence licence, Icon icon) : base(licence, ClientResources.DeactivationWizardTitle(), false, icon)
	{
		this.Initialize();
	}

	internal DeactivationPage(Licence licence, LicenceCallback deldwd, RegisteredProductsHandler delgsnd, object objContext, Icon icon) : base(deldwd, delgsnd, objContext, licence, ClientResources.DeactivationWizardTitle(), false, icon)
	{
		this.Initialize();
	}

	private void Initialize()
	{
		// If the base constructor has already set Abort, neither the help handler nor the pages
		// are set up.
		if (base.DialogResult == DialogResult.Abort)
		{
			return;
		}
		base.HelpRequested += this.DeactivateForm_HelpRequested;
		this.ConfigurePages();
	}

	private void DeactivateForm_HelpRequested(object sender, HelpEventArgs hlpevent)
	{
		this.OnDialogAction(new PageButtonSet.ButtonClickEventArgs("HelpRequested", null, sender, null), new EventArgs());
	}

	/// <summary>
	/// Descriptor positions 0, 1 and 2 are the indices GoToPage uses in OnDialogAction. The intro
	/// page is passed as button data so its selection can be read on Next.
	/// </summary>
	protected override PageHandler PageHandlerConfigure()
	{
		DeactivationIntroPage deactivationPageIntro = new DeactivationIntroPage(this.wizardParams, this.wizardParams.iconImage);
		DeactivatingPage deactivationPageDeactivating = new DeactivatingPage(this.wizardParams, new WorkerPage.WorkerEventDelegate(this.LicensingWorkerEventHandler), this.wizardParams.iconImage);
		return new PageHandler(new PageDescriptor[]
		{
			new PageDescriptor(new EventHandler<PageIconChangedEventArgs>(this.OnPageIconChanged), deactivationPageIntro, new PageButtonSet(new PageButtonSet.ButtonDefinition[]
			{
				new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Next, false, new EventHandler<EventArgs>(this.OnDialogAction), "DeactivationPageIntro-Next", deactivationPageIntro),
				new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Cancel, true, new EventHandler<EventArgs>(this.OnDialogAction), "Cancel")
			})),
			new PageDescriptor(new EventHandler<PageIconChangedEventArgs>(this.OnPageIconChanged), deactivationPageDeactivating, new PageButtonSet(new PageButtonSet.ButtonDefinition[]
			{
				new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Next, false, new EventHandler<EventArgs>(this.OnDialogAction), "DeactivationPageDeactivating-Next")
			})),
			new PageDescriptor(new EventHandler<PageIconChangedEventArgs>(this.OnPageIconChanged), new PageFinished(this.wizardParams, new DeactivationPage.SelectionHandler(this.Stage1), this.wizardParams.iconImage), new PageButtonSet(new PageButtonSet.ButtonDefinition[]
			{
				new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Finish, true, new EventHandler<EventArgs>(this.OnDialogAction), "CloseSuccess")
			}))
		});
	}

	private void Stage1(object sender, DeactivationPage.ProductSelectionEventArgs e)
	{
		// Gives the finished page's event args the current selection, which is null until Next on
		// the intro page has run.
		e.Products(this.m_adsArLic);
	}

	private void LicensingWorkerEventHandler(object sender, WorkerPage.WorkerEventArgs e)
	{
		// A cancelled run becomes a Cancel command. Otherwise the message, empty on success, is
		// kept as licenseKey, and Next is sent with the success flag, which case 2 of
		// OnDialogAction expects as a bool.
		if (this.pageHandler != null)
		{
			if (e.IsCancelled())
			{
				this.pageHandler.SendButtonCommand(PageButtonSet.ButtonId.Cancel, null);
				return;
			}
			this.wizardParams.licenseKey = e.Message();
			this.pageHandler.SendButtonCommand(PageButtonSet.ButtonId.Next, e.IsSuccess());
		}
	}

	/// <summary>
	/// Joins the selected serial numbers, putting one separator after every key but the last two
	/// and another before the last. For keys A, B, C: at num 0, 0 &lt; 1 appends A plus the first
	/// separator; at num 1, 1 &lt; 1 fails but 1 &lt; 2 appends B plus the last separator; C gets
	/// none. A single key gets no separator.
	/// </summary>
	internal static string BuildProductList(object objContext)
	{
		DeactivationPage.ProductSelectionEventArgs stage1EventArgs = (DeactivationPage.ProductSelectionEventArgs)objContext;
		StringBuilder stringBuilder = new StringBuilder("");
		int num = 0;
		foreach (string current in stage1EventArgs.Products().Keys)
		{
			stringBuilder.Append(current);
			if (num < stage1EventArgs.Products().Keys.Count - 2)
			{
				stringBuilder.Append(ClientResources.DeactivationWizardBetweenSerialNumberOther());
			}
			else if (num < stage1EventArgs.Products().Keys.Count - 1)
			{
				stringBuilder.Append(ClientResources.DeactivationWizardBetweenSerialNumberLast());
			}
			num++;
		}
		return stringBuilder.ToString();
	}

	protected override string StrGetTitle()
	{
		return ClientResources.DeactivationTitle();
	}

	internal void OnDialogAction(object sender, EventArgs e)
	{
		if (!(sender is PageButtonSet.ButtonClickEventArgs))
		{
			return;
		}
		PageButtonSet.ButtonClickEventArgs closePageData = (PageButtonSet.ButtonClickEventArgs)sender;
		string text;
		// Only string command data is dispatched; any other data, or an unknown string, is
		// ignored.
		if ((text = (closePageData.m_objShareData as string)) != null)
		{
			// The static table is built on first use and shared afterwards.
			if (LookupTables.StringCodes == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add("HelpRequested", 0);
				dictionary.Add("DeactivationPageIntro-Next", 1);
				dictionary.Add("DeactivationPageDeactivating-Next", 2);
				dictionary.Add("ad-LicDlgClose", 3);
				dictionary.Add("DeactivationPageDeactivating-Cancel", 4);
				dictionary.Add("Cancel", 5);
				dictionary.Add("CloseSuccess", 6);
				dictionary.Add("INVALID", 7);
				LookupTables.StringCodes = dictionary;
			}
			int num;
			if (LookupTables.StringCodes.TryGetValue(text, out num))
			{
				switch (num)
				{
				case 0:
					Process.Start("http://www.vendor.example/Products/Licensing/v_2/DeactivationHelp");
					return;
				case 1:
					if (closePageData.m_objData == null || !(closePageData.m_objData is DeactivationIntroPage))
					{
						return;
					}
					// A fresh dictionary each time, so no earlier selection carries over.
					this.m_adsArLic = new Dictionary<string, IList<Licence.LicenceFeature>>();
					((DeactivationIntroPage)closePageData.m_objData).FillSelection(this.m_adsArLic);
					this.wizardParams.pendingValues = this.m_adsArLic;
					closePageData.m_delNextPageToDisplay.GoToPage(1);
					return;
				case 2:
					if (closePageData.m_objData == null || !(closePageData.m_objData is bool))
					{
						return;
					}
					if ((bool)closePageData.m_objData)
					{
						closePageData.m_delNextPageToDisplay.GoToPage(2);
						return;
					}
					// On failure, ExecuteButtonAction is called with the ad- prefix and
					// BuildProductList. The ad-LicDlgClose command (case 3) then goes back to the
					// intro page.
					this.ExecuteButtonAction(sender, "ad-", e, PageButtonSet.ButtonId.All, "", new EventCallback(DeactivationPage.BuildProductList));
					return;
				case 3:
					closePageData.m_delNextPageToDisplay.GoToPage(0);
					return;
				case 4:
				case 5:
					// Cancel passes back an empty string only when the licence reports no result,
					// then closes the form and releases the instance mutex.
					if (!this.wizardParams.licence.GetResult())
					{
						this.wizardParams.licence.StringPassBack("");
					}
					base.Close();
					this.wizardParams.ReleaseInstanceMutex();
					return;
				case 6:
					// Finish always passes back an empty string and closes the form with OK.
					this.wizardParams.licence.StringPassBack("");
					base.DialogResult = DialogResult.OK;
					base.Close();
					this.wizardParams.ReleaseInstanceMutex();
					return;
				case 7:
					break;
				default:
					return;
				}
			}
		}
	}

	/// <summary>
	/// Holds the selection given to the finished page. The overloaded Products method reads or
	/// replaces it, and it is null until set.
	/// </summary>
	internal class ProductSelectionEventArgs
	{
		private Dictionary<string, IList<Licence.LicenceFeature>> m_adsArLic;

		internal ProductSelectionEventArgs()
		{
			this.m_adsArLic = null;
		}

		internal Dictionary<string, IList<Licence.LicenceFeature>> Products()
		{
			return this.m_adsArLic;
		}

		internal void Products(Dictionary<string, IList<Licence.LicenceFeature>> adsArLic)
		{
			this.m_adsArLic = adsArLic;
		}
	}
}
