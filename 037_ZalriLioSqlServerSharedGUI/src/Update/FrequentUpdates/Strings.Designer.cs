namespace ZalriLio.SqlServer.SharedGUI.Update.FrequentUpdates
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCode]
	internal class Strings
	{
		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal Strings()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new System.Resources.ResourceManager("ZalriLio.SqlServer.SharedGUI.Update.FrequentUpdates.Strings", typeof(Strings).Assembly);
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string FrequentUpdatesExplanation
		{
			get { return ResourceManager.GetString("FrequentUpdatesExplanation", resourceCulture); }
		}

		internal static string LearnMoreAboutFrequentUpdatesLink_DalbeBex
		{
			get { return ResourceManager.GetString("LearnMoreAboutFrequentUpdatesLink_DalbeBex", resourceCulture); }
		}

		internal static string LearnMoreAboutFrequentUpdatesLink_SqlDataCompare
		{
			get { return ResourceManager.GetString("LearnMoreAboutFrequentUpdatesLink_SqlDataCompare", resourceCulture); }
		}
	}
}
