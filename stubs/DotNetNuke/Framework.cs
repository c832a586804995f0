// Stand-in for DotNetNuke (DNN)'s page, CDefault: it installs the modules' database scripts into a new
// database, loads the one module control named in web.config
// onto its form and hands it the portal, module and current user from web.config (no sign-in).
// Written from what the module calls; not DNN's code.
namespace DotNetNuke.Framework
{
    using System;
    using System.Configuration;
    using System.Data.Common;
    using System.IO;
    using System.Linq;
    using System.Web.UI;
    using DotNetNuke.Entities.Modules;
    using DotNetNuke.Entities.Portals;
    using DotNetNuke.Entities.Users;

    public class CDefault : Page
    {
        private static readonly object InstallLock = new object();
        private static bool installed;

        protected override void OnInit(EventArgs e)
        {
            InstallWhenNew();
            var settings = ConfigurationManager.AppSettings;
            var module = (PortalModuleBase)LoadControl(settings["ModuleControl"]);
            module.ID = "dnn_ctr" + settings["ModuleId"];
            module.ModuleId = int.Parse(settings["ModuleId"]);
            module.PortalSettings = PortalSettings.Current;
            module.UserInfo = UserController.Instance.GetCurrentUserInfo();
            Form.Controls.Add(module);
            base.OnInit(e);
        }

        /// <summary>Renders without indentation, so a multi-line text box holds only its text.</summary>
        protected override HtmlTextWriter CreateHtmlTextWriter(TextWriter tw)
        {
            return new HtmlTextWriter(tw, string.Empty);
        }

        /// <summary>As DNN installs modules: when the site's database is new, runs each module's *.SqlDataProvider
        /// script, then the site's own ones in App_Data (its example content).</summary>
        private void InstallWhenNew()
        {
            lock (InstallLock)
            {
                if (installed)
                {
                    return;
                }
                var setting = ConfigurationManager.ConnectionStrings["SiteSqlServer"];
                using (DbConnection connection = DbProviderFactories.GetFactory(setting.ProviderName).CreateConnection())
                {
                    connection.ConnectionString = setting.ConnectionString;
                    connection.Open();
                    DbCommand command = connection.CreateCommand();
                    command.CommandText = "SELECT COUNT(*) FROM sqlite_master";
                    if (Convert.ToInt32(command.ExecuteScalar()) == 0)
                    {
                        var scripts = Directory.GetFiles(Server.MapPath("~/DesktopModules"), "*.SqlDataProvider", SearchOption.AllDirectories)
                            .Concat(Directory.GetFiles(Server.MapPath("~/App_Data"), "*.SqlDataProvider"));
                        foreach (string script in scripts)
                        {
                            command.CommandText = File.ReadAllText(script);
                            command.ExecuteNonQuery();
                        }
                    }
                }
                installed = true;
            }
        }
    }
}
