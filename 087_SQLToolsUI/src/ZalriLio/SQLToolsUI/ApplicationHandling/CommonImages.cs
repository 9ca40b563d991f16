/*
 * Exposes images stored in the assembly's embedded resources as typed static properties, so
 * callers write CommonImages.Tables instead of passing string keys around. Every image property
 * goes through the ResourceManager property, which builds one ResourceManager on first use and
 * keeps it in a static field for all later reads. Every getter also passes the static
 * resourceCulture, so one assignment to Culture changes the resource set that all later image
 * reads consult. Leaving the culture null falls back to the current UI culture. A getter hands
 * back null when its key is missing, and throws InvalidCastException when the entry is not a
 * Bitmap.
 */
namespace ZalriLio.SQLToolsUI.ApplicationHandling {
    /// <summary>
    /// DebuggerNonUserCode makes the debugger treat these members as non-user code, so stepping
    /// into an image property passes over the lookup instead of stopping inside it.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class CommonImages {

        /// <summary>
        /// Cached manager shared by every image getter. It is null until the ResourceManager
        /// property is first read, and then reused so that one manager serves all lookups, rather
        /// than a new manager being built for each property read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Culture passed to every GetObject call in this class. It starts null, and
        /// ResourceManager treats a null culture as the thread's current UI culture, so images
        /// follow the UI language unless Culture is assigned.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Every member is static, so an instance carries no state and callers read images through
        /// the type itself.
        /// </summary>
        internal CommonImages() {
        }

