/*
 * Holds the shared visual resources: public colour fields, a single four-point Blend, one
 * ThemeImages set and one ThemeDetails holder, all static. Static field initializers run in
 * declaration order before the static constructor. So brushBlend already exists when the
 * constructor fills in its points, and every ThemeImages image is loaded through UiHelper.GetImage
 * as soon as the Images type is first touched. The colour fields are public and not readonly, so
 * any code can reassign them for all users.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DependencyTracker.Core
{
	internal class Images
	{
		/// <summary>
		/// Gradient shape: factor 0 from position 0 to 0.33, a ramp up to 1 by 0.66, then 1 to the
		/// end. So a brush using it keeps its start colour over the first third and its end colour
		/// over the last third.
		/// </summary>
		static Images()
		{
			Images.brushBlend.Positions[0] = 0f;
			Images.brushBlend.Factors[0] = 0f;
			Images.brushBlend.Positions[1] = 0.33f;
			Images.brushBlend.Factors[1] = 0f;
			Images.brushBlend.Positions[2] = 0.66f;
			Images.brushBlend.Factors[2] = 1f;
			Images.brushBlend.Positions[3] = 1f;
			Images.brushBlend.Factors[3] = 1f;
		}

		/// <summary>
		/// Returns the one shared instance, so a caller that changes its arrays changes the blend
		/// for every brush that uses it later.
		/// </summary>
		public static Blend BrushBlend
		{
			get
			{
				return Images.brushBlend;
			}
		}

		public static Color ColorHeaderBlue = Color.FromArgb(193, 213, 248);

		public static Color ColorGreenHighlight = Color.FromArgb(147, 212, 147);

		public static Color ColorWhiteBase = Color.White;

		public static Color ColorPaleBlue = Color.FromArgb(223, 233, 251);

		public static Color ColorPaleGreen = Color.FromArgb(202, 234, 202);

		public static Color ColorLightGray = Color.FromArgb(223, 223, 223);

		public static Color ColorMidGray = Color.FromArgb(193, 193, 193);

		public static Color ColorDarkGray = Color.FromArgb(150, 150, 150);

		public static Color ColorBorderGray = Color.FromArgb(180, 180, 180);

		public static Color ColorAmberAccent = Color.FromArgb(255, 204, 0);

		public static Color ColorSilverTone = Color.Silver;

		public static Color ColorFaintGray = Color.FromArgb(221, 221, 221);

		public static Color ColorWhiteAlt = Color.White;

		public static Color ColorPaleYellow = Color.FromArgb(255, 255, 142);

		public static Color ColorCornflowerAccent = Color.CornflowerBlue;

		public static Color ColorWhiteSecond = Color.White;

		public static Color ColorWhiteThird = Color.White;

		/// <summary>
		/// Holds the same ARGB value as ColorHeaderBlue but is a separate field, so reassigning one
		/// leaves the other unchanged.
		/// </summary>
		public static Color ColorHeaderBlueAlt = Color.FromArgb(193, 213, 248);

		/// <summary>
		/// Constructing this loads every named image during type initialization, so a missing
		/// resource surfaces on first use of Images.
		/// </summary>
		public static Images.ThemeImages Images2 = new Images.ThemeImages();

		public static Images.ThemeDetails Details = new Images.ThemeDetails();

		/// <summary>
		/// Created with four points, which the static constructor indexes 0 to 3.
		/// </summary>
		private static readonly Blend brushBlend = new Blend(4);

		public class ThemeImages
		{
			public Image AddFileImage = UiHelper.GetImage("AddFile16");

			public Image AddFolderImage = UiHelper.GetImage("AddFolder16");

			public Image DatabaseImage = UiHelper.GetImage("database");

			/// <summary>
			/// Has no initializer and stays null unless assigned; SpareImage14 is the same.
			/// </summary>
			public Image SpareImage3;

			public Image DeleteImage = UiHelper.GetImage("delete2");

			public Image InactiveDatabaseImage = UiHelper.GetImage("InactiveDatabase32");

			public Image LeftArrowImage = UiHelper.GetImage("LeftArrow32");

			public Image LeftDatabaseImage = UiHelper.GetImage("LeftDatabase32");

			public Image NewProjectImage = UiHelper.GetImage("NewProject");

			public Image ProjectImage = UiHelper.GetImage("Project");

			/// <summary>
			/// Requests the same "delete2" resource as DeleteImage through a second GetImage call.
			/// </summary>
			public Image DeleteImageAlt = UiHelper.GetImage("delete2");

			public Image RightArrowImage = UiHelper.GetImage("RightArrow32");

			public Image RightDatabaseImage = UiHelper.GetImage("RightDatabase32");

			public Image ServerImage = UiHelper.GetImage("server");

			public Image SpareImage14;
		}

		/// <summary>
		/// All five text fields start as null until something assigns them.
		/// </summary>
		public class ThemeDetails
		{
			public string FirstText;

			public string SecondText;

			public string ThirdText;

			public string FourthText;

			public string FifthText;
		}
	}
}
