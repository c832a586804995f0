namespace LanraVex.Modules.LanraVexGallery
{
    #region Using Statements

    using System;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI;

    #endregion

    public static class edsJquery
    {
        /// <summary>Puts the module's jQuery on the page once.</summary>
        public static void loadEdsJquery1_10(Page page, string controlPath)
        {
            if (!page.ClientScript.IsClientScriptIncludeRegistered("edsJquery1_10"))
            {
                page.ClientScript.RegisterClientScriptInclude("edsJquery1_10", controlPath + "js/jquery.js");
            }
        }
    }

    public static class UrlHelpers
    {
        /// <summary>Sends the browser to url and ends the request's processing without an exception.</summary>
        public static void Redirect(HttpResponse response, string url)
        {
            response.Redirect(url, false);
            HttpContext.Current.ApplicationInstance.CompleteRequest();
        }
    }

    public static class GalleryConfig
    {
        /// <summary>The folder under the portal home that video files are saved in.</summary>
        public static string GetGalleryFiles(string portalId)
        {
            return "GalleryFiles/";
        }
    }

    public static class DNNGalleryUtil
    {
        /// <summary>The storage version of a category, part of its video folder's name.</summary>
        public static int getVersion(int categoryId)
        {
            return Convert.ToInt32(DataAcess.Scalar("SELECT Version FROM LVG_Categories WHERE CategoryId = @CategoryId", "@CategoryId", categoryId));
        }
    }

    public static class StringHelpers
    {
        /// <summary>The file name without its path, each run of spaces or characters a file name can't hold made "_".</summary>
        public static string CleanFileName(string fileName)
        {
            string name = Path.GetFileName(fileName);
            string invalid = Regex.Escape(new string(Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|', '\'' }).ToArray()));
            return Regex.Replace(name, "[\\s" + invalid + "]+", "_");
        }
    }
}

namespace LanraVex.Modules.LanraVexGallery.Common
{
    public static class General
    {
        /// <summary>The version of the DNN host; false when it can't be read.</summary>
        public static bool SafeDNNVersion(out int major, out int minor, out int build, out int revision)
        {
            try
            {
                System.Version version = typeof(DotNetNuke.Entities.Modules.PortalModuleBase).Assembly.GetName().Version;
                major = version.Major;
                minor = version.Minor;
                build = version.Build;
                revision = version.Revision;
                return true;
            }
            catch (System.Exception)
            {
                major = minor = build = revision = 0;
                return false;
            }
        }
    }
}

namespace LanraVex.Modules.LanraVexGallery.FrameworkHelpers
{
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using DotNetNuke.Services.Localization;

    public class ResourceManager
    {
        private readonly Page page;

        public ResourceManager(Page page)
        {
            this.page = page;
        }

        /// <summary>Links a style sheet in the page's head once.</summary>
        public void RegisterStyleSheet(string url)
        {
            if (page.Header.Controls.OfType<HtmlLink>().Any(l => l.Href == url))
            {
                return;
            }
            var link = new HtmlLink { Href = url };
            link.Attributes["rel"] = "stylesheet";
            link.Attributes["type"] = "text/css";
            page.Header.Controls.Add(link);
        }
    }

    public static class LocalizationHelpers
    {
        /// <summary>Gives each item the text of its value from the resource file, where the file has one.</summary>
        public static void LocalizeCheckListBox(CheckBoxList list, string resourceFile)
        {
            foreach (ListItem item in list.Items)
            {
                item.Text = Localization.GetString(item.Value, resourceFile) ?? item.Text;
            }
        }
    }
}

namespace DNN_LanraVexGallery
{
}
