namespace Reflector.Application.Licensing {
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour l'ajout ou la suppression d'un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TheBouncerStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TheBouncerStrings() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Reflector.Application.Licensing.TheBouncerStrings", typeof(TheBouncerStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Err_AlreadyActivated {
            get {
                return ResourceManager.GetString("Err_AlreadyActivated", resourceCulture);
            }
        }
        
        internal static string Err_DeactivateNotActivated {
            get {
                return ResourceManager.GetString("Err_DeactivateNotActivated", resourceCulture);
            }
        }
        
        internal static string Err_DeactivateNoValidSerialNumber {
            get {
                return ResourceManager.GetString("Err_DeactivateNoValidSerialNumber", resourceCulture);
            }
        }
        
        internal static string Err_FailedToActivate {
            get {
                return ResourceManager.GetString("Err_FailedToActivate", resourceCulture);
            }
        }
        
        internal static string Err_FailedToActivateNotADannyLeRueWhy {
            get {
                return ResourceManager.GetString("Err_FailedToActivateNotADannyLeRueWhy", resourceCulture);
            }
        }
        
        internal static string Err_InvalidSerialNumber {
            get {
                return ResourceManager.GetString("Err_InvalidSerialNumber", resourceCulture);
            }
        }
        
        internal static string Err_MustAgreeToEula {
            get {
                return ResourceManager.GetString("Err_MustAgreeToEula", resourceCulture);
            }
        }
        
        internal static string Err_UnableToDeactivate {
            get {
                return ResourceManager.GetString("Err_UnableToDeactivate", resourceCulture);
            }
        }
        
        internal static string Err_UnableToDeactivateNotADannyLeRueWhy {
            get {
                return ResourceManager.GetString("Err_UnableToDeactivateNotADannyLeRueWhy", resourceCulture);
            }
        }
    }
}