        /// <summary>
        /// EditorBrowsable Advanced can hide this property from code completion lists, but it stays
        /// callable. It lets code reach GetObject or GetStream directly for a key that has no typed
        /// property here.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Lazy creation: the first read builds the manager, and the null check stops later
                // reads from replacing it. Resource sets the manager has already loaded therefore
                // stay cached in the one instance.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name has to equal the name under which the .resources data is
                    // embedded, and here it is this class's full namespace-qualified name. Other
                    // cultures are searched in satellite assemblies found relative to the assembly
                    // that defines CommonImages. If the two names drift apart, construction still
                    // succeeds, but the first GetObject throws MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZalriLio.SQLToolsUI.ApplicationHandling.CommonImages", typeof(CommonImages).Assembly);
                    // The field is written only after construction returns, so if the constructor
                    // threw, the field would stay null and the next read would try again.
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the lookup culture for all image properties at once, because every getter
        /// reads the same static field. The change affects images read afterwards, not Bitmaps
        /// callers already hold.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                // Null is accepted and restores the fallback to the current UI culture. A culture
                // whose satellite resources lack a key falls back through its parent cultures to
                // the neutral resources.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The key matches the property name exactly, so this is the plain case for the
        /// lookup-and-cast pattern that every image getter below repeats.
        /// </summary>
        internal static System.Drawing.Bitmap ActionButtonDown {
            get {
                // GetObject resolves the key against the resource set for resourceCulture. If a
                // localized set lacks the key, it walks parent cultures down to the neutral set. A
                // key absent from all of them yields null rather than an exception.
                object obj = ResourceManager.GetObject("ActionButtonDown", resourceCulture);
                // The cast checks the type only. A null result passes through as a null Bitmap,
                // while an entry of another type stored under this key throws InvalidCastException
                // here, at the first read, not when the assembly loads.
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key is the lowercase add while the property is Add. ResourceManager matches names
        /// case-sensitively unless IgnoreCase is set, which this class never does, so the string
        /// must keep its exact case.
        /// </summary>
        internal static System.Drawing.Bitmap Add {
            get {
                object obj = ResourceManager.GetObject("add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Property names drop the underscores that keys keep: ArrowLeftGreen10 reads
        /// arrow_left_green_10. Renaming the property leaves lookups unchanged, but the string must
        /// match the resource entry's name character for character.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowLeftGreen10 {
            get {
                object obj = ResourceManager.GetObject("arrow_left_green_10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Sibling of ArrowLeftGreen10 with suffix 15 in both names. The number is part of the key,
        /// not a parameter, so another number can only be reached through another property or a raw
        /// GetObject call.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowLeftGreen15 {
            get {
                object obj = ResourceManager.GetObject("arrow_left_green_15", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 7 variant, keyed arrow_left_green_7 with no leading zero. Code that builds these
        /// keys by hand must use the plain number.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowLeftGreen7 {
            get {
                object obj = ResourceManager.GetObject("arrow_left_green_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 8 variant of the green left arrow, keyed arrow_left_green_8, which completes the
        /// 7, 8, 10 and 15 set.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowLeftGreen8 {
            get {
                object obj = ResourceManager.GetObject("arrow_left_green_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The unsuffixed arrow_right_blue is its own entry, separate from the numbered ones below.
        /// Removing it from the resources makes only this getter return null, while the suffixed
        /// properties keep working.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowRightBlue {
            get {
                object obj = ResourceManager.GetObject("arrow_right_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The right blue arrow family mirrors the green left one, with the same suffixes 7, 8, 10
        /// and 15. Each key keeps its underscores, as arrow_right_blue_10 does here.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowRightBlue10 {
            get {
                object obj = ResourceManager.GetObject("arrow_right_blue_10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 15 variant, keyed arrow_right_blue_15. Mixing up this key and arrow_left_green_15
        /// would swap both direction and colour.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowRightBlue15 {
            get {
                object obj = ResourceManager.GetObject("arrow_right_blue_15", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 7 variant, keyed arrow_right_blue_7.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowRightBlue7 {
            get {
                object obj = ResourceManager.GetObject("arrow_right_blue_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 8 variant, keyed arrow_right_blue_8.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowRightBlue8 {
            get {
                object obj = ResourceManager.GetObject("arrow_right_blue_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Unlike the arrow_ keys above, this key uses capitals and no underscores, so the property
        /// name and the key are identical.
        /// </summary>
        internal static System.Drawing.Bitmap ArrowCompareButtonBlue16 {
            get {
                object obj = ResourceManager.GetObject("ArrowCompareButtonBlue16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Object-type images come in pairs: a plain key such as Assemblies, and a second key with
        /// the suffix _Disabled, which is read by the property that has Disabled appended.
        /// </summary>
        internal static System.Drawing.Bitmap Assemblies {
            get {
                object obj = ResourceManager.GetObject("Assemblies", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Disabled partner of Assemblies. The key keeps the underscore (Assemblies_Disabled) and
        /// the property removes it, the rule every Disabled property in this class follows.
        /// </summary>
        internal static System.Drawing.Bitmap AssembliesDisabled {
            get {
                object obj = ResourceManager.GetObject("Assemblies_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled image of the AsymmetricKeys pair, keyed by its own name.
        /// </summary>
        internal static System.Drawing.Bitmap AsymmetricKeys {
            get {
                object obj = ResourceManager.GetObject("AsymmetricKeys", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key AsymmetricKeys_Disabled. Dropping the underscore from the string would look up a
        /// different, absent name and return null.
        /// </summary>
        internal static System.Drawing.Bitmap AsymmetricKeysDisabled {
            get {
                object obj = ResourceManager.GetObject("AsymmetricKeys_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key BlackCross_8 keeps the underscore before the number and the property becomes
        /// BlackCross8. This entry is separate from Cross_8 further down.
        /// </summary>
        internal static System.Drawing.Bitmap BlackCross8 {
            get {
                object obj = ResourceManager.GetObject("BlackCross_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The property spells out CheckBox, but the key is the short CBchecked16 with a lowercase
        /// c in checked. Renaming the property does not rename the entry.
        /// </summary>
        internal static System.Drawing.Bitmap CheckBoxChecked16 {
            get {
                object obj = ResourceManager.GetObject("CBchecked16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key CBUnchecked16 capitalises the U, unlike CBchecked16 above. The two keys follow
        /// different case patterns, so one cannot be derived from the other by swapping a prefix.
        /// </summary>
        internal static System.Drawing.Bitmap CheckBoxUnchecked16 {
            get {
                object obj = ResourceManager.GetObject("CBUnchecked16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Certificates image, with the key identical to the property name.
        /// </summary>
        internal static System.Drawing.Bitmap Certificates {
            get {
                object obj = ResourceManager.GetObject("Certificates", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Certificates_Disabled, under the same underscore rule as the other disabled images.
        /// </summary>
        internal static System.Drawing.Bitmap CertificatesDisabled {
            get {
                object obj = ResourceManager.GetObject("Certificates_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Contract12 and Expand12 are standalone entries with suffix 12. Neither has a Disabled
        /// partner, and this class has no other size for either.
        /// </summary>
        internal static System.Drawing.Bitmap Contract12 {
            get {
                object obj = ResourceManager.GetObject("Contract12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Contracts is a different entry from Contract12 above; the plural key has no number and
        /// has a Disabled partner.
        /// </summary>
        internal static System.Drawing.Bitmap Contracts {
            get {
                object obj = ResourceManager.GetObject("Contracts", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Contracts_Disabled; the property removes the underscore.
        /// </summary>
        internal static System.Drawing.Bitmap ContractsDisabled {
            get {
                object obj = ResourceManager.GetObject("Contracts_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key is the lowercase copy while the property capitalises it, so the string must not
        /// be changed to match the property.
        /// </summary>
        internal static System.Drawing.Bitmap Copy {
            get {
                object obj = ResourceManager.GetObject("copy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Cross family: keys Cross_7, Cross_8, Cross_10 and Cross_15, each read by a property
        /// without the underscore, as Cross10 reads Cross_10 here.
        /// </summary>
        internal static System.Drawing.Bitmap Cross10 {
            get {
                object obj = ResourceManager.GetObject("Cross_10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 15 variant, keyed Cross_15.
        /// </summary>
        internal static System.Drawing.Bitmap Cross15 {
            get {
                object obj = ResourceManager.GetObject("Cross_15", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 7 variant, keyed Cross_7.
        /// </summary>
        internal static System.Drawing.Bitmap Cross7 {
            get {
                object obj = ResourceManager.GetObject("Cross_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 8 variant, keyed Cross_8. It is distinct from BlackCross_8 even though the number
        /// is the same.
        /// </summary>
        internal static System.Drawing.Bitmap Cross8 {
            get {
                object obj = ResourceManager.GetObject("Cross_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled DdlTriggers image.
        /// </summary>
        internal static System.Drawing.Bitmap DdlTriggers {
            get {
                object obj = ResourceManager.GetObject("DdlTriggers", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key DdlTriggers_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap DdlTriggersDisabled {
            get {
                object obj = ResourceManager.GetObject("DdlTriggers_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Defaults image, with the key equal to the property name.
        /// </summary>
        internal static System.Drawing.Bitmap Defaults {
            get {
                object obj = ResourceManager.GetObject("Defaults", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Defaults_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap DefaultsDisabled {
            get {
                object obj = ResourceManager.GetObject("Defaults_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key dialog_close is lowercase with an underscore. The property drops the underscore
        /// and capitalises each part, giving DialogClose.
        /// </summary>
        internal static System.Drawing.Bitmap DialogClose {
            get {
                object obj = ResourceManager.GetObject("dialog_close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Different family with the suffixes used by the Cross and arrow families: Different_7,
        /// Different_8, Different_10 and Different_15. This getter reads the 10 entry.
        /// </summary>
        internal static System.Drawing.Bitmap Different10 {
            get {
                object obj = ResourceManager.GetObject("Different_10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 15 variant, keyed Different_15.
        /// </summary>
        internal static System.Drawing.Bitmap Different15 {
            get {
                object obj = ResourceManager.GetObject("Different_15", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 7 variant, keyed Different_7.
        /// </summary>
        internal static System.Drawing.Bitmap Different7 {
            get {
                object obj = ResourceManager.GetObject("Different_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 8 variant, keyed Different_8.
        /// </summary>
        internal static System.Drawing.Bitmap Different8 {
            get {
                object obj = ResourceManager.GetObject("Different_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key dockToggle begins in lowercase, so only the property's first letter differs from
        /// the stored name.
        /// </summary>
        internal static System.Drawing.Bitmap DockToggle {
            get {
                object obj = ResourceManager.GetObject("dockToggle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key equals the property name. This entry has no size suffix and no counterpart for
        /// another direction in this class.
        /// </summary>
        internal static System.Drawing.Bitmap DownArrow {
            get {
                object obj = ResourceManager.GetObject("DownArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Keys in the Equal family start lowercase (equal_10 and so on). EqualsIcon and
        /// Equals48By24 below start in uppercase and add an s, so they are separate entries.
        /// </summary>
        internal static System.Drawing.Bitmap Equal10 {
            get {
                object obj = ResourceManager.GetObject("equal_10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 15 variant, keyed equal_15.
        /// </summary>
        internal static System.Drawing.Bitmap Equal15 {
            get {
                object obj = ResourceManager.GetObject("equal_15", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 7 variant, keyed equal_7.
        /// </summary>
        internal static System.Drawing.Bitmap Equal7 {
            get {
                object obj = ResourceManager.GetObject("equal_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Suffix 8 variant, keyed equal_8.
        /// </summary>
        internal static System.Drawing.Bitmap Equal8 {
            get {
                object obj = ResourceManager.GetObject("equal_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads Equals_Icon. The property name is EqualsIcon, not Equals, because Equals is
        /// already a method every object inherits.
        /// </summary>
        internal static System.Drawing.Bitmap EqualsIcon {
            get {
                object obj = ResourceManager.GetObject("Equals_Icon", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key's 48_24 becomes 48By24 in the property, so an underscore between two numbers
        /// turns into By rather than being dropped. NotEquals48_24, OnLeft48_24 and OnRight48_24
        /// follow the same rule.
        /// </summary>
        internal static System.Drawing.Bitmap Equals48By24 {
            get {
                object obj = ResourceManager.GetObject("Equals48_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key is the lowercase error. LargeError and SmallError further down are separate
        /// entries, each with its own key.
        /// </summary>
        internal static System.Drawing.Bitmap Error {
            get {
                object obj = ResourceManager.GetObject("error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled EventNotifications image.
        /// </summary>
        internal static System.Drawing.Bitmap EventNotifications {
            get {
                object obj = ResourceManager.GetObject("EventNotifications", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key EventNotifications_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap EventNotificationsDisabled {
            get {
                object obj = ResourceManager.GetObject("EventNotifications_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Standalone entry with suffix 12, the counterpart of Contract12 above.
        /// </summary>
        internal static System.Drawing.Bitmap Expand12 {
            get {
                object obj = ResourceManager.GetObject("Expand12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Filter_Delete and Filter_Delete_grey differ only by the trailing _grey. The properties
        /// drop the underscores and capitalise grey, giving FilterDeleteGrey.
        /// </summary>
        internal static System.Drawing.Bitmap FilterDelete {
            get {
                object obj = ResourceManager.GetObject("Filter_Delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads Filter_Delete_grey, with grey in lowercase in the key. A key written as
        /// Filter_Delete_Grey would miss the entry and return null.
        /// </summary>
        internal static System.Drawing.Bitmap FilterDeleteGrey {
            get {
                object obj = ResourceManager.GetObject("Filter_Delete_grey", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Filter_Disk, one of several Filter_ entries that each become a single PascalCase
        /// property.
        /// </summary>
        internal static System.Drawing.Bitmap FilterDisk {
            get {
                object obj = ResourceManager.GetObject("Filter_Disk", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Filter_Edit.
        /// </summary>
        internal static System.Drawing.Bitmap FilterEdit {
            get {
                object obj = ResourceManager.GetObject("Filter_Edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Filter32 and FilterSelected32 are separate entries sharing the 32 suffix, and their keys
        /// have no underscores.
        /// </summary>
        internal static System.Drawing.Bitmap Filter32 {
            get {
                object obj = ResourceManager.GetObject("Filter32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key matches the property name exactly.
        /// </summary>
        internal static System.Drawing.Bitmap FilterSelected32 {
            get {
                object obj = ResourceManager.GetObject("FilterSelected32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// FindMatch and FindNoMatch are separate entries, and each key equals its property name.
        /// </summary>
        internal static System.Drawing.Bitmap FindMatch {
            get {
                object obj = ResourceManager.GetObject("FindMatch", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Counterpart of FindMatch, keyed FindNoMatch.
        /// </summary>
        internal static System.Drawing.Bitmap FindNoMatch {
            get {
                object obj = ResourceManager.GetObject("FindNoMatch", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key is the lowercase folder.
        /// </summary>
        internal static System.Drawing.Bitmap Folder {
            get {
                object obj = ResourceManager.GetObject("folder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled FullTextCatalogs image.
        /// </summary>
        internal static System.Drawing.Bitmap FullTextCatalogs {
            get {
                object obj = ResourceManager.GetObject("FullTextCatalogs", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key FullTextCatalogs_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap FullTextCatalogsDisabled {
            get {
                object obj = ResourceManager.GetObject("FullTextCatalogs_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key is singular (FullTextStopList), unlike most of the plural object-type keys
        /// around it.
        /// </summary>
        internal static System.Drawing.Bitmap FullTextStopList {
            get {
                object obj = ResourceManager.GetObject("FullTextStopList", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key FullTextStopList_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap FullTextStopListDisabled {
            get {
                object obj = ResourceManager.GetObject("FullTextStopList_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Funnel16 and FunnelGrayscale16 share the 16 suffix. LargeFunnel further down is another
        /// entry with no number.
        /// </summary>
        internal static System.Drawing.Bitmap Funnel16 {
            get {
                object obj = ResourceManager.GetObject("Funnel16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key spells Grayscale with an a, while GreyEquals16 and Filter_Delete_grey use grey;
        /// each string must match its own entry.
        /// </summary>
        internal static System.Drawing.Bitmap FunnelGrayscale16 {
            get {
                object obj = ResourceManager.GetObject("FunnelGrayscale16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key equals the property name and starts with Grey, unlike the lowercase equal_
        /// family.
        /// </summary>
        internal static System.Drawing.Bitmap GreyEquals16 {
            get {
                object obj = ResourceManager.GetObject("GreyEquals16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key helpAnchorImage begins in lowercase.
        /// </summary>
        internal static System.Drawing.Bitmap HelpAnchorImage {
            get {
                object obj = ResourceManager.GetObject("helpAnchorImage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The inactive database images come in sizes 16, 24 and 32, and their keys equal the
        /// property names with no underscores.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveDatabase16 {
            get {
                object obj = ResourceManager.GetObject("InactiveDatabase16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed InactiveDatabase24.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveDatabase24 {
            get {
                object obj = ResourceManager.GetObject("InactiveDatabase24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed InactiveDatabase32.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveDatabase32 {
            get {
                object obj = ResourceManager.GetObject("InactiveDatabase32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key InactiveDatabaseLeft16_Backup. The _Backup suffix follows the number and is the only
        /// underscore, which the property drops.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveDatabaseLeft16Backup {
            get {
                object obj = ResourceManager.GetObject("InactiveDatabaseLeft16_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 left Backup variant, keyed InactiveDatabaseLeft24_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveDatabaseLeft24Backup {
            get {
                object obj = ResourceManager.GetObject("InactiveDatabaseLeft24_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 left Backup variant, keyed InactiveDatabaseLeft32_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveDatabaseLeft32Backup {
            get {
                object obj = ResourceManager.GetObject("InactiveDatabaseLeft32_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The right-hand Backup entries mirror the left ones, with the same sizes and the same
        /// placement of _Backup; this getter reads InactiveDatabaseRight16_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveDatabaseRight16Backup {
            get {
                object obj = ResourceManager.GetObject("InactiveDatabaseRight16_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 right Backup variant, keyed InactiveDatabaseRight24_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveDatabaseRight24Backup {
            get {
                object obj = ResourceManager.GetObject("InactiveDatabaseRight24_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 right Backup variant, keyed InactiveDatabaseRight32_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveDatabaseRight32Backup {
            get {
                object obj = ResourceManager.GetObject("InactiveDatabaseRight32_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Here the word order is Inactive, Right, Snapshot, whereas InactiveSnapshotRight16 and
        /// InactiveSnapshotRight32 put Right last. This class has no InactiveSnapshotRight24
        /// property.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveRightSnapshot24 {
            get {
                object obj = ResourceManager.GetObject("InactiveRightSnapshot24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The inactive script images come in sizes 16, 24 and 32, and each key equals its property
        /// name.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveScript16 {
            get {
                object obj = ResourceManager.GetObject("InactiveScript16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed InactiveScript24.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveScript24 {
            get {
                object obj = ResourceManager.GetObject("InactiveScript24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed InactiveScript32.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveScript32 {
            get {
                object obj = ResourceManager.GetObject("InactiveScript32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The right-hand inactive script set puts Right after Script, giving
        /// InactiveScriptRight16, with the same three sizes as the plain set.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveScriptRight16 {
            get {
                object obj = ResourceManager.GetObject("InactiveScriptRight16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed InactiveScriptRight24.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveScriptRight24 {
            get {
                object obj = ResourceManager.GetObject("InactiveScriptRight24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed InactiveScriptRight32.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveScriptRight32 {
            get {
                object obj = ResourceManager.GetObject("InactiveScriptRight32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The inactive snapshot images come in sizes 16, 24 and 32.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveSnapshot16 {
            get {
                object obj = ResourceManager.GetObject("InactiveSnapshot16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed InactiveSnapshot24.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveSnapshot24 {
            get {
                object obj = ResourceManager.GetObject("InactiveSnapshot24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed InactiveSnapshot32.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveSnapshot32 {
            get {
                object obj = ResourceManager.GetObject("InactiveSnapshot32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// In this set Right follows Snapshot. The size 24 image is reached through
        /// InactiveRightSnapshot24 above, under a different word order.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveSnapshotRight16 {
            get {
                object obj = ResourceManager.GetObject("InactiveSnapshotRight16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed InactiveSnapshotRight32.
        /// </summary>
        internal static System.Drawing.Bitmap InactiveSnapshotRight32 {
            get {
                object obj = ResourceManager.GetObject("InactiveSnapshotRight32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Indexes image.
        /// </summary>
        internal static System.Drawing.Bitmap Indexes {
            get {
                object obj = ResourceManager.GetObject("Indexes", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Indexes_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap IndexesDisabled {
            get {
                object obj = ResourceManager.GetObject("Indexes_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// LargeError, LargeFunnel and LargeOK use the Large prefix with a capital L and no number,
        /// unlike largeWindow.
        /// </summary>
        internal static System.Drawing.Bitmap LargeError {
            get {
                object obj = ResourceManager.GetObject("LargeError", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key LargeFunnel, a separate entry from Funnel16.
        /// </summary>
        internal static System.Drawing.Bitmap LargeFunnel {
            get {
                object obj = ResourceManager.GetObject("LargeFunnel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key keeps OK in capitals, as ScriptsOK does.
        /// </summary>
        internal static System.Drawing.Bitmap LargeOK {
            get {
                object obj = ResourceManager.GetObject("LargeOK", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key largeWindow starts lowercase, unlike LargeError and the others above, even
        /// though the properties look alike.
        /// </summary>
        internal static System.Drawing.Bitmap LargeWindow {
            get {
                object obj = ResourceManager.GetObject("largeWindow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Left arrow images come in sizes 16, 24, 48 and 64. RightArrow uses the same four sizes.
        /// </summary>
        internal static System.Drawing.Bitmap LeftArrow16 {
            get {
                object obj = ResourceManager.GetObject("LeftArrow16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed LeftArrow24.
        /// </summary>
        internal static System.Drawing.Bitmap LeftArrow24 {
            get {
                object obj = ResourceManager.GetObject("LeftArrow24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 48 variant, keyed LeftArrow48.
        /// </summary>
        internal static System.Drawing.Bitmap LeftArrow48 {
            get {
                object obj = ResourceManager.GetObject("LeftArrow48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 64 variant, keyed LeftArrow64.
        /// </summary>
        internal static System.Drawing.Bitmap LeftArrow64 {
            get {
                object obj = ResourceManager.GetObject("LeftArrow64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Left database images come in sizes 16, 24 and 32, each with a Backup variant keyed by
        /// adding _Backup after the number.
        /// </summary>
        internal static System.Drawing.Bitmap LeftDatabase16 {
            get {
                object obj = ResourceManager.GetObject("LeftDatabase16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads LeftDatabase16_Backup, the Backup variant of LeftDatabase16.
        /// </summary>
        internal static System.Drawing.Bitmap LeftDatabase16Backup {
            get {
                object obj = ResourceManager.GetObject("LeftDatabase16_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed LeftDatabase24.
        /// </summary>
        internal static System.Drawing.Bitmap LeftDatabase24 {
            get {
                object obj = ResourceManager.GetObject("LeftDatabase24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads LeftDatabase24_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap LeftDatabase24Backup {
            get {
                object obj = ResourceManager.GetObject("LeftDatabase24_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed LeftDatabase32.
        /// </summary>
        internal static System.Drawing.Bitmap LeftDatabase32 {
            get {
                object obj = ResourceManager.GetObject("LeftDatabase32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads LeftDatabase32_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap LeftDatabase32Backup {
            get {
                object obj = ResourceManager.GetObject("LeftDatabase32_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Left script images come in sizes 16, 24 and 32, with no Backup variants.
        /// </summary>
        internal static System.Drawing.Bitmap LeftScript16 {
            get {
                object obj = ResourceManager.GetObject("LeftScript16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed LeftScript24.
        /// </summary>
        internal static System.Drawing.Bitmap LeftScript24 {
            get {
                object obj = ResourceManager.GetObject("LeftScript24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed LeftScript32.
        /// </summary>
        internal static System.Drawing.Bitmap LeftScript32 {
            get {
                object obj = ResourceManager.GetObject("LeftScript32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Left snapshot images come in sizes 16, 24 and 32, matching RightSnapshot.
        /// </summary>
        internal static System.Drawing.Bitmap LeftSnapshot16 {
            get {
                object obj = ResourceManager.GetObject("LeftSnapshot16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed LeftSnapshot24.
        /// </summary>
        internal static System.Drawing.Bitmap LeftSnapshot24 {
            get {
                object obj = ResourceManager.GetObject("LeftSnapshot24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed LeftSnapshot32.
        /// </summary>
        internal static System.Drawing.Bitmap LeftSnapshot32 {
            get {
                object obj = ResourceManager.GetObject("LeftSnapshot32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key is the lowercase lock48. SmallLock further down is a separate entry with a
        /// capital S.
        /// </summary>
        internal static System.Drawing.Bitmap Lock48 {
            get {
                object obj = ResourceManager.GetObject("lock48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key mag8x8 keeps the lowercase x between the numbers, and only the first letter is
        /// capitalised in the property.
        /// </summary>
        internal static System.Drawing.Bitmap Mag8x8 {
            get {
                object obj = ResourceManager.GetObject("mag8x8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key mediumWindow starts lowercase, like largeWindow and smallWindow.
        /// </summary>
        internal static System.Drawing.Bitmap MediumWindow {
            get {
                object obj = ResourceManager.GetObject("mediumWindow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled MessageTypes image.
        /// </summary>
        internal static System.Drawing.Bitmap MessageTypes {
            get {
                object obj = ResourceManager.GetObject("MessageTypes", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key MessageTypes_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap MessageTypesDisabled {
            get {
                object obj = ResourceManager.GetObject("MessageTypes_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The modification_ family covers add, delete, edit, exchange and new. Each lowercase key
        /// becomes a PascalCase property, as modification_add does here with ModificationAdd.
        /// </summary>
        internal static System.Drawing.Bitmap ModificationAdd {
            get {
                object obj = ResourceManager.GetObject("modification_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key modification_delete.
        /// </summary>
        internal static System.Drawing.Bitmap ModificationDelete {
            get {
                object obj = ResourceManager.GetObject("modification_delete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key modification_edit.
        /// </summary>
        internal static System.Drawing.Bitmap ModificationEdit {
            get {
                object obj = ResourceManager.GetObject("modification_edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key modification_exchange.
        /// </summary>
        internal static System.Drawing.Bitmap ModificationExchange {
            get {
                object obj = ResourceManager.GetObject("modification_exchange", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key modification_new, a different entry from newdoc and newDocument.
        /// </summary>
        internal static System.Drawing.Bitmap ModificationNew {
            get {
                object obj = ResourceManager.GetObject("modification_new", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key equals the property name. It is not part of the modification_ family.
        /// </summary>
        internal static System.Drawing.Bitmap ModifyScript {
            get {
                object obj = ResourceManager.GetObject("ModifyScript", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// newdoc and newDocument are separate keys that differ in length and case, and NewDoc
        /// reads the all-lowercase one.
        /// </summary>
        internal static System.Drawing.Bitmap NewDoc {
            get {
                object obj = ResourceManager.GetObject("newdoc", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads newDocument, with a capital D, the other of the two new-document entries.
        /// </summary>
        internal static System.Drawing.Bitmap NewDocument {
            get {
                object obj = ResourceManager.GetObject("newDocument", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key NewWindow starts in uppercase, unlike the lowercase small, medium and large
        /// window keys.
        /// </summary>
        internal static System.Drawing.Bitmap NewWindow {
            get {
                object obj = ResourceManager.GetObject("NewWindow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key equals the property name. It is separate from NotEquals48_24.
        /// </summary>
        internal static System.Drawing.Bitmap NotEquals16 {
            get {
                object obj = ResourceManager.GetObject("NotEquals16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads NotEquals48_24, where the underscore between the numbers turns into By.
        /// </summary>
        internal static System.Drawing.Bitmap NotEquals48By24 {
            get {
                object obj = ResourceManager.GetObject("NotEquals48_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key ends in WG in capitals, and the property writes Wg. Lookups use only the string,
        /// so the casing of the property name has no effect on which image is returned.
        /// </summary>
        internal static System.Drawing.Bitmap NotEquals48By24Wg {
            get {
                object obj = ResourceManager.GetObject("NotEquals48_24WG", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads OnLeft48_24, under the same numbers-to-By rule as Equals48By24.
        /// </summary>
        internal static System.Drawing.Bitmap OnLeft48By24 {
            get {
                object obj = ResourceManager.GetObject("OnLeft48_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads OnLeft48_24WG, the WG-suffixed partner of OnLeft48_24.
        /// </summary>
        internal static System.Drawing.Bitmap OnLeft48By24Wg {
            get {
                object obj = ResourceManager.GetObject("OnLeft48_24WG", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads OnRight48_24, the right-hand counterpart of OnLeft48_24.
        /// </summary>
        internal static System.Drawing.Bitmap OnRight48By24 {
            get {
                object obj = ResourceManager.GetObject("OnRight48_24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads OnRight48_24WG.
        /// </summary>
        internal static System.Drawing.Bitmap OnRight48By24Wg {
            get {
                object obj = ResourceManager.GetObject("OnRight48_24WG", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled PartitionFunctions image.
        /// </summary>
        internal static System.Drawing.Bitmap PartitionFunctions {
            get {
                object obj = ResourceManager.GetObject("PartitionFunctions", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key PartitionFunctions_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap PartitionFunctionsDisabled {
            get {
                object obj = ResourceManager.GetObject("PartitionFunctions_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled PartitionSchemes image.
        /// </summary>
        internal static System.Drawing.Bitmap PartitionSchemes {
            get {
                object obj = ResourceManager.GetObject("PartitionSchemes", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key PartitionSchemes_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap PartitionSchemesDisabled {
            get {
                object obj = ResourceManager.GetObject("PartitionSchemes_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Queues image.
        /// </summary>
        internal static System.Drawing.Bitmap Queues {
            get {
                object obj = ResourceManager.GetObject("Queues", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Queues_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap QueuesDisabled {
            get {
                object obj = ResourceManager.GetObject("Queues_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ZalriLioJune2008 {
            get {
                object obj = ResourceManager.GetObject("ZalriLioJune2008", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key replaceleft is entirely lowercase, so the capital L in the property does not
        /// appear in the stored name.
        /// </summary>
        internal static System.Drawing.Bitmap ReplaceLeft {
            get {
                object obj = ResourceManager.GetObject("replaceleft", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads replaceright, also entirely lowercase.
        /// </summary>
        internal static System.Drawing.Bitmap ReplaceRight {
            get {
                object obj = ResourceManager.GetObject("replaceright", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Right arrow images come in sizes 16, 24, 48 and 64, the same sizes as LeftArrow.
        /// </summary>
        internal static System.Drawing.Bitmap RightArrow16 {
            get {
                object obj = ResourceManager.GetObject("RightArrow16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed RightArrow24.
        /// </summary>
        internal static System.Drawing.Bitmap RightArrow24 {
            get {
                object obj = ResourceManager.GetObject("RightArrow24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 48 variant, keyed RightArrow48.
        /// </summary>
        internal static System.Drawing.Bitmap RightArrow48 {
            get {
                object obj = ResourceManager.GetObject("RightArrow48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 64 variant, keyed RightArrow64.
        /// </summary>
        internal static System.Drawing.Bitmap RightArrow64 {
            get {
                object obj = ResourceManager.GetObject("RightArrow64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Right database images mirror the left ones: sizes 16, 24 and 32, each with a _Backup
        /// entry.
        /// </summary>
        internal static System.Drawing.Bitmap RightDatabase16 {
            get {
                object obj = ResourceManager.GetObject("RightDatabase16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads RightDatabase16_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap RightDatabase16Backup {
            get {
                object obj = ResourceManager.GetObject("RightDatabase16_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed RightDatabase24.
        /// </summary>
        internal static System.Drawing.Bitmap RightDatabase24 {
            get {
                object obj = ResourceManager.GetObject("RightDatabase24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads RightDatabase24_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap RightDatabase24Backup {
            get {
                object obj = ResourceManager.GetObject("RightDatabase24_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed RightDatabase32.
        /// </summary>
        internal static System.Drawing.Bitmap RightDatabase32 {
            get {
                object obj = ResourceManager.GetObject("RightDatabase32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads RightDatabase32_Backup.
        /// </summary>
        internal static System.Drawing.Bitmap RightDatabase32Backup {
            get {
                object obj = ResourceManager.GetObject("RightDatabase32_Backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Right script images come in sizes 16, 24 and 32, mirroring LeftScript.
        /// </summary>
        internal static System.Drawing.Bitmap RightScript16 {
            get {
                object obj = ResourceManager.GetObject("RightScript16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed RightScript24.
        /// </summary>
        internal static System.Drawing.Bitmap RightScript24 {
            get {
                object obj = ResourceManager.GetObject("RightScript24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed RightScript32.
        /// </summary>
        internal static System.Drawing.Bitmap RightScript32 {
            get {
                object obj = ResourceManager.GetObject("RightScript32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Right snapshot images have all three sizes, 16, 24 and 32, under one word order. The
        /// inactive right-hand snapshots split across two word orders.
        /// </summary>
        internal static System.Drawing.Bitmap RightSnapshot16 {
            get {
                object obj = ResourceManager.GetObject("RightSnapshot16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 24 variant, keyed RightSnapshot24.
        /// </summary>
        internal static System.Drawing.Bitmap RightSnapshot24 {
            get {
                object obj = ResourceManager.GetObject("RightSnapshot24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Size 32 variant, keyed RightSnapshot32.
        /// </summary>
        internal static System.Drawing.Bitmap RightSnapshot32 {
            get {
                object obj = ResourceManager.GetObject("RightSnapshot32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Roles image.
        /// </summary>
        internal static System.Drawing.Bitmap Roles {
            get {
                object obj = ResourceManager.GetObject("Roles", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Roles_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap RolesDisabled {
            get {
                object obj = ResourceManager.GetObject("Roles_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key rosette16x16 starts lowercase and keeps the x between the numbers.
        /// </summary>
        internal static System.Drawing.Bitmap Rosette16x16 {
            get {
                object obj = ResourceManager.GetObject("rosette16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Routes image.
        /// </summary>
        internal static System.Drawing.Bitmap Routes {
            get {
                object obj = ResourceManager.GetObject("Routes", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Routes_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap RoutesDisabled {
            get {
                object obj = ResourceManager.GetObject("Routes_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Rules image.
        /// </summary>
        internal static System.Drawing.Bitmap Rules {
            get {
                object obj = ResourceManager.GetObject("Rules", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Rules_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap RulesDisabled {
            get {
                object obj = ResourceManager.GetObject("Rules_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key is the lowercase save.
        /// </summary>
        internal static System.Drawing.Bitmap Save {
            get {
                object obj = ResourceManager.GetObject("save", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key saveSmall starts lowercase, and it is a separate entry from save.
        /// </summary>
        internal static System.Drawing.Bitmap SaveSmall {
            get {
                object obj = ResourceManager.GetObject("saveSmall", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Schemas image.
        /// </summary>
        internal static System.Drawing.Bitmap Schemas {
            get {
                object obj = ResourceManager.GetObject("Schemas", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Schemas_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap SchemasDisabled {
            get {
                object obj = ResourceManager.GetObject("Schemas_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// ScriptsError, ScriptsOK and ScriptsWarning are three separate entries whose keys equal
        /// the property names.
        /// </summary>
        internal static System.Drawing.Bitmap ScriptsError {
            get {
                object obj = ResourceManager.GetObject("ScriptsError", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key keeps OK in capitals.
        /// </summary>
        internal static System.Drawing.Bitmap ScriptsOK {
            get {
                object obj = ResourceManager.GetObject("ScriptsOK", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key ScriptsWarning, which is distinct from the Warning-prefixed entries near the end.
        /// </summary>
        internal static System.Drawing.Bitmap ScriptsWarning {
            get {
                object obj = ResourceManager.GetObject("ScriptsWarning", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key is the lowercase server16.
        /// </summary>
        internal static System.Drawing.Bitmap Server16 {
            get {
                object obj = ResourceManager.GetObject("server16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled ServiceBindings image.
        /// </summary>
        internal static System.Drawing.Bitmap ServiceBindings {
            get {
                object obj = ResourceManager.GetObject("ServiceBindings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key ServiceBindings_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap ServiceBindingsDisabled {
            get {
                object obj = ResourceManager.GetObject("ServiceBindings_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Services image, separate from ServiceBindings.
        /// </summary>
        internal static System.Drawing.Bitmap Services {
            get {
                object obj = ResourceManager.GetObject("Services", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Services_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap ServicesDisabled {
            get {
                object obj = ResourceManager.GetObject("Services_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// SmallError, SmallLock and SmallWarning start with a capital S, while smallWindow starts
        /// lowercase.
        /// </summary>
        internal static System.Drawing.Bitmap SmallError {
            get {
                object obj = ResourceManager.GetObject("SmallError", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key SmallLock, a separate entry from lock48.
        /// </summary>
        internal static System.Drawing.Bitmap SmallLock {
            get {
                object obj = ResourceManager.GetObject("SmallLock", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key SmallWarning.
        /// </summary>
        internal static System.Drawing.Bitmap SmallWarning {
            get {
                object obj = ResourceManager.GetObject("SmallWarning", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key smallWindow starts lowercase, matching mediumWindow and largeWindow.
        /// </summary>
        internal static System.Drawing.Bitmap SmallWindow {
            get {
                object obj = ResourceManager.GetObject("smallWindow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key is the lowercase sqb, and the property only capitalises its first letter.
        /// </summary>
        internal static System.Drawing.Bitmap Sqb {
            get {
                object obj = ResourceManager.GetObject("sqb", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled StoredProcedures image.
        /// </summary>
        internal static System.Drawing.Bitmap StoredProcedures {
            get {
                object obj = ResourceManager.GetObject("StoredProcedures", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key StoredProcedures_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap StoredProceduresDisabled {
            get {
                object obj = ResourceManager.GetObject("StoredProcedures_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled SymmetricKeys image, separate from the AsymmetricKeys pair.
        /// </summary>
        internal static System.Drawing.Bitmap SymmetricKeys {
            get {
                object obj = ResourceManager.GetObject("SymmetricKeys", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key SymmetricKeys_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap SymmetricKeysDisabled {
            get {
                object obj = ResourceManager.GetObject("SymmetricKeys_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Synonyms image.
        /// </summary>
        internal static System.Drawing.Bitmap Synonyms {
            get {
                object obj = ResourceManager.GetObject("Synonyms", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Synonyms_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap SynonymsDisabled {
            get {
                object obj = ResourceManager.GetObject("Synonyms_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Tables image.
        /// </summary>
        internal static System.Drawing.Bitmap Tables {
            get {
                object obj = ResourceManager.GetObject("Tables", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Tables_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap TablesDisabled {
            get {
                object obj = ResourceManager.GetObject("Tables_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The key Tick equals the property name.
        /// </summary>
        internal static System.Drawing.Bitmap Tick {
            get {
                object obj = ResourceManager.GetObject("Tick", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled UserDefinedFunctions image.
        /// </summary>
        internal static System.Drawing.Bitmap UserDefinedFunctions {
            get {
                object obj = ResourceManager.GetObject("UserDefinedFunctions", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key UserDefinedFunctions_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap UserDefinedFunctionsDisabled {
            get {
                object obj = ResourceManager.GetObject("UserDefinedFunctions_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled UserDefinedTypes image.
        /// </summary>
        internal static System.Drawing.Bitmap UserDefinedTypes {
            get {
                object obj = ResourceManager.GetObject("UserDefinedTypes", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key UserDefinedTypes_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap UserDefinedTypesDisabled {
            get {
                object obj = ResourceManager.GetObject("UserDefinedTypes_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Users image.
        /// </summary>
        internal static System.Drawing.Bitmap Users {
            get {
                object obj = ResourceManager.GetObject("Users", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Users_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap UsersDisabled {
            get {
                object obj = ResourceManager.GetObject("Users_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled Views image.
        /// </summary>
        internal static System.Drawing.Bitmap Views {
            get {
                object obj = ResourceManager.GetObject("Views", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Views_Disabled.
        /// </summary>
        internal static System.Drawing.Bitmap ViewsDisabled {
            get {
                object obj = ResourceManager.GetObject("Views_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// The Warning_ keys put the underscore after Warning and the number at the end without
        /// one, as in Warning_High16. The property drops the underscore, giving WarningHigh16.
        /// </summary>
        internal static System.Drawing.Bitmap WarningHigh16 {
            get {
                object obj = ResourceManager.GetObject("Warning_High16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads Warning_Info16.
        /// </summary>
        internal static System.Drawing.Bitmap WarningInfo16 {
            get {
                object obj = ResourceManager.GetObject("Warning_Info16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads Warning_Low16.
        /// </summary>
        internal static System.Drawing.Bitmap WarningLow16 {
            get {
                object obj = ResourceManager.GetObject("Warning_Low16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads Warning_Med16. The property keeps the short form Med as it stands.
        /// </summary>
        internal static System.Drawing.Bitmap WarningMed16 {
            get {
                object obj = ResourceManager.GetObject("Warning_Med16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Warning16 and Warning161 are separate entries. The key with the trailing 1 is read by
        /// Warning16Variant, so changing either string would swap or lose an image.
        /// </summary>
        internal static System.Drawing.Bitmap Warning16 {
            get {
                object obj = ResourceManager.GetObject("Warning16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads Warning161, where the trailing 1 belongs to the key itself. Warning241 and
        /// Warning481 below map to Variant properties in the same way.
        /// </summary>
        internal static System.Drawing.Bitmap Warning16Variant {
            get {
                object obj = ResourceManager.GetObject("Warning161", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Warning24, the plain partner of Warning241.
        /// </summary>
        internal static System.Drawing.Bitmap Warning24 {
            get {
                object obj = ResourceManager.GetObject("Warning24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads Warning241.
        /// </summary>
        internal static System.Drawing.Bitmap Warning24Variant {
            get {
                object obj = ResourceManager.GetObject("Warning241", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key Warning48, the plain partner of Warning481.
        /// </summary>
        internal static System.Drawing.Bitmap Warning48 {
            get {
                object obj = ResourceManager.GetObject("Warning48", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Reads Warning481.
        /// </summary>
        internal static System.Drawing.Bitmap Warning48Variant {
            get {
                object obj = ResourceManager.GetObject("Warning481", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Enabled XmlSchemaCollections image.
        /// </summary>
        internal static System.Drawing.Bitmap XmlSchemaCollections {
            get {
                object obj = ResourceManager.GetObject("XmlSchemaCollections", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        /// Key XmlSchemaCollections_Disabled, the last of the enabled and disabled pairs, which all
        /// follow the same underscore rule.
        /// </summary>
        internal static System.Drawing.Bitmap XmlSchemaCollectionsDisabled {
            get {
                object obj = ResourceManager.GetObject("XmlSchemaCollections_Disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
