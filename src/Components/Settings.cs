/*
 * Holds the shapes of the module's settings and Wistia's upload reply.
 * PortalSettingsController.LoadSettings reads a portal's name/value rows from LVG_PortalSettings
 * through DataAcess.Select and copies the two names it knows onto a GalleryPortalSettings.
 */
namespace LanraVex.Modules.LanraVexGallery
{
    #region Using Statements

    using System;
    using System.Data;

    #endregion

    /// <summary>The module's settings file, SSSettings_{ModuleId}.xml.</summary>
    public class SSSettings
    {
        public string GalleryID { get; set; }

        public string DisplayType { get; set; }

        public string IntegrateBlog { get; set; }

        public string DisplayNestedGalleries { get; set; }

        public string NGShowAllGalleries { get; set; }

        public string NGGalleriesToShow { get; set; }

        public string ApproveMedia { get; set; }

        public string ShowEnterUrl { get; set; }
    }

    /// <summary>The portal's general gallery settings, {PortalId}EDNGalleryGeneralSettings.xml.</summary>
    public class GalleryGeneralSettins
    {
        public string jQuery { get; set; }

        public string jQueryNoConflict { get; set; }
    }

    /// <summary>The gallery's settings for a portal.</summary>
    public class GalleryPortalSettings
    {
        public string WistiaAPIKey { get; set; }

        /// <summary>Where videos are posted for Wistia.</summary>
        public string WistiaUploadUrl { get; set; }
    }

    public class PortalSettingsController
    {
        /// <summary>The gallery's settings of a portal from LVG_PortalSettings; the Wistia address defaults to Wistia's own.</summary>
        public GalleryPortalSettings LoadSettings(int portalId)
        {
            // The default is set before the rows are read, so a stored WistiaUploadUrl row
            // replaces it.
            var settings = new GalleryPortalSettings { WistiaUploadUrl = "https://upload.wistia.com" };
            DataSet ds = DataAcess.Select("SELECT SettingName, SettingValue FROM LVG_PortalSettings WHERE PortalId = @PortalId", "@PortalId", portalId);
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // A NULL value becomes null through the 'as' cast, so a stored NULL clears even
                // the default URL.
                string value = row["SettingValue"] as string;
                // Unknown setting names are ignored. With duplicate names the last row read wins,
                // and the query has no ORDER BY. A NULL SettingName makes the cast throw.
                switch ((string)row["SettingName"])
                {
                    case "WistiaAPIKey":
                        settings.WistiaAPIKey = value;
                        break;
                    case "WistiaUploadUrl":
                        settings.WistiaUploadUrl = value;
                        break;
                }
            }
            return settings;
        }
    }

    /// <summary>Wistia's answer to an upload.</summary>
    public class WistiaUploadResult
    {
        public string type { get; set; }

        public string filename { get; set; }

        public long id { get; set; }

        public string hashed_id { get; set; }

        public string name { get; set; }

        public WistiaThumbnail thumbnail { get; set; }

        public class WistiaThumbnail
        {
            public string url { get; set; }
        }
    }
}
