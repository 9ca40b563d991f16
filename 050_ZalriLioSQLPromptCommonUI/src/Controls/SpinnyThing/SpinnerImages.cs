using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[DebuggerNonUserCode]
internal class SpinnerImages
{
	private static ResourceManager resourceMan;

	private static CultureInfo resourceCulture;

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static ResourceManager ResourceManager
	{
		get
		{
			if (resourceMan == null)
			{
				resourceMan = new ResourceManager("ZalriLio.SQLPrompt.CommonUI.Controls.SpinnyThing.SpinnerImages", typeof(SpinnerImages).Assembly);
			}
			return resourceMan;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Advanced)]
	internal static CultureInfo Culture
	{
		get
		{
			return resourceCulture;
		}
		set
		{
			resourceCulture = value;
		}
	}

	internal static Bitmap Running01 => (Bitmap)ResourceManager.GetObject("Running01", resourceCulture);

	internal static Bitmap Running02 => (Bitmap)ResourceManager.GetObject("Running02", resourceCulture);

	internal static Bitmap Running03 => (Bitmap)ResourceManager.GetObject("Running03", resourceCulture);

	internal static Bitmap Running04 => (Bitmap)ResourceManager.GetObject("Running04", resourceCulture);

	internal static Bitmap Running05 => (Bitmap)ResourceManager.GetObject("Running05", resourceCulture);

	internal static Bitmap Running06 => (Bitmap)ResourceManager.GetObject("Running06", resourceCulture);

	internal static Bitmap Running07 => (Bitmap)ResourceManager.GetObject("Running07", resourceCulture);

	internal static Bitmap Running08 => (Bitmap)ResourceManager.GetObject("Running08", resourceCulture);

	internal static Bitmap Running09 => (Bitmap)ResourceManager.GetObject("Running09", resourceCulture);

	internal static Bitmap Running10 => (Bitmap)ResourceManager.GetObject("Running10", resourceCulture);

	internal static Bitmap Running11 => (Bitmap)ResourceManager.GetObject("Running11", resourceCulture);

	internal static Bitmap Running12 => (Bitmap)ResourceManager.GetObject("Running12", resourceCulture);

	internal SpinnerImages()
	{
	}
}
