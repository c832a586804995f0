// Stand-in for DotNetNuke (DNN): Globals (page links, image types), Localization (reads the module's .resx),
// the caption control used by the view, the ASP.global_asax type, and empty namespaces that the module
// names in using directives (each holds only an internal marker, so that the namespace exists). Written from what the module calls; not DNN's code.
namespace DotNetNuke.Common
{
    using System.Linq;
    using System.Web;

    public static class Globals
    {
        public const string glbImageFileTypes = "jpg,jpeg,jpe,gif,bmp,png";

        public static string NavigateURL()
        {
            return HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/Default.aspx";
        }

        /// <summary>The page of the tab, each "name=value" of additionalParameters added to its query.</summary>
        public static string NavigateURL(int tabID, string controlKey, params string[] additionalParameters)
        {
            var query = new[] { "TabId=" + tabID, string.IsNullOrEmpty(controlKey) ? null : "ctl=" + controlKey }
                .Concat(additionalParameters).Where(p => !string.IsNullOrEmpty(p));
            return NavigateURL() + "?" + string.Join("&", query);
        }
    }
}

namespace DotNetNuke.Services.Localization
{
    using System.Collections.Concurrent;
    using System.Web.Hosting;
    using System.Xml.Linq;
    using System.Linq;
    using System.Collections.Generic;

    public static class Localization
    {
        private static readonly ConcurrentDictionary<string, Dictionary<string, string>> Files =
            new ConcurrentDictionary<string, Dictionary<string, string>>();

        /// <summary>The value of key in the .resx file (virtual path, with or without ".resx"); a key
        /// without a dot is also looked up as key + ".Text". Null when absent, as in DNN.</summary>
        public static string GetString(string key, string resourceFileRoot)
        {
            string file = resourceFileRoot.EndsWith(".resx") ? resourceFileRoot : resourceFileRoot + ".resx";
            var values = Files.GetOrAdd(file, f => XDocument.Load(HostingEnvironment.MapPath(f)).Root
                .Elements("data").ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value")));
            string value;
            if (values.TryGetValue(key, out value) || (!key.Contains(".") && values.TryGetValue(key + ".Text", out value)))
            {
                return value;
            }
            return null;
        }
    }
}

namespace DotNetNuke.UI.UserControls
{
    /// <summary>DNN's field caption: here a plain label.</summary>
    public class LabelControl : System.Web.UI.WebControls.Label
    {
    }
}

namespace ASP
{
    /// <summary>The application type that DNN's Global.asax generates.</summary>
    public class global_asax : System.Web.HttpApplication
    {
    }
}

namespace DotNetNuke { internal static class NamespaceOnly { } }
namespace DotNetNuke.Common.Lists { internal static class NamespaceOnly { } }
namespace DotNetNuke.Common.Utilities { internal static class NamespaceOnly { } }
namespace DotNetNuke.Entities.Host { internal static class NamespaceOnly { } }
namespace DotNetNuke.Entities.Icons { internal static class NamespaceOnly { } }
namespace DotNetNuke.Entities.Modules.Actions { internal static class NamespaceOnly { } }
namespace DotNetNuke.Entities.Profile { internal static class NamespaceOnly { } }
namespace DotNetNuke.Security { internal static class NamespaceOnly { } }
namespace DotNetNuke.Security.Membership { internal static class NamespaceOnly { } }
namespace DotNetNuke.Security.Permissions { internal static class NamespaceOnly { } }
namespace DotNetNuke.Security.Roles { internal static class NamespaceOnly { } }
namespace DotNetNuke.Services.Exceptions { internal static class NamespaceOnly { } }
namespace DotNetNuke.Services.FileSystem { internal static class NamespaceOnly { } }
namespace DotNetNuke.Services.FileSystem.Internal { internal static class NamespaceOnly { } }
namespace DotNetNuke.UI.Skins { internal static class NamespaceOnly { } }
namespace DotNetNuke.UI.Skins.Controls { internal static class NamespaceOnly { } }
namespace DotNetNuke.UI.Utilities { internal static class NamespaceOnly { } }
