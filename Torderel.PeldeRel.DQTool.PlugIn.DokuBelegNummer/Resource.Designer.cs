/*
 * Texts of the DokuBelegNummer plug-in: its name, issue keys, error text and plug-in id.
 */
namespace Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer {

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Resource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Torderel.PeldeRel.DQTool.PlugIn.DokuBelegNummer.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string DescriptionText {
            get {
                return ResourceManager.GetString("DescriptionText", resourceCulture);
            }
        }

        internal static string DisplayNameText {
            get {
                return ResourceManager.GetString("DisplayNameText", resourceCulture);
            }
        }

        internal static string EXC00001 {
            get {
                return ResourceManager.GetString("EXC00001", resourceCulture);
            }
        }

        internal static string IssueKeyDokuBelegNummerIsZero {
            get {
                return ResourceManager.GetString("IssueKeyDokuBelegNummerIsZero", resourceCulture);
            }
        }

        internal static string IssueKeyDuplicateDokuBelegNummer {
            get {
                return ResourceManager.GetString("IssueKeyDuplicateDokuBelegNummer", resourceCulture);
            }
        }

        internal static string PlugInId {
            get {
                return ResourceManager.GetString("PlugInId", resourceCulture);
            }
        }
    }
}
