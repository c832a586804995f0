/*
 * Holds the gallery upload control's constructor defaults and the step that records a finished
 * Wistia video upload as a gallery embed item. It also holds a cache refresh helper, a
 * close-button redirect and three radio-list handlers that choose which upload panel is visible.
 * WistiaUpload optionally rebuilds the title from the uploaded file name, then obtains a thumbnail
 * inside the gallery folder, then inserts the embed record, stamps the gallery's last-modified
 * time and generates the item's thumbnails. Its methods share the selected category in
 * hfMainSelectedCategory and the gallery id in lblSelectedDataKey2, and parse both as integers.
 * The panel handlers change visibility only when the selected value matches one they know.
 */
namespace LanraVex.Modules.LanraVexGallery
{
    using DotNetNuke;
    using DotNetNuke.Common;
    using DotNetNuke.Common.Utilities;
    using DotNetNuke.Entities.Modules;
    using DotNetNuke.Entities.Portals;
    using DotNetNuke.Entities.Tabs;
    using DotNetNuke.Entities.Users;
    using DotNetNuke.Services.Localization;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    public partial class ViewLanraVexGalleryUserUpload : PortalModuleBase
    {
        /// <summary>
        /// Sets the starting values: empty strings for the save directory, the resource file and
        /// the upload captions, a 150 by 150 thumbnail size, 10 for SomeCounter, and the jQuery
        /// value from the string table.
        /// </summary>
        public ViewLanraVexGalleryUserUpload()
        {
            DirToSave = "";
            ThumbWidth = 150;
            ThumbHeight = 150;
            SomeCounter = 10;
            resourcefile = "";
            jQuery = StringTable.StringTable.GetString(2388);
            startUpload = string.Empty;
            ClearQueue = string.Empty;
            SelectImages = string.Empty;
            SelectVideos = string.Empty;
        }

        private void WistiaUpload(WistiaUploadResult theWistiaUploadResult)
        {
            // Title rewriting runs only when the filename-as-title box is checked, and otherwise
            // the typed title is kept. The steps run in a fixed order: marker cut, the two
            // replacements, then at most one casing option.
            if (this.cbWistiaUploadFilenameAsTitle.Checked)
            {
                this.tbWistiaVideoTitle.Text = theWistiaUploadResult.filename;
                if (this.cbWistiaVideoUploadTitleRemoveExtenzion.Checked && this.tbWistiaVideoTitle.Text.Contains(StringTable.StringTable.GetString(2586)))
                {
                    // The Contains check ensures LastIndexOf finds a position, so Substring gets a
                    // valid length. Cutting at the last occurrence drops only the text after it
                    // and keeps any earlier occurrences in the title.
                    this.tbWistiaVideoTitle.Text = this.tbWistiaVideoTitle.Text.Substring(0, this.tbWistiaVideoTitle.Text.LastIndexOf(StringTable.StringTable.GetString(2586)));
                }
                if (this.cbWistiaVideoUploadTitleReplaceUnderscore.Checked)
                {
                    // This replacement and the next one use the same replacement string, so both
                    // options map their characters to the same text.
                    this.tbWistiaVideoTitle.Text = this.tbWistiaVideoTitle.Text.Replace(StringTable.StringTable.GetString(2592), StringTable.StringTable.GetString(2598));
                }
                if (this.cbWistiaVideoUploadTitleReplaceMinus.Checked)
                {
                    this.tbWistiaVideoTitle.Text = this.tbWistiaVideoTitle.Text.Replace(StringTable.StringTable.GetString(2604), StringTable.StringTable.GetString(2598));
                }
                // Only the first matching casing option is applied. A selected value that matches
                // none of them leaves the casing unchanged.
                if (this.rblWistiaVideoUploadTitleOptions.SelectedValue == StringTable.StringTable.GetString(2610))
                {
                    this.tbWistiaVideoTitle.Text = this.tbWistiaVideoTitle.Text.ToUpper();
                }
                else if (this.rblWistiaVideoUploadTitleOptions.SelectedValue == StringTable.StringTable.GetString(2638))
                {
                    this.tbWistiaVideoTitle.Text = this.tbWistiaVideoTitle.Text.ToLower();
                }
                else if (this.rblWistiaVideoUploadTitleOptions.SelectedValue == StringTable.StringTable.GetString(2666))
                {
                    // The culture is built with useUserOverride false, so the culture's own
                    // settings drive ToTitleCase and not the server's user overrides. ToTitleCase
                    // leaves fully upper-case words unchanged.
                    System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(StringTable.StringTable.GetString(2704), false);
                    System.Globalization.TextInfo textInfo = cultureInfo.TextInfo;
                    this.tbWistiaVideoTitle.Text = textInfo.ToTitleCase(this.tbWistiaVideoTitle.Text);
                }
                else if (this.rblWistiaVideoUploadTitleOptions.SelectedValue == StringTable.StringTable.GetString(2718))
                {
                    // Upper-cases only the first character and keeps the rest as typed, so "my
                    // clip" becomes "My clip".
                    this.tbWistiaVideoTitle.Text = this.tbWistiaVideoTitle.Text[0].ToString().ToUpper() + this.tbWistiaVideoTitle.Text.Substring(1);
                }
            }
            // The embed URL uses the result's id, while the embed markup and the stored key below
            // use hashed_id.
            string embedUrl = String.Concat(StringTable.StringTable.GetString(6648), theWistiaUploadResult.id);
            // strFileName stays empty unless a stock thumbnail is copied, and InsertEmbed receives
            // it as the item's file name.
            string strFileName = string.Empty;
            string thumb = string.Empty;
            // Chooses one of three thumbnail sources. If the selected value matches none of them,
            // thumb stays empty and the record is still inserted.
            if (this.rblWistiaVideoThumbnail.SelectedValue == StringTable.StringTable.GetString(3422))
            {
                // A missing file, or a name that IsImageFileName rejects, shows an error and
                // returns before anything is written to the database.
                if (this.fuWistiaUploadThumbnail.HasFile && IsImageFileName(Path.GetFileName(this.fuWistiaUploadThumbnail.FileName)))
                {
                    // Saves under the physical home-directory path plus the category and gallery
                    // folders. The next line builds the same location as a virtual path under
                    // HomeDirectory, and that virtual path is what gets stored.
                    this.fuWistiaUploadThumbnail.SaveAs(this.PortalSettings.HomeDirectoryMapPath.ToString() + StringTable.StringTable.GetString(2394) + this.hfMainSelectedCategory.Value + StringTable.StringTable.GetString(2434) + this.lblSelectedDataKey2.Text + StringTable.StringTable.GetString(2434) + Path.GetFileName(this.fuWistiaUploadThumbnail.FileName));
                    thumb = this.PortalSettings.HomeDirectory.ToString() + StringTable.StringTable.GetString(2502) + this.hfMainSelectedCategory.Value + StringTable.StringTable.GetString(2542) + this.lblSelectedDataKey2.Text + StringTable.StringTable.GetString(2542) + Path.GetFileName(this.fuWistiaUploadThumbnail.FileName);
                }
                else
                {
                    this.lblWistiaUploadMessage.Text = Localization.GetString(StringTable.StringTable.GetString(3034), this.LocalResourceFile);
                    this.lblWistiaUploadMessage.CssClass = "Error";
                    return;
                }
            }
            else if (this.rblWistiaVideoThumbnail.SelectedValue == StringTable.StringTable.GetString(3384))
            {
                // The dropdown's stock image lives under the control path. It is copied into the
                // gallery folder so the item points to its own copy.
                thumb = this.ControlPath + StringTable.StringTable.GetString(3404) + this.ddlWistiaVideoThumbSelect.SelectedValue.ToString();
                var counter = 1;
                strFileName = this.ddlWistiaVideoThumbSelect.SelectedValue.ToString();
                var fileNameOnly = Path.GetFileNameWithoutExtension(strFileName);
                var Extention = Path.GetExtension(strFileName);
                // Adds a growing counter before the extension until the name is free. For example,
                // clip.jpg becomes clip1.jpg, then clip2.jpg. Each try starts from the base name,
                // so the counters never pile up as clip12.jpg.
                while (File.Exists(this.PortalSettings.HomeDirectoryMapPath.ToString() + StringTable.StringTable.GetString(2394) + this.hfMainSelectedCategory.Value + StringTable.StringTable.GetString(2434) + this.lblSelectedDataKey2.Text + StringTable.StringTable.GetString(2434) + strFileName))
                {
                    strFileName = fileNameOnly + counter.ToString() + Extention;
                    counter++;
                }
                // File.Copy is called without overwrite, and the loop above has already picked a
                // name that was free when it was checked.
                File.Copy(this.Server.MapPath(thumb), this.PortalSettings.HomeDirectoryMapPath.ToString() + StringTable.StringTable.GetString(2394) + this.hfMainSelectedCategory.Value + StringTable.StringTable.GetString(2434) + this.lblSelectedDataKey2.Text + StringTable.StringTable.GetString(2434) + strFileName);
                thumb = this.PortalSettings.HomeDirectory.ToString() + StringTable.StringTable.GetString(2502) + this.hfMainSelectedCategory.Value + StringTable.StringTable.GetString(2542) + this.lblSelectedDataKey2.Text + StringTable.StringTable.GetString(2542) + strFileName;
            }
            else if (this.rblWistiaVideoThumbnail.SelectedValue == StringTable.StringTable.GetString(5990))
            {
                // Downloads the service's thumbnail into the gallery folder under hashed_id plus a
                // fixed suffix. Any failure falls back to copying the stock thumbnail in the same
                // way as the branch above.
                try
                {
                    using (WebClient wc = new WebClient())
                    {
                        // thumb is set before the download so that MapPath turns the same virtual
                        // path into the file's save target.
                        thumb = this.PortalSettings.HomeDirectory.ToString() + StringTable.StringTable.GetString(2502) + this.hfMainSelectedCategory.Value + StringTable.StringTable.GetString(2542) + this.lblSelectedDataKey2.Text + StringTable.StringTable.GetString(2542) + theWistiaUploadResult.hashed_id + StringTable.StringTable.GetString(2440);
                        wc.DownloadFile(theWistiaUploadResult.thumbnail.url, this.Server.MapPath(thumb));
                    }
                }
                catch
                {
                    // The fallback replaces the thumb value set in the try block with the stock
                    // image path and then with the path of its gallery copy.
                    thumb = this.ControlPath + StringTable.StringTable.GetString(3404) + this.ddlWistiaVideoThumbSelect.SelectedValue.ToString();
                    var counter = 1;
                    strFileName = this.ddlWistiaVideoThumbSelect.SelectedValue.ToString();
                    var fileNameOnly = Path.GetFileNameWithoutExtension(strFileName);
                    var Extention = Path.GetExtension(strFileName);
                    while (File.Exists(this.PortalSettings.HomeDirectoryMapPath.ToString() + StringTable.StringTable.GetString(2394) + this.hfMainSelectedCategory.Value + StringTable.StringTable.GetString(2434) + this.lblSelectedDataKey2.Text + StringTable.StringTable.GetString(2434) + strFileName))
                    {
                        strFileName = fileNameOnly + counter.ToString() + Extention;
                        counter++;
                    }
                    File.Copy(this.Server.MapPath(thumb), this.PortalSettings.HomeDirectoryMapPath.ToString() + StringTable.StringTable.GetString(2394) + this.hfMainSelectedCategory.Value + StringTable.StringTable.GetString(2434) + this.lblSelectedDataKey2.Text + StringTable.StringTable.GetString(2434) + strFileName);
                    thumb = this.PortalSettings.HomeDirectory.ToString() + StringTable.StringTable.GetString(2502) + this.hfMainSelectedCategory.Value + StringTable.StringTable.GetString(2542) + this.lblSelectedDataKey2.Text + StringTable.StringTable.GetString(2542) + strFileName;
                }
            }
            // Builds the embed markup from hashed_id and the height and width boxes, each encoded
            // with HtmlAttributeEncode. Each dimension is inserted twice, in the order height,
            // width, width, height.
            string WistiaFullCode = StringTable.StringTable.GetString(6666) + theWistiaUploadResult.hashed_id + StringTable.StringTable.GetString(6758) + HttpUtility.HtmlAttributeEncode(this.tbWistiaVideoHeight.Text) + StringTable.StringTable.GetString(6864) + HttpUtility.HtmlAttributeEncode(this.tbWistiaVideoWidth.Text) + StringTable.StringTable.GetString(6892) + HttpUtility.HtmlAttributeEncode(this.tbWistiaVideoWidth.Text) + StringTable.StringTable.GetString(3818) + HttpUtility.HtmlAttributeEncode(this.tbWistiaVideoHeight.Text) + StringTable.StringTable.GetString(7144);
            // Both ids go through Int32.Parse, so a non-numeric value throws before the insert.
            // The returned item id ties the thumbnails generated below to this record.
            int intItem = DataAcess.InsertEmbed(base.PortalId, base.ModuleId, base.UserId, Int32.Parse(this.lblSelectedDataKey2.Text), Int32.Parse(this.hfMainSelectedCategory.Value), this.tbWistiaVideoTitle.Text, this.tbWistiaVideoDescription.Text, WistiaFullCode, thumb, StringTable.StringTable.GetString(5704), StringTable.StringTable.GetString(7170) + theWistiaUploadResult.hashed_id, strFileName, embedUrl, StringTable.StringTable.GetString(1358), this.tbWistiaVideoUploadSubstitle.Text);
            // The last-modified stamp is taken in UTC.
            DataAcess.UpdateGalleryLastModified(Int32.Parse(this.lblSelectedDataKey2.Text), System.DateTime.UtcNow);
            string thumbList = string.Empty;
            string thumbnailUrl = string.Empty;
            string previewUrl = string.Empty;
            // Builds every thumbnail size from the stored thumb path. The list and URLs it returns
            // are not used here.
            ImageCreation.GenerateAllThumbsForImage(base.PortalId, base.ControlPath, Int32.Parse(this.lblSelectedDataKey2.Text), intItem, thumb, out thumbList, out thumbnailUrl, out previewUrl);
            this.lblWistiaUploadMessage.Text = Localization.GetString(StringTable.StringTable.GetString(5734), this.LocalResourceFile);
            this.lblWistiaUploadMessage.CssClass = StringTable.StringTable.GetString(2788);
            return;
        }

        /// <summary>
        /// Clears the portal's news and rotator cache first, then updates the rotator integration
        /// for the current gallery. Any exception from that update, including one from a
        /// non-numeric gallery id, is ignored, so the cache clear still stands.
        /// </summary>
        private void RefreshCachesAfterUpload()
        {
            DataAcess.ClearNewsAndRotatorCacheByPortal(base.PortalId);
            try
            {
                DataAcess.UpdateRotatorGalleryIntegration(Int32.Parse(this.lblSelectedDataKey2.Text));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds a delimited link from the first query-string key present, checked in order. It
        /// then splits the link back into the parameter array that NavigateURL expects for the
        /// current tab.
        /// </summary>
        protected void btnCloseMM_Click(object sender, EventArgs e)
        {
            string strLink = StringTable.StringTable.GetString(2548);
            if (Request.QueryString[StringTable.StringTable.GetString(7246)] != null)
            {
                strLink = strLink + StringTable.StringTable.GetString(7264) + Request.QueryString[StringTable.StringTable.GetString(7246)] + StringTable.StringTable.GetString(2548);
            }
            else if (Request.QueryString[StringTable.StringTable.GetString(7284)] != null)
            {
                strLink = strLink + StringTable.StringTable.GetString(7300) + Request.QueryString[StringTable.StringTable.GetString(7284)] + StringTable.StringTable.GetString(2548);
            }
            // Split treats each character of the separator string as a separator.
            // RemoveEmptyEntries drops the blanks left by the separators at the start and end of
            // the link.
            string[] parts = strLink.Split(StringTable.StringTable.GetString(2548).ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            UrlHelpers.Redirect(Response, Globals.NavigateURL(PortalSettings.ActiveTab.TabID, "", parts));
        }

        /// <summary>
        /// Shows either the single or the multi image panel. Any other value leaves both panels as
        /// they were.
        /// </summary>
        protected void rblUpload_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblImageUploadType.SelectedValue == StringTable.StringTable.GetString(7318))
            {
                pnlSingleImageUpload.Visible = true;
                pnlMultiImageUpload.Visible = false;
            }
            else if (rblImageUploadType.SelectedValue == StringTable.StringTable.GetString(7334))
            {
                pnlSingleImageUpload.Visible = false;
                pnlMultiImageUpload.Visible = true;
            }
        }

        /// <summary>
        /// Each of the four known values shows exactly one of the four video panels and hides the
        /// other three.
        /// </summary>
        protected void rblVideoUpload_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.rblVideoUploadTypeSelect.SelectedValue == StringTable.StringTable.GetString(7348))
            {
                pnlMultiVideoUpload.Visible = true;
                pnlSingleVideoUpload.Visible = false;
                pnlAmazonS3VideoAupload.Visible = false;
                pnlWistiaVideoUpload.Visible = false;
            }
            else if (this.rblVideoUploadTypeSelect.SelectedValue == StringTable.StringTable.GetString(7384))
            {
                pnlMultiVideoUpload.Visible = false;
                pnlSingleVideoUpload.Visible = false;
                pnlAmazonS3VideoAupload.Visible = true;
                pnlWistiaVideoUpload.Visible = false;
            }
            else if (this.rblVideoUploadTypeSelect.SelectedValue == StringTable.StringTable.GetString(7404))
            {
                pnlMultiVideoUpload.Visible = false;
                pnlSingleVideoUpload.Visible = true;
                pnlAmazonS3VideoAupload.Visible = false;
                pnlWistiaVideoUpload.Visible = false;
            }
            else if (this.rblVideoUploadTypeSelect.SelectedValue == StringTable.StringTable.GetString(7442))
            {
                pnlMultiVideoUpload.Visible = false;
                pnlSingleVideoUpload.Visible = false;
                pnlAmazonS3VideoAupload.Visible = false;
                pnlWistiaVideoUpload.Visible = true;
            }
        }

        /// <summary>
        /// Compares against the same two values as the image handler for single and multi uploads,
        /// and a third value selects the Amazon S3 panel.
        /// </summary>
        protected void rblSelectAudioUpload_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.rblAudioUploadSelectType.SelectedValue == StringTable.StringTable.GetString(7334))
            {
                pnlSingleAudioUpload.Visible = false;
                pnlMultiAudioUpload.Visible = true;
                pnlAmazonS3AudioUpload.Visible = false;
            }
            else if (this.rblAudioUploadSelectType.SelectedValue == StringTable.StringTable.GetString(7318))
            {
                pnlSingleAudioUpload.Visible = true;
                pnlMultiAudioUpload.Visible = false;
                pnlAmazonS3AudioUpload.Visible = false;
            }
            else if (this.rblAudioUploadSelectType.SelectedValue == StringTable.StringTable.GetString(7458))
            {
                pnlSingleAudioUpload.Visible = false;
                pnlMultiAudioUpload.Visible = false;
                pnlAmazonS3AudioUpload.Visible = true;
            }
        }
    }
}
