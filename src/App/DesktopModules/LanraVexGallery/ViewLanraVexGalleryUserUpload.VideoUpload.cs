/*
 * Handles the video and related upload controls of the gallery's user upload page: radio and
 * checkbox handlers switch div visibility through inline display styles, and btnVideoUpload_Click
 * stores one uploaded video. The category key in hfMainSelectedCategory and the key shown in
 * lblSelectedDataKey2 are shared by every step of the upload, both as folders in the physical and
 * web paths and as integers for the data layer. The upload runs in a fixed order: save the file,
 * insert the media row, generate thumbnails for the returned item ID, update the gallery's
 * last-modified time, refresh caches, then report. The thumbnail drop-down it reads is filled by
 * dllVUThumbSelect_Load from the module's lightboxthumbs image folder.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using System.IO;
using DotNetNuke;
using DotNetNuke.Services;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI;
using DotNetNuke.UI.Skins;
using DotNetNuke.UI.Skins.Controls;
using DotNetNuke.Framework;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Common;
using DotNetNuke.Security;
using DotNetNuke.Security.Roles;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Tabs;
using DotNetNuke.Security.Membership;
using System.Text.RegularExpressions;
using System.Globalization;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class ViewLanraVexGalleryUserUpload : PortalModuleBase
    {
        #region VideoUploadEmbedCode

        /// <summary>
        /// Each radio value sets both divs; a value other than the three listed leaves their
        /// current styles unchanged.
        /// </summary>
        protected void rblEmbedVideoThumbnail_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblEmbedVideoThumbnail.SelectedValue == "useYoutubeThumb")
            {
                divEVESelectThumb.Style["display"] = "block";
                divEVEFileUpload.Style["display"] = "block";
            }
            else if (rblEmbedVideoThumbnail.SelectedValue == "useDownloadImage")
            {
                divEVESelectThumb.Style["display"] = "block";
                divEVEFileUpload.Style["display"] = "none";
            }
            else if (rblEmbedVideoThumbnail.SelectedValue == "useCustomImage")
            {
                divEVESelectThumb.Style["display"] = "none";
                divEVEFileUpload.Style["display"] = "block";
            }

        }

        /// <summary>
        /// Globals.NavigateURL() with no arguments points at the current page, so closing just
        /// reloads it without the upload state.
        /// </summary>
        protected void btnCloseUpload_Click(object sender, EventArgs e)
        {
            UrlHelpers.Redirect(Response, Globals.NavigateURL());
        }

        /// <summary>
        /// A checked box shows divMultiAUTitleTextBox and hides divMultiAUFilenameAsTitle;
        /// unchecked reverses both.
        /// </summary>
        protected void cbMultiAudioUploadFilenameAsTitle_CheckedChanged(object sender, EventArgs e)
        {
            if (cbMultiAudioUploadFilenameAsTitle.Checked)
            {
                divMultiAUTitleTextBox.Style["display"] = "block";
                divMultiAUFilenameAsTitle.Style["display"] = "none";
            }
            else
            {
                divMultiAUTitleTextBox.Style["display"] = "none";
                divMultiAUFilenameAsTitle.Style["display"] = "block";
            }
        }

        /// <summary>
        /// Two separate checks rather than if/else; any other selected value leaves both divs as
        /// they were.
        /// </summary>
        protected void rblMultiAudioUploadSelectThumbSource_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblMultiAudioUploadSelectThumbSource.SelectedValue == "Uploaded")
            {
                divMultiAUSelectStantard.Style["display"] = "none";
                divMultiAUUploadThumb.Style["display"] = "block";
            }
            if (rblMultiAudioUploadSelectThumbSource.SelectedValue == "Standard")
            {
                divMultiAUSelectStantard.Style["display"] = "block";
                divMultiAUUploadThumb.Style["display"] = "none";
            }
        }
        #endregion

        #region VideoUpload

        /// <summary>
        /// Shows only the video files panel and marks its button as the active tab by clearing the
        /// other buttons' CSS classes.
        /// </summary>
        protected void btnVideoFiles_Click(object sender, EventArgs e)
        {
            pnlImageUpload.Visible = false;
            pnlAudioUpload.Visible = false;
            pnlAddEmbededVideo.Visible = false;
            pnlVideoFiles.Visible = true;
            lbImageUpload.CssClass = "";
            lbVideoUpload.CssClass = "";
            lbAudioUpload.CssClass = "";
            btnVideoFiles.CssClass = "DNNPrimaryAction";
        }

        protected void btnVideoUpload_Click(object sender, EventArgs e)
        {
            // strMediaFlag stays "0" and strFlashThumbnail becomes "1" only for .mp4 and .flv
            // files; both go to the media row unchanged.
            string strMediaFlag = "0";
            string strVideofilename;
            string videofilenameWithoutExtension;
            string strThumbnailPath = "";
            string strFlashThumbnail = "0";
            string strMediaFormat = "";

            try
            {
                // NumberStyles.None accepts digits only, so a key with a sign, space or path
                // character throws FormatException here, before either value is put into a folder
                // path; the catch block then shows the error message.
                int.Parse(hfMainSelectedCategory.Value, NumberStyles.None, CultureInfo.InvariantCulture);
                int.Parse(lblSelectedDataKey2.Text, NumberStyles.None, CultureInfo.InvariantCulture);

                // The target folder is GalleryFiles\{category}\{key}\{key}, with the second key
                // repeated; CreateDirectory also creates any missing parent folders.
                if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath + "GalleryFiles\\" + hfMainSelectedCategory.Value + "\\" + lblSelectedDataKey2.Text + "\\" + lblSelectedDataKey2.Text))
                {
                    Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath + "GalleryFiles\\" + hfMainSelectedCategory.Value + "\\" + lblSelectedDataKey2.Text + "\\" + lblSelectedDataKey2.Text);
                }

                //Video Upload
                if (fuSingleVideoUpload.HasFile)
                {
                    // Worked example: "My_Clip (1).mp4" loses underscores and spaces to give
                    // "MyClip(1).mp4", then each run of characters other than letters, digits and
                    // dots becomes "-", giving "MyClip-1-.mp4".
                    strVideofilename = fuSingleVideoUpload.FileName.Replace("_", "").Replace(" ", "");
                    strVideofilename = Regex.Replace(strVideofilename, @"[^0-9a-zA-Z.]+", "-");
                    // The extension comes from the original upload name, so its case is kept, such
                    // as ".MP4".
                    string extension = Path.GetExtension(fuSingleVideoUpload.FileName);
                    int fileNo = 1;
                    videofilenameWithoutExtension = Path.GetFileNameWithoutExtension(strVideofilename);
                    // If "clip.mp4" already exists the loop tries "clip1.mp4", then "clip2.mp4",
                    // until a free name is found.
                    while (File.Exists(PortalSettings.HomeDirectoryMapPath + "GalleryFiles\\" + hfMainSelectedCategory.Value + "\\" + lblSelectedDataKey2.Text + "\\" + lblSelectedDataKey2.Text + "\\" + strVideofilename))
                    {
                        strVideofilename = videofilenameWithoutExtension + fileNo.ToString() + extension;
                        fileNo++;
                    }


                    // Only rejects when custom thumbnail mode "1" is chosen and an uploaded
                    // thumbnail is not .jpg, .jpeg or .png; a ".gif" thumbnail therefore makes the
                    // whole upload fall through to the invalid format message.
                    bool thumbnailAccepted = rblVideoThumbnailSelect.SelectedValue != "1" || !fuFlashThumbnail.HasFile || IsThumbnailImageExtension(Path.GetExtension(fuFlashThumbnail.FileName));

                    if ((extension.ToLower() == ".flv" || extension.ToLower() == ".mp4" || extension.ToLower() == ".avi" || extension.ToLower() == ".wmv" || extension.ToLower() == ".mov") && thumbnailAccepted)
                    {
                        strMediaFormat = extension;

                        if (Path.GetExtension(fuSingleVideoUpload.FileName).ToLower() == ".mp4" | extension.ToLower() == ".flv")
                        {
                            strFlashThumbnail = "1";
                        }

                        // Empty size boxes default to 320 by 320; they are written back into the
                        // text boxes because their text is used again when building the stored
                        // strings below.
                        if(tbFlashWidth.Text == "")
                        {
                            tbFlashWidth.Text = "320";
                        }

                        if (tbFlashHeight.Text == "")
                        {
                            tbFlashHeight.Text = "320";
                        }

                        // Default thumbnail, kept when rblVideoThumbnailSelect is neither "0" nor
                        // "1".
                        strThumbnailPath = ControlPath + "Images/admindefault/video_thumbnail.png";
                        fuSingleVideoUpload.SaveAs(PortalSettings.HomeDirectoryMapPath + "GalleryFiles\\" + hfMainSelectedCategory.Value + "\\" + lblSelectedDataKey2.Text + "\\" + lblSelectedDataKey2.Text + "\\" + strVideofilename);
                        // Web path built in parallel to the physical save path, with the same
                        // category and doubled key segments.
                        string VideoDbPath = PortalSettings.HomeDirectory + GalleryConfig.GetGalleryFiles(PortalId.ToString()) + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + lblSelectedDataKey2.Text + "/" + strVideofilename;

                        // Mode "0" copies the chosen standard image into the gallery folder,
                        // giving it its own free name by the same numbering loop as the video.
                        if (rblVideoThumbnailSelect.SelectedValue == "0")
                        {
                            strThumbnailPath = ControlPath + "Images/lightboxthumbs/" + ddlVUThumbSelect.SelectedValue.ToString();
                            
                            int fileNo2 = 1;
                            string StrThumbnailfilename = ddlVUThumbSelect.SelectedValue.ToString();
                            string thumbnailfilenameWithoutExtension = Path.GetFileNameWithoutExtension(StrThumbnailfilename);
                            string thumbnailextension = Path.GetExtension(StrThumbnailfilename);

                            while (File.Exists(PortalSettings.HomeDirectoryMapPath + "GalleryFiles\\" + hfMainSelectedCategory.Value + "\\" + lblSelectedDataKey2.Text + "\\" + lblSelectedDataKey2.Text + "\\" + StrThumbnailfilename))
                            {
                                StrThumbnailfilename = thumbnailfilenameWithoutExtension + fileNo2.ToString() + thumbnailextension;
                                fileNo2++;
                            }

                            File.Copy(Server.MapPath(strThumbnailPath), PortalSettings.HomeDirectoryMapPath + "GalleryFiles\\" + hfMainSelectedCategory.Value + "\\" + lblSelectedDataKey2.Text + "\\" + lblSelectedDataKey2.Text + "\\" + StrThumbnailfilename);
                            strThumbnailPath = PortalSettings.HomeDirectory + GalleryConfig.GetGalleryFiles(PortalId.ToString()) + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + lblSelectedDataKey2.Text + "/" + StrThumbnailfilename;

                        }
                        else if (rblVideoThumbnailSelect.SelectedValue == "1")
                        {
                            if (fuFlashThumbnail.HasFile)
                            {
                                // The custom thumbnail is named after the already unique video
                                // name, for example "clip1.mp4" with "x.png" gives
                                // "clip1_thumb.png".
                                string customThumbnailFilename = Path.GetFileNameWithoutExtension(strVideofilename) + "_thumb" + Path.GetExtension(fuFlashThumbnail.FileName);
                                fuFlashThumbnail.SaveAs(PortalSettings.HomeDirectoryMapPath + "GalleryFiles\\" + hfMainSelectedCategory.Value + "\\" + lblSelectedDataKey2.Text + "\\" + lblSelectedDataKey2.Text + "\\" + customThumbnailFilename);
                                strThumbnailPath = PortalSettings.HomeDirectory + GalleryConfig.GetGalleryFiles(PortalId.ToString()) + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + lblSelectedDataKey2.Text + "/" + customThumbnailFilename;
                            }
                            else
                            {
                                // With no thumbnail uploaded, the path points at the standard
                                // image inside the module folder and nothing is copied; the
                                // drop-down's text and value are both the file name.
                                strThumbnailPath = ControlPath + "Images/lightboxthumbs/" + ddlVUThumbSelect.SelectedItem.Text;
                            }
                        }

                        // The title is built from the original upload name, not the sanitized one,
                        // in this order: strip extension, replace underscores, replace minus
                        // signs, then change case. Example: "my_holiday-clip.mp4" with all options
                        // and case option "2" gives "My Holiday Clip".
                        if (cbVideoUploadFilenameAsTitle.Checked)
                        {
                            tbFlashTitle.Text = fuSingleVideoUpload.FileName;
                            if (cbVideoUploadTitleRemoveExtenzion.Checked && tbFlashTitle.Text.Contains("."))
                            {
                                tbFlashTitle.Text = tbFlashTitle.Text.Substring(0, tbFlashTitle.Text.LastIndexOf("."));
                            }

                            if (cbVideoUploadTitleReplaceUnderscore.Checked)
                            {
                                tbFlashTitle.Text = tbFlashTitle.Text.Replace("_", " ");
                            }
                            if (cbVideoUploadTitleReplaceMinus.Checked)
                            {
                                tbFlashTitle.Text = tbFlashTitle.Text.Replace("-", " ");
                            }
                            if (rblVideoUploadTitleOptions.SelectedValue == "0")
                            {
                                tbFlashTitle.Text = tbFlashTitle.Text.ToUpper();
                            }
                            else if (rblVideoUploadTitleOptions.SelectedValue == "1")
                            {
                                tbFlashTitle.Text = tbFlashTitle.Text.ToLower();
                            }
                            else if (rblVideoUploadTitleOptions.SelectedValue == "2")
                            {
                                // Title casing uses a fixed en-US culture, independent of the
                                // page's culture.
                                TextInfo txtInfo = new CultureInfo("en-us", false).TextInfo;
                                tbFlashTitle.Text = txtInfo.ToTitleCase(tbFlashTitle.Text);
                            }
                            else if (rblVideoUploadTitleOptions.SelectedValue == "3")
                            {
                                // Option "3" capitalizes only the first character and leaves the
                                // rest as typed.
                                tbFlashTitle.Text = tbFlashTitle.Text[0].ToString().ToUpper() + tbFlashTitle.Text.Substring(1);
                            }
                        }

                        // Maps the saved video back to disk so its byte length can be stored with
                        // the row.
                        FileInfo f = new FileInfo(Server.MapPath(VideoDbPath));
                        string thumbList = "";
                        string thumbPreviewPath = "";
                        // The hover preview keeps only the file name, such as
                        // "/Portals/0/.../clip1_thumb.png" becoming "clip1_thumb.png".
                        string thumbHoverPreviewPath = strThumbnailPath;

                        if (thumbHoverPreviewPath.Contains("/"))
                        {
                            thumbHoverPreviewPath = thumbHoverPreviewPath.Substring(thumbHoverPreviewPath.LastIndexOf("/") + 1);
                        }

                        // The media path is stored with the size string appended directly after
                        // it, and the same size string is also passed as its own argument. The
                        // returned item ID is required by the thumbnail generation that follows.
                        int intItemID = DataAcess.InsertVideoAudioMediaDataIntoGallery(PortalId, ModuleId, UserId, int.Parse(lblSelectedDataKey2.Text), int.Parse(hfMainSelectedCategory.Value), tbFlashTitle.Text, tbFlashDescription.Text, VideoDbPath + "flashWidth=" + tbFlashWidth.Text + "&flashHeight=" + tbFlashHeight.Text, strThumbnailPath, strMediaFlag, "flashWidth=" + tbFlashWidth.Text + "&flashHeight=" + tbFlashHeight.Text, thumbHoverPreviewPath, strFlashThumbnail, strMediaFormat, this.ViewState["ApproveMedia"] as string, "", f.Length, "");
                        
                        //Image Thumbs
                        ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, int.Parse(lblSelectedDataKey2.Text), intItemID, strThumbnailPath, out thumbList, out strThumbnailPath, out thumbPreviewPath);

                        // The last-modified time is recorded in UTC.
                        DataAcess.UpdateGalleryLastModified(int.Parse(lblSelectedDataKey2.Text), DateTime.UtcNow);

                        // Caches are refreshed only after the row and thumbnails exist, so the
                        // refreshed data already includes this item.
                        RefreshCachesAfterUpload();
                        
                        // The view state value is read as a string; anything other than "True",
                        // including a missing entry, picks the ".Admin" message.
                        if (this.ViewState["ApproveMedia"] as string == "True")
                        {
                            lblSingleVideoUploadMessage.Text = Localization.GetString("ImageUploadSuccessMsg.Text", resourcefile);
                            lblSingleVideoUploadMessage.CssClass = "DNNModuleContentSuccessMessage";
                        }
                        else
                        {
                            lblSingleVideoUploadMessage.Text = Localization.GetString("ImageUploadSuccessMsg.Text.Admin", resourcefile);
                            lblSingleVideoUploadMessage.CssClass = "DNNModuleContentSuccessMessage";
                        }
                        // Inputs are cleared only on success, so after an error the user's title,
                        // description and size are still in the form.
                        tbFlashDescription.Text = "";
                        tbFlashTitle.Text = "";
                        tbFlashWidth.Text = "";
                        tbFlashHeight.Text = "";

                    }
                    else
                    {
                        // Reached for an unlisted video extension or a rejected custom thumbnail;
                        // nothing has been saved at this point.
                        lblSingleVideoUploadMessage.Text = Localization.GetString("AttachmentUpload.InvalidFormat", LocalResourceFile);
                        lblSingleVideoUploadMessage.CssClass = "DNNModuleContentSupportMessage";
                    }

                }
                else
                {
                    lblSingleVideoUploadMessage.Text = Localization.GetString("AttachmentUpload.NoFile", LocalResourceFile);
                    lblSingleVideoUploadMessage.CssClass = "DNNModuleContentSupportMessage";
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, file operations, the data layer or thumbnail
                // generation lands here; files already saved before the failure stay on disk.
                lblSingleVideoUploadMessage.Text = Localization.GetString("AttachmentUpload.Error", LocalResourceFile);
                lblSingleVideoUploadMessage.CssClass = "DNNModuleContentSupportMessage";
                DataAcess.LogException(ex, "btnVideoUpload_Click", UserId, PortalSettings);
            }
        }

        protected void cbvUFilenameAsTitle_CheckedChanged(object sender, EventArgs e)
        {
            // Same mapping as the audio checkbox handler: checked shows divVideoTitle and hides
            // divVUFilenameAsTitle.
            if (cbVideoUploadFilenameAsTitle.Checked)
            {
                divVideoTitle.Style["display"] = "block";
                divVUFilenameAsTitle.Style["display"] = "none";
            }
            else
            {
                divVideoTitle.Style["display"] = "none";
                divVUFilenameAsTitle.Style["display"] = "block";
            }
        }
        
        //**********************************AMAZON****************************************
        protected void rblVideoThumbnailSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reads rblAmazonAudioThumbnailSelect and toggles its standard image and upload divs;
            // values other than "Upload" and "Standard" leave them as they are.
            if (rblAmazonAudioThumbnailSelect.SelectedValue == "Upload")
            {
                divAmazonAudioStandardImage.Style["display"] = "none";
                divAmazonAudioUploadThumb.Style["display"] = "block";
            }

            if (rblAmazonAudioThumbnailSelect.SelectedValue == "Standard")
            {
                divAmazonAudioStandardImage.Style["display"] = "block";
                divAmazonAudioUploadThumb.Style["display"] = "none";
            }
        }

        #endregion

        protected void rblFlashThumbnail_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Case-insensitive and null-tolerant: ".JPG" and ".jpeg" pass, null becomes "" and fails,
        /// like ".gif".
        /// </summary>
        private static bool IsThumbnailImageExtension(string extension)
        {
            string ext = (extension ?? "").ToLower();
            return ext == ".jpg" || ext == ".jpeg" || ext == ".png";
        }

        protected void dllVUThumbSelect_Load(object sender, EventArgs e)
        {
            // Filling only on the first request keeps the user's selection across postbacks, since
            // Items.Clear would otherwise reset it.
            if (!IsPostBack)
            {
                DirectoryInfo thumbdir = new DirectoryInfo(Server.MapPath(ControlPath) + "Images/lightboxthumbs");
                FileInfo[] thumbfiles = thumbdir.GetFiles("*.*");
                ddlVUThumbSelect.Items.Clear();
                foreach (FileInfo file in thumbfiles)
                {

                    // Same three extensions as IsThumbnailImageExtension; text and value are both
                    // the file name, so SelectedValue and SelectedItem.Text agree.
                    if (file.Extension.ToLower() == ".jpg" || file.Extension.ToLower() == ".jpeg" || file.Extension.ToLower() == ".png")
                    {
                        ddlVUThumbSelect.Items.Add(new ListItem(file.Name, file.Name));
                    }
                }
            }
        }
    }
}
