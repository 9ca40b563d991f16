namespace ZalriLio.Profiler.OS {
	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class WindowsXPEditionHelperStrings {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		/// <summary>
		/// Generated class; the members are regenerated from the resource file, so hand edits here
		/// do not last.
		/// </summary>
		internal WindowsXPEditionHelperStrings() {
		}
		
		/// <summary>
		///   Returns the cached ResourceManager instance used by this class.
		/// </summary>
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				// Created lazily on first use. Two threads racing here may each build a manager;
				// the last one stored wins, and both can be used.
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.Profiler.OS.WindowsXPEditionHelperStrings", typeof(WindowsXPEditionHelperStrings).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		
		/// <summary>
		///   Returns the culture used for all resource lookups using this strongly typed resource class.
		/// </summary>
		internal static global::System.Globalization.CultureInfo Culture {
			get {
				// Null until SetCulture is called; with null, lookups use the thread's
				// CurrentUICulture.
				return resourceCulture;
			}
		}
		
		/// <summary>
		///   Overrides the current thread's CurrentUICulture property for all
		///   resource lookups using this strongly typed resource class.
		/// </summary>
		internal static void SetCulture(global::System.Globalization.CultureInfo culture) {
			resourceCulture = culture;
		}
		
		/// <summary>
		///   Looks up a localized string similar to Home.
		/// </summary>
		internal static string Home {
			get {
				// Returns null when the resource has no "Home" entry.
				return ResourceManager.GetString("Home", resourceCulture);
			}
		}
		
		/// <summary>
		///   Looks up a localized string similar to Professional.
		/// </summary>
		internal static string ProfessionalEdition() {
			return ResourceManager.GetString("Professional", resourceCulture);
		}
		
		/// <summary>
		///   Looks up a localized string similar to Unknown.
		/// </summary>
		internal static string UnknownEdition() {
			return ResourceManager.GetString("Unknown", resourceCulture);
		}
	}
}
