/*
 * Texts of the Status plug-in: its name, issue keys, error texts and plug-in id.
 */
namespace Torderel.PeldeRel.DQTool.PlugIn.Status {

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
                    resourceMan = new global::System.Resources.ResourceManager("Torderel.PeldeRel.DQTool.PlugIn.Status.Resource", typeof(Resource).Assembly);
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

        internal static string Exc00001 {
            get {
                return ResourceManager.GetString("Exc00001", resourceCulture);
            }
        }

        internal static string IssueKeyInactiveState {
            get {
                return ResourceManager.GetString("IssueKeyInactiveState", resourceCulture);
            }
        }

        internal static string IssueKeyNotExistingState {
            get {
                return ResourceManager.GetString("IssueKeyNotExistingState", resourceCulture);
            }
        }

        internal static string PlugInId {
            get {
                return ResourceManager.GetString("PlugInId", resourceCulture);
            }
        }

        internal static string StatusInActiveErrorText {
            get {
                return ResourceManager.GetString("StatusInActiveErrorText", resourceCulture);
            }
        }

        internal static string StatusNotExistErrorText {
            get {
                return ResourceManager.GetString("StatusNotExistErrorText", resourceCulture);
            }
        }
    }
}
