// Stand-in for DotNetNuke (DNN), the host of the module: portal, user and module base types,
// filled from web.config by CDefault. Written from what the module calls; not DNN's code.
namespace DotNetNuke.Entities.Modules
{
    using System.IO;
    using System.Web.UI;
    using DotNetNuke.Entities.Portals;
    using DotNetNuke.Entities.Users;

    public class PortalModuleBase : UserControl
    {
        public PortalSettings PortalSettings { get; set; }

        public int ModuleId { get; set; }

        public UserInfo UserInfo { get; set; }

        public int PortalId
        {
            get { return PortalSettings.PortalId; }
        }

        public int UserId
        {
            get { return UserInfo.UserID; }
        }

        public string ControlPath
        {
            get { return TemplateSourceDirectory + "/"; }
        }

        public string LocalResourceFile
        {
            get { return ControlPath + "App_LocalResources/" + Path.GetFileName(AppRelativeVirtualPath); }
        }
    }
}

namespace DotNetNuke.Entities.Portals
{
    using System.Configuration;
    using System.Web.Hosting;
    using DotNetNuke.Entities.Tabs;

    public class PortalInfo
    {
        public int PortalID { get; set; }

        /// <summary>Portals/{id}, relative to the site root, as DNN stores it.</summary>
        public string HomeDirectory { get; set; }

        public string HomeDirectoryMapPath
        {
            get { return HostingEnvironment.MapPath("~/" + HomeDirectory) + "/"; }
        }
    }

    public class PortalSettings
    {
        public int PortalId { get; set; }

        public string HomeDirectory { get; set; }

        public string HomeDirectoryMapPath { get; set; }

        public string AdministratorRoleName { get; set; }

        public TabInfo ActiveTab { get; set; }

        /// <summary>The portal of this request: the one named in web.config.</summary>
        public static PortalSettings Current
        {
            get
            {
                var settings = ConfigurationManager.AppSettings;
                // Builds new settings from web.config values on every read, with no per-request
                // caching. DNN instead returns the settings of the portal resolved for the
                // request.
                var portal = new PortalController().GetPortal(int.Parse(settings["PortalId"]));
                return new PortalSettings
                {
                    PortalId = portal.PortalID,
                    HomeDirectory = HostingEnvironment.ApplicationVirtualPath.TrimEnd('/') + "/" + portal.HomeDirectory + "/",
                    HomeDirectoryMapPath = portal.HomeDirectoryMapPath,
                    AdministratorRoleName = settings["AdministratorRoleName"],
                    ActiveTab = new TabInfo { TabID = int.Parse(settings["TabId"]) }
                };
            }
        }
    }

    public class PortalController
    {
        public PortalInfo GetPortal(int portalId)
        {
            // Always returns "Portals/{id}" with no lookup, even for a portal that does not exist.
            // DNN reads the portal's stored record instead.
            return new PortalInfo { PortalID = portalId, HomeDirectory = "Portals/" + portalId };
        }
    }
}

namespace DotNetNuke.Entities.Tabs
{
    public class TabInfo
    {
        public int TabID { get; set; }
    }
}

namespace DotNetNuke.Entities.Users
{
    using System;
    using System.Configuration;
    using System.Linq;

    public class UserInfo
    {
        public int UserID { get; set; }

        public string[] Roles { get; set; }

        public bool IsInRole(string role)
        {
            return Roles.Contains(role, StringComparer.OrdinalIgnoreCase);
        }
    }

    public class UserController
    {
        public static readonly UserController Instance = new UserController();

        /// <summary>The signed-in user: here always the one named in web.config (the stand-in has no sign-in).</summary>
        public UserInfo GetCurrentUserInfo()
        {
            var settings = ConfigurationManager.AppSettings;
            return new UserInfo
            {
                UserID = int.Parse(settings["UserId"]),
                Roles = settings["UserRoles"].Split(',').Select(r => r.Trim()).ToArray()
            };
        }
    }
}
