/*
 * Imports staged video files that the current user uploaded to this module into the selected
 * gallery folder, and fills two thumbnail drop-downs from the module's placeholder images.
 * MultiVideoUpload scans the portal's UsersFiles folder for files prefixed with the module and
 * user ids. It copies each accepted video into the gallery folder under a free name and attaches a
 * thumbnail: a stock image, an uploaded image or the default placeholder. It then builds a title,
 * inserts a media record, generates thumbnails from that record's id and updates the gallery's
 * modified time. Every staged file is deleted afterwards.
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
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using System.IO;
using DotNetNuke.Common.Utilities;
using System.Globalization;
using DotNetNuke;
using System.Security.Cryptography;
using System.Text;
using DotNetNuke.Services.Localization;
using System.Net.Mail;
using DotNetNuke.Common;
using DotNetNuke.Security.Roles;
using DotNetNuke.Security;
using DotNetNuke.Entities.Modules;
using DotNetNuke.UI.Utilities;
namespace LanraVex.Modules.LanraVexGallery
{
    public partial class ViewLanraVexGalleryUserUpload : PortalModuleBase
    {
        protected void MultiVideoUpload(object sender, EventArgs e)
        {
            string GalleryVideoThumbnailPath;
            // The target folder is the portal home path plus "OFL-", the category version, "-",
            // the category id and the gallery id. It is created first so the copies and SaveAs
            // calls below have a folder to write into.
            if (!System.IO.Directory.Exists(base.PortalSettings.HomeDirectoryMapPath.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + @"\" + lblSelectedDataKey2.Text))
            {
                System.IO.Directory.CreateDirectory(base.PortalSettings.HomeDirectoryMapPath.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + @"\" + lblSelectedDataKey2.Text);
            }
            string appRelativeVirtualPath = "";
            // Staged uploads are named "<ModuleId>_<UserId>_<name>", so this pattern only picks up
            // files the current user staged in this module.
            DirectoryInfo tempDirectory = new DirectoryInfo(base.PortalSettings.HomeDirectoryMapPath.ToString() + "UsersFiles/");
            FileInfo[] files = tempDirectory.GetFiles(base.ModuleId.ToString() + "_" + base.UserId.ToString() + "_*.*");
            foreach (FileInfo file in files)
            {
                string extenze = System.IO.Path.GetExtension(file.Name);
                // Only these five video extensions are imported, compared case-insensitively; any
                // other matched file is skipped here but still deleted at the end of the loop.
                if (extenze.ToLower() == ".swf" || extenze.ToLower() == ".flv" || extenze.ToLower() == ".mp4" || extenze.ToLower() == ".m4v" || extenze.ToLower() == ".f4v")
                {
                    string fileNewName = string.Empty;

                    // Strips the module/user prefix and any "OFL-4-<version>-" marker to recover
                    // the display name, e.g. module 12, user 5: "12_5_clip.mp4" becomes
                    // "clip.mp4".
                    string fileX = file.Name.Replace("OFL-" + "4-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-", "");

                    fileNewName = (fileX.Replace(base.ModuleId.ToString() + "_" + base.UserId.ToString() + "_", "")).Replace("OFL-4-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-", "");
                    string additionalPath = "";
                    // Keeps the video's extension for the insert call, because extenze is reused
                    // for the stock thumbnail's extension in the Select branch.
                    string extenze2 = extenze;
                    // Only .m4v and .swf records get "UsersFiles/" as the extra path stored with
                    // the media row; other types store an empty string.
                    if (extenze.ToLower() == ".m4v" || extenze.ToLower() == ".swf")
                    {
                        additionalPath = "UsersFiles/";
                    }

                    // Empty width or height fall back to 300. They are written back into the text
                    // boxes, so later files in the same loop keep these values until the fields
                    // are cleared after the loop.
                    if (tbMultiFlashWidth.Text == "")
                    {
                        tbMultiFlashWidth.Text = "300";
                    }
                    if (tbMultiFlashHeight.Text == "")
                    {
                        tbMultiFlashHeight.Text = "300";
                    }
                    // The default placeholder is kept as the thumbnail when neither radio option
                    // matches, or when an uploaded thumbnail has a disallowed extension.
                    GalleryVideoThumbnailPath = base.ControlPath + "RalbetroIncludes/gallery/placeholders/flashVideo.jpg";
                    int i = 1;
                    string nameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(fileNewName);
                    // Appends a counter to the original stem until the name is free, e.g. clip.mp4
                    // then clip1.mp4 then clip2.mp4; the stem is not compounded, so clip11 never
                    // appears.
                    while (System.IO.File.Exists(base.PortalSettings.HomeDirectoryMapPath.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + @"\" + lblSelectedDataKey2.Text + @"\" + fileNewName))
                    {
                        fileNewName = nameWithoutExtension + i.ToString() + extenze;
                        i++;
                    }

                    System.IO.File.Copy(base.PortalSettings.HomeDirectoryMapPath.ToString() + "UsersFiles/" + file.Name, base.PortalSettings.HomeDirectoryMapPath.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + @"\" + lblSelectedDataKey2.Text + @"\" + fileNewName);
                    string FilePath;
                    // Portal-relative URL of the copied video, with "/" separators, unlike the "\"
                    // file-system paths used for the copy.
                    FilePath = base.PortalSettings.HomeDirectory.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fileNewName;
                    // "Select" copies the chosen stock image into the gallery folder under a free
                    // name, so each video gets its own thumbnail file, and then points the
                    // thumbnail path at that copy's portal URL.
                    if (rblMultiVideoThumbnailSelect.SelectedValue == "Select")
                    {
                        GalleryVideoThumbnailPath = base.ControlPath + "siteart/" + ddlMultiVUThumbSelect.SelectedItem.Text;
                         i = 1;
                        string thumbName = ddlMultiVUThumbSelect.SelectedItem.Text;
                        nameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(thumbName);
                        extenze = System.IO.Path.GetExtension(thumbName);
                        while (System.IO.File.Exists(base.PortalSettings.HomeDirectoryMapPath.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + @"\" + lblSelectedDataKey2.Text + @"\" + thumbName))
                        {
                            thumbName = nameWithoutExtension + i.ToString() + extenze;
                            i++;
                        }
                        System.IO.File.Copy(Server.MapPath(GalleryVideoThumbnailPath), base.PortalSettings.HomeDirectoryMapPath.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + @"\" + lblSelectedDataKey2.Text + @"\" + thumbName);
                        GalleryVideoThumbnailPath = base.PortalSettings.HomeDirectory.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + thumbName;
                    }
                    else if (rblMultiVideoThumbnailSelect.SelectedValue == "Upload")
                    {
                        // "Upload" saves the same posted image once per imported video, each time
                        // under a new free name, and accepts only .jpg, .jpeg or .png.
                        string thumbFileName = System.IO.Path.GetFileName(fuMultiFlashThumbnail.FileName);
                        string thumbExtension = System.IO.Path.GetExtension(thumbFileName).ToLower();
                        if (thumbExtension == ".jpg" || thumbExtension == ".jpeg" || thumbExtension == ".png")
                        {
                            i = 1;
                            nameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(thumbFileName);
                            while (System.IO.File.Exists(base.PortalSettings.HomeDirectoryMapPath.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + @"\" + lblSelectedDataKey2.Text + @"\" + thumbFileName))
                            {
                                thumbFileName = nameWithoutExtension + i.ToString() + thumbExtension;
                                i++;
                            }
                            fuMultiFlashThumbnail.SaveAs(base.PortalSettings.HomeDirectoryMapPath.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + @"\" + lblSelectedDataKey2.Text + @"\" + thumbFileName);
                            GalleryVideoThumbnailPath = base.PortalSettings.HomeDirectory.ToString() + "OFL" + "-" + DNNGalleryUtil.getVersion(int.Parse(hfMainSelectedCategory.Value)) + "-" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + thumbFileName;
                        }
                    }
                    // Builds the title from the stored file name, applying the options in order.
                    // For example, "my_holiday-clip.mp4" with all three clean-ups gives "my
                    // holiday clip", and "totitle" turns that into "My Holiday Clip".
                    if (cbMultiVideoUploadFilenameAsTitle.Checked == true)
                    {
                        tbMultiFlashTitle.Text = fileNewName;
                        if (cbMultiVideoUploadTitleRemoveExtenzion.Checked == true && tbMultiFlashTitle.Text.Contains("."))
                        {
                            tbMultiFlashTitle.Text = tbMultiFlashTitle.Text.Substring(0, tbMultiFlashTitle.Text.LastIndexOf("."));
                        }
                        if (cbMultiVideoUploadTitleReplaceUnderscore.Checked == true)
                        {
                            tbMultiFlashTitle.Text = tbMultiFlashTitle.Text.Replace("_", " ");
                        }
                        if (cbMultiVideoUploadTitleReplaceMinus.Checked == true)
                        {
                            tbMultiFlashTitle.Text = tbMultiFlashTitle.Text.Replace("-", " ");
                        }

                        if (rblMulitVideoUploadTitleOptionsList.SelectedValue == "toupper")
                        {
                            tbMultiFlashTitle.Text = tbMultiFlashTitle.Text.ToUpper();
                        }
                        else if (rblMulitVideoUploadTitleOptionsList.SelectedValue == "tolower") { tbMultiFlashTitle.Text = tbMultiFlashTitle.Text.ToLower(); }
                        else if (rblMulitVideoUploadTitleOptionsList.SelectedValue == "totitle")
                        {
                            // Title casing uses the Polish culture's TextInfo; the false argument
                            // ignores any user overrides of that culture's settings.
                            TextInfo txtTitleCase = new CultureInfo("pl-PL", false).TextInfo;
                            tbMultiFlashTitle.Text = txtTitleCase.ToTitleCase(tbMultiFlashTitle.Text);
                        }
                        else if (rblMulitVideoUploadTitleOptionsList.SelectedValue == "tofirstcharupper")
                        {
                            // Upper-cases only the first character and keeps the rest as it is.
                            tbMultiFlashTitle.Text = tbMultiFlashTitle.Text[0].ToString().ToUpper() + tbMultiFlashTitle.Text.Substring(1);
                        }
                    }
                    // Maps the stored URL back to disk to read the copied video's size in bytes
                    // for the record.
                    FileInfo fi = new FileInfo(Server.MapPath(FilePath));
                    string GalleryImageURL = "";
                    string GalleryImageLightboxURL = "";
                    // The record also stores just the thumbnail's file name, the part after the
                    // last "/", e.g. "a/b/thumb.jpg" gives "thumb.jpg".
                    string GalleryImageThumbPath = GalleryVideoThumbnailPath;
                    if (GalleryImageThumbPath.Contains("/"))
                    {
                        GalleryImageThumbPath = GalleryImageThumbPath.Substring(GalleryImageThumbPath.LastIndexOf("/") + 1);
                    }
                    // Inserts the media row with the approval flag from view state and returns its
                    // id, which the thumbnail generation below needs, so these two calls must stay
                    // in this order.
                    int mediaId = DataAcess.InsertVideoAudioMediaDataIntoGallery(base.PortalId, base.ModuleId, base.UserId, int.Parse(lblSelectedDataKey2.Text), int.Parse(hfMainSelectedCategory.Value), tbMultiFlashTitle.Text, tbMultiFlashDescription.Text, FilePath + "" + tbMultiFlashWidth.Text + "" + tbMultiFlashHeight.Text, GalleryVideoThumbnailPath, appRelativeVirtualPath, "" + tbMultiFlashWidth.Text + "" + tbMultiFlashHeight.Text, GalleryImageThumbPath, additionalPath, extenze2, ViewState["ApproveMedia"] as string, "", fi.Length, "");

                    ImageCreation.GenerateAllThumbsForImage(base.PortalId, base.ControlPath, int.Parse(lblSelectedDataKey2.Text), mediaId, GalleryVideoThumbnailPath, out GalleryImageLightboxURL, out GalleryVideoThumbnailPath, out GalleryImageURL);
                    // Stamps the gallery with the current UTC time after each imported video.
                    DataAcess.UpdateGalleryLastModified(int.Parse(lblSelectedDataKey2.Text), DateTime.UtcNow);

                    // The approval flag read from view state picks which localized success message
                    // is shown; both use the same success style.
                    if (ViewState["ApproveMedia"] as string == "True")
                    {
                        lblMultiVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("flashoverwritteMessage", resourcefile);
                        lblMultiVideoUploadMessage.CssClass = "dnnFormMessage dnnFormSuccess";
                    }
                    else
                    {
                        lblMultiVideoUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("flashuploadmessage", resourcefile);
                        lblMultiVideoUploadMessage.CssClass = "dnnFormMessage dnnFormSuccess";
                    }
                }
                // Runs for every matched staged file, imported or not, so the staging folder does
                // not keep this user's files after the handler finishes.
                System.IO.File.Delete(base.PortalSettings.HomeDirectoryMapPath.ToString() + "UsersFiles/" + file.Name);
            }
            // Clears the shared input fields after all files are processed, including the default
            // dimensions written inside the loop.
            tbMultiFlashDescription.Text = "";
            tbMultiFlashTitle.Text = "";
            tbMultiFlashWidth.Text = "";
            tbMultiFlashHeight.Text = "";
        }
        /// <summary>
        /// Lists the .jpg, .jpeg and .png files in the placeholders folder by name. It does this
        /// only on the first request, so a selection made before a post-back is not wiped by
        /// refilling the list.
        /// </summary>
        protected void ddlMultiAUSelectSTandThumb_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DirectoryInfo directory = new DirectoryInfo(Server.MapPath(base.ControlPath) + @"\" + "RalbetroIncludes" + @"\" + "placeholders" + @"\");
                FileInfo[] files = directory.GetFiles("*.*");
                ddlMultiAUSelectSTandThumb.Items.Clear();
                foreach (FileInfo file in files)
                {
                    if (file.Extension.ToLower() == ".jpg" || file.Extension.ToLower() == ".jpeg" || file.Extension.ToLower() == ".png")
                    {
                        ddlMultiAUSelectSTandThumb.Items.Add(new ListItem(file.Name, file.Name));
                    }
                }
            }
        }
        /// <summary>
        /// Fills this drop-down with the same placeholder image names and the same
        /// first-request-only rule as the list above.
        /// </summary>
        protected void ddlVUEVSelectThumbnail_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DirectoryInfo directory = new DirectoryInfo(Server.MapPath(base.ControlPath) + @"\" + "RalbetroIncludes" + @"\" + "placeholders" + @"\");
                FileInfo[] files = directory.GetFiles("*.*");
                ddlVUEVSelectThumbnail.Items.Clear();
                foreach (FileInfo file in files)
                {
                    if (file.Extension.ToLower() == ".jpg" || file.Extension.ToLower() == ".jpeg" || file.Extension.ToLower() == ".png")
                    {
                        ddlVUEVSelectThumbnail.Items.Add(new ListItem(file.Name, file.Name));
                    }
                }
            }
        }
    }
}
