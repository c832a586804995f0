/*
 * Handles server-side audio uploads for the user upload control: either a single MP3 posted
 * through a file input, or a batch of MP3s already staged in a per-portal temporary folder under
 * names prefixed with the module and user ids. Both paths first check that the category value and
 * gallery id are plain digit strings, because both are joined into a folder path under the portal
 * home directory. They then pick a thumbnail source (a standard image under the control path, or
 * an uploaded image saved beside the audio) and regenerate every thumb variant listed for the
 * gallery. Finally they optionally derive a title from the file name, insert a media record and
 * update the gallery's last-modified time. The radio list handler only toggles which thumbnail
 * input block is shown, and the two predicates at the end are shared by both upload paths.
 */
namespace LanraVex.Modules.LanraVexGallery
{
    #region Using Statements

    using System;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using DotNetNuke;
    using DotNetNuke.Common.Utilities;
    using DotNetNuke.Entities.Modules;
    using DotNetNuke.Security;
    using DotNetNuke.Services.Exceptions;
    using DotNetNuke.Services.Localization;
    using System.Globalization;
    using System.IO;
    using System.Text;
    using DNN_LanraVexGallery;

    #endregion

    /// <summary>
    /// A User Upload Viewer Class
    /// </summary>
    public partial class ViewLanraVexGalleryUserUpload : PortalModuleBase
    {
        /// <summary>
        /// Single-file upload. It rejects the request when either folder segment is not all digits,
        /// saves the MP3 under a random numeric prefix, builds thumbnails and the database record,
        /// and reports the outcome in lblAudioUploadMessage. A posted file whose extension is not
        /// .mp3 saves nothing and leaves the message label unchanged.
        /// </summary>
        protected void btnUploadAudio_Click(object sender, EventArgs e)
        {
            // PictureThumbPath stays empty when the thumbnail source is neither Standard nor
            // Uploaded. msgThumb keeps the result of the last thumbnail call, or stays empty when
            // the gallery has no thumb rows.
            string PictureThumbPath = "";
            string msgFilenVonFile = "";
            string msgThumb = "";
            // Both values are concatenated into a physical path below, so only digit strings that
            // fit in an int pass: "12" passes, while "..", "-1" or "1 2" fail.
            if (!IsNumericFolderName(hfMainSelectedCategory.Value) || !IsNumericFolderName(lblSelectedDataKey2.Text))
            {
                lblAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("AudioUploadMessageHasFileFalse", resourcefile);
                lblAudioUploadMessage.CssClass = "msgError";
                return;
            }
            if (fuAudio.HasFile)
            {
                // Apostrophes and hyphens are dropped first, so the hyphens added by the next step
                // are the only ones left. Runs of whitespace then become a single hyphen. For
                // example, "My-Song 'Live'  Take.mp3" becomes "MySong-Live-Take.mp3".
                string fnVonFile = fuAudio.FileName.Replace("'", "").Replace("-", "");
                fnVonFile = System.Text.RegularExpressions.Regex.Replace(fnVonFile, @"[\s]+", "-");
                // A prefix from 10000 to 99998 is prepended (the upper bound of Next is
                // exclusive), e.g. "48213MySong-Live-Take.mp3". This lowers the chance of two
                // uploads sharing a stored name.
                Random RndNr = new Random();
                string RndVonFile = RndNr.Next(10000, 99999).ToString();
                fnVonFile = RndVonFile + fnVonFile;
                // The extension is read from the original client file name, not the cleaned one,
                // and compared in lower case, so "SONG.MP3" is accepted.
                string fileExtension = Path.GetExtension(fuAudio.FileName);
                if (fileExtension.ToLower() == ".mp3")
                {
                    // CreateDirectory does nothing when the folder already exists. It makes sure
                    // the category/gallery folder is there before either the thumbnail or the
                    // audio is saved into it.
                    System.IO.Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text);
                    if (rblAudioUploadSelectThumbSource.SelectedValue == "Standard")
                    {
                        // A standard thumbnail is a virtual path under the control's PlayButton
                        // folder. It is later passed through Server.MapPath as the source image
                        // for every thumb variant.
                        PictureThumbPath = ControlPath + "PlayButton/" + ddlAUSelectSTandThumb.SelectedValue.ToString();
                    }

                    if (rblAudioUploadSelectThumbSource.SelectedValue == "Uploaded")
                    {
                        // Path.GetFileName drops any directory part the browser sent, and the
                        // image-extension check keeps other file types out of the gallery folder.
                        // On rejection the method returns before the audio is saved.
                        string thumbFileName = Path.GetFileName(fuAudioUpload.FileName);
                        if (!IsImageFileName(thumbFileName))
                        {
                            lblAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("AudioUploadMessageHasFileFalse", resourcefile);
                            lblAudioUploadMessage.CssClass = "msgError";
                            return;
                        }
                        // The uploaded thumbnail keeps its own name, without the random prefix.
                        // The physical path is used for saving, while the home-directory web path
                        // is what gets stored and later mapped back.
                        fuAudioUpload.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + thumbFileName);
                        PictureThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + thumbFileName;
                    }

                    // msgFilenVonFile is the web path under the portal home directory. It is
                    // stored twice in the media record and mapped back with Server.MapPath to read
                    // the file size.
                    fuAudio.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fnVonFile);
                    msgFilenVonFile = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fnVonFile;

                    // ThumbWidth and ThumbHeight are only starting values; each thumb row
                    // overwrites both before they are used.
                    var StandardThumbWidthSetting = ThumbWidth;
                    var StandardThumbHeightSetting = ThumbHeight;
                    var dsThumbs = new DataSet();
                    // Each row describes one thumb variant for this gallery. Column 0 is its id,
                    // column 2 is a value passed through to the image routines, columns 3 and 4
                    // are width and height, columns 8 and 9 are flags choosing extra processing,
                    // and the PortalId column is the owning portal.
                    dsThumbs = DataAcess.GetThumbs(Int32.Parse(lblSelectedDataKey2.Text));
                    foreach (DataRow dataRow in dsThumbs.Tables[0].Rows)
                    {
                        var thumbId = int.Parse(dataRow.ItemArray[0].ToString());
                        StandardThumbWidthSetting = Int32.Parse(dataRow.ItemArray[3].ToString());
                        StandardThumbHeightSetting = Int32.Parse(dataRow.ItemArray[4].ToString());
                        // Every variant is generated first. A set column-8 flag then reruns the
                        // same source through CropVerticalImage, and a set column-9 flag through
                        // SmartResizeAndCrop, all with the same trailing arguments. msgThumb ends
                        // up holding whichever call ran last for the last row.
                        msgThumb = ImageCreation.GenerateViewerThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(PictureThumbPath), thumbId, dataRow.ItemArray[2].ToString(), StandardThumbWidthSetting, StandardThumbHeightSetting, "", Convert.ToInt32(dataRow["PortalId"]), false, 95);
                        if ((bool)dataRow.ItemArray[8]) //IsCroppedVertical
                        {
                            msgThumb = ImageCreation.CropVerticalImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(PictureThumbPath), thumbId, dataRow.ItemArray[2].ToString(), StandardThumbWidthSetting, StandardThumbHeightSetting, "", Convert.ToInt32(dataRow["PortalId"]), false, 95);
                        }
                        if ((bool)dataRow.ItemArray[9])
                        {
                            msgThumb = ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(PictureThumbPath), thumbId, dataRow.ItemArray[2].ToString(), StandardThumbWidthSetting, StandardThumbHeightSetting, "", Convert.ToInt32(dataRow["PortalId"]), false, 95);
                        }
                    }

                    // A title taken from the file name overwrites anything the user typed, and it
                    // starts from the original client name rather than the stored one. The steps
                    // run in order: strip apostrophes, optionally cut at the last dot, swap
                    // underscores and then hyphens for spaces, then apply one case option. For
                    // example, "my_first-song.mp3" with every option and Title gives "My First
                    // Song".
                    if (cbAudioUploadFilenameAsTitle.Checked)
                    {
                        tbAudioTitle.Text = fuAudio.FileName.Replace("'", "");
                        if (cbAudioUploadRemoveExtenzion.Checked && tbAudioTitle.Text.Contains("."))
                        {
                            // LastIndexOf keeps earlier dots, so "live.v2.mp3" becomes "live.v2".
                            tbAudioTitle.Text = tbAudioTitle.Text.Substring(0, tbAudioTitle.Text.LastIndexOf("."));
                        }
                        if (cbAudioUploadTitleReplaceUnderscore.Checked)
                        {
                            tbAudioTitle.Text = tbAudioTitle.Text.Replace("_", " ");
                        }
                        if (cbAudioUploadTitleReplaceMinus.Checked)
                        {
                            tbAudioTitle.Text = tbAudioTitle.Text.Replace("-", " ");
                        }
                        if (rblAudioUploadTitleOptions.SelectedValue == "Upper")
                        {
                            tbAudioTitle.Text = tbAudioTitle.Text.ToUpper();
                        }
                        else if (rblAudioUploadTitleOptions.SelectedValue == "Lower")
                        {
                            tbAudioTitle.Text = tbAudioTitle.Text.ToLower();
                        }
                        else if (rblAudioUploadTitleOptions.SelectedValue == "Title")
                        {
                            // Creates a TextInfo based on the "en-US" culture.
                            TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
                            // Title casing capitalises the first letter of each word and
                            // lowercases the rest, but leaves all-uppercase words as they are, so
                            // "NASA live" becomes "NASA Live".
                            tbAudioTitle.Text = myTI.ToTitleCase(tbAudioTitle.Text);
                        }
                        else if (rblAudioUploadTitleOptions.SelectedValue == "FirstCap")
                        {
                            // FirstCap upper-cases only the first character and leaves the rest
                            // unchanged, so "my Song" becomes "My Song".
                            tbAudioTitle.Text = tbAudioTitle.Text[0].ToString().ToUpper() + tbAudioTitle.Text.Substring(1);
                        }
                    }
                    // The size comes from the file just saved, found by mapping the stored web
                    // path back to disk; info.Length goes into the media record.
                    FileInfo info = new FileInfo(Server.MapPath(msgFilenVonFile));
                    // The approval argument is the ViewState string set in Page_Load, which holds
                    // the inverse of the module's ApproveMedia setting. The record is written
                    // before the gallery's last-modified time is set to the current UTC time.
                    DataAcess.InsertVideoAudioMediaDataIntoGallery(PortalId, ModuleId, UserId, Int32.Parse(lblSelectedDataKey2.Text), Int32.Parse(hfMainSelectedCategory.Value), tbAudioTitle.Text, tbAudioDescription.Text, msgFilenVonFile, PictureThumbPath, "", msgFilenVonFile, msgThumb, "", ".mp3", ViewState["ApproveMedia"] as String, "", info.Length, "");
                    DataAcess.UpdateGalleryLastModified(Int32.Parse(lblSelectedDataKey2.Text), DateTime.UtcNow);


                    // "True" here means the module's ApproveMedia setting was False, and the
                    // AudioApproveMessage text is shown. Any other value shows AudioUploadMessage.
                    if (ViewState["ApproveMedia"] as String == "True")
                    {
                        lblAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("AudioApproveMessage", resourcefile);
                        lblAudioUploadMessage.CssClass = "msgConfirm";
                    }
                    else
                    {
                        lblAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("AudioUploadMessage", resourcefile);
                        lblAudioUploadMessage.CssClass = "msgConfirm";
                    }

                    // The title and description boxes are cleared only after an MP3 was stored, so
                    // a rejected upload keeps the user's input.
                    tbAudioTitle.Text = "";
                    tbAudioDescription.Text = "";
                }
            }
            else
            {
                // Reached when no file was posted. The folder and thumbnail-type rejections above
                // use the same resource key.
                lblAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("AudioUploadMessageHasFileFalse", resourcefile);
                lblAudioUploadMessage.CssClass = "msgError";
            }
        }
        /// <summary>
        /// Shows one of the two thumbnail input blocks by setting its inline display style. Any
        /// other selected value leaves both styles as they were.
        /// </summary>
        protected void rblAudioUploadSelectThumbSource_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (rblAudioUploadSelectThumbSource.SelectedValue == "Standard")
            {
                divAUSelectStantard.Style["display"] = "block";
                divAUUploadThumb.Style["display"] = "none";
            }
            if (rblAudioUploadSelectThumbSource.SelectedValue == "Uploaded")
            {
                divAUSelectStantard.Style["display"] = "none";
                divAUUploadThumb.Style["display"] = "block";
            }
        }
        /// <summary>
        /// Batch import. Every file in MultiUserUploadTemp whose name starts with
        /// "{ModuleId}_{UserId}_" is processed: MP3s are copied into the gallery folder and
        /// recorded, and each matched file, MP3 or not, is deleted from the temp folder at the end
        /// of its loop pass. An uploaded thumbnail is validated once up front and shared by all
        /// files in the batch.
        /// </summary>
        protected void MultiAudioUpload(object sender, EventArgs e)
        {
            // The thumbnail name is read before validation, so an Uploaded thumbnail with a
            // non-image extension is rejected together with bad folder segments, before any file
            // is touched.
            string multiThumbFileName = Path.GetFileName(fuMultiAudioUpload.FileName);
            if (!IsNumericFolderName(hfMainSelectedCategory.Value) || !IsNumericFolderName(lblSelectedDataKey2.Text)
                || (rblMultiAudioUploadSelectThumbSource.SelectedValue == "Uploaded" && !IsImageFileName(multiThumbFileName)))
            {
                lblMultiAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("AudioUploadMessageHasFileFalse", resourcefile);
                lblMultiAudioUploadMessage.CssClass = "msgError";
                return;
            }
            if (!System.IO.Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text))
            {
                System.IO.Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text);
            }

            string PictureThumbPath = "";
            string msgThumb = "";
            DirectoryInfo dir = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath.ToString() + "MultiUserUploadTemp\\");
            // The search pattern limits the batch to this module and this user, so files staged by
            // others in the shared temp folder are left alone. For example, module 412 and user 7
            // match "412_7_song.mp3" but not "412_70_song.mp3".
            FileInfo[] Files = dir.GetFiles(ModuleId.ToString() + "_" + UserId.ToString() + "_*.*");
            foreach (FileInfo file in Files)
            {
                // The prefix is removed along with apostrophes and hyphens, but whitespace is kept
                // and no random number is added. For example, "412_7_My-Song.mp3" becomes
                // "MySong.mp3".
                string fnVonFile = file.Name.Replace("'", "").Replace(ModuleId.ToString() + "_" + UserId.ToString() + "_", "").Replace("-", "");
                string fileExtension = Path.GetExtension(file.Name);
                if (fileExtension.ToLower() == ".mp3")
                {
                    // The standard thumbnail here comes from RalbetroIncludes/placeholders under
                    // the control path, not from the PlayButton folder used by the single-file
                    // path.
                    if (rblMultiAudioUploadSelectThumbSource.SelectedValue == "Standard")
                    {
                        /* MP3 Thumb*/
                        PictureThumbPath = ControlPath + "RalbetroIncludes/placeholders/" + ddlMultiAUSelectSTandThumb.SelectedValue.ToString();
                    }
                    if (rblMultiAudioUploadSelectThumbSource.SelectedValue == "Uploaded")
                    {
                        // The same posted thumbnail is written again to the same path for each MP3
                        // in the batch.
                        fuMultiAudioUpload.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + multiThumbFileName);
                        PictureThumbPath = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + multiThumbFileName;
                    }
                    // Finds a free target name by appending a counter before the extension. If
                    // "Song.mp3" exists, "Song1.mp3" is tried, then "Song2.mp3", and so on.
                    // fnWithoutExtension never changes, so suffixes never stack.
                    int fileNo = 1;
                    string fnWithoutExtension = Path.GetFileNameWithoutExtension(fnVonFile);
                    while (System.IO.File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fnVonFile))
                    {
                        fnVonFile = fnWithoutExtension + fileNo.ToString() + fileExtension;
                        fileNo++;
                    }

                    // The staged file is copied rather than moved. The temp copy is removed by the
                    // File.Delete at the end of this loop pass, after the record has been written.
                    string SourceFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "MultiUserUploadTemp\\" + file.Name;
                    System.IO.File.Copy(SourceFilePath, PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fnVonFile);
                    string msgFilenVonFile = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fnVonFile;

                    // Thumbnail generation works as in the single-file path and runs once per MP3,
                    // rebuilding every thumb variant of the gallery from PictureThumbPath.
                    var StandardThumbWidthSetting = ThumbWidth;
                    var StandardThumbHeightSetting = ThumbHeight;
                    var dsThumbs = new DataSet();
                    dsThumbs = DataAcess.GetThumbs(Int32.Parse(lblSelectedDataKey2.Text));
                    foreach (DataRow dataRow in dsThumbs.Tables[0].Rows)
                    {
                        var thumbId = int.Parse(dataRow.ItemArray[0].ToString());
                        StandardThumbWidthSetting = Int32.Parse(dataRow.ItemArray[3].ToString());
                        StandardThumbHeightSetting = Int32.Parse(dataRow.ItemArray[4].ToString());
                        msgThumb = ImageCreation.GenerateViewerThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(PictureThumbPath), thumbId, dataRow.ItemArray[2].ToString(), StandardThumbWidthSetting, StandardThumbHeightSetting, "", Convert.ToInt32(dataRow["PortalId"]), false, 95);
                        if ((bool)dataRow.ItemArray[8]) //IsCroppedVertical
                        {
                            msgThumb = ImageCreation.CropVerticalImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(PictureThumbPath), thumbId, dataRow.ItemArray[2].ToString(), StandardThumbWidthSetting, StandardThumbHeightSetting, "", Convert.ToInt32(dataRow["PortalId"]), false, 95);
                        }
                        if ((bool)dataRow.ItemArray[9])
                        {
                            msgThumb = ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory, Server.MapPath(PictureThumbPath), thumbId, dataRow.ItemArray[2].ToString(), StandardThumbWidthSetting, StandardThumbHeightSetting, "", Convert.ToInt32(dataRow["PortalId"]), false, 95);
                        }
                    }


                    // Title derivation works as in the single-file path, but starts from the
                    // staged name minus the module/user prefix. Hyphens are still present at this
                    // point, so the minus option has something to replace.
                    if (cbMultiAudioUploadFilenameAsTitle.Checked)
                    {
                        tbMultiAudioTitle.Text = file.Name.Replace("'", "").Replace(ModuleId.ToString() + "_" + UserId.ToString() + "_", "");
                        if (cbMultiAudioUploadRemoveExtenzion.Checked && tbMultiAudioTitle.Text.Contains("."))
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.Substring(0, tbMultiAudioTitle.Text.LastIndexOf("."));
                        }
                        if (cbMultiAudioUploadTitleReplaceUnderscore.Checked)
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.Replace("_", " ");
                        }
                        if (cbMultiAudioUploadTitleReplaceMinus.Checked)
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.Replace("-", " ");
                        }
                        if (rblMultiAudioUploadTitleOptions.SelectedValue == "Upper")
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.ToUpper();
                        }
                        else if (rblMultiAudioUploadTitleOptions.SelectedValue == "Lower")
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text.ToLower();
                        }
                        else if (rblMultiAudioUploadTitleOptions.SelectedValue == "Title")
                        {
                            // Creates a TextInfo based on the "en-US" culture.
                            TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
                            tbMultiAudioTitle.Text = myTI.ToTitleCase(tbMultiAudioTitle.Text);
                        }
                        else if (rblMultiAudioUploadTitleOptions.SelectedValue == "FirstCap")
                        {
                            tbMultiAudioTitle.Text = tbMultiAudioTitle.Text[0].ToString().ToUpper() + tbMultiAudioTitle.Text.Substring(1);
                        }

                    }


                    // Each MP3 gets its own media record, and all of them share the single
                    // description entered for the batch.
                    FileInfo info = new FileInfo(Server.MapPath(msgFilenVonFile));
                    DataAcess.InsertVideoAudioMediaDataIntoGallery(PortalId, ModuleId, UserId, Int32.Parse(lblSelectedDataKey2.Text), Int32.Parse(hfMainSelectedCategory.Value), tbMultiAudioTitle.Text, tbMultiAudioDescription.Text, msgFilenVonFile, PictureThumbPath, "", msgFilenVonFile, msgThumb, "", ".mp3", ViewState["ApproveMedia"] as String, "", info.Length, "");
                    DataAcess.UpdateGalleryLastModified(Int32.Parse(lblSelectedDataKey2.Text), DateTime.UtcNow);

                    // The label is rewritten for each MP3, so after the loop it reflects the last
                    // MP3 processed. When no MP3 was staged, it is not set at all.
                    if (ViewState["ApproveMedia"] as String == "True")
                    {
                        lblMultiAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("MultiAudioApproveMessage", resourcefile);
                        lblMultiAudioUploadMessage.CssClass = "msgConfirm";
                    }
                    else
                    {
                        lblMultiAudioUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString("MultiAudioUploadMessage", resourcefile);
                        lblMultiAudioUploadMessage.CssClass = "msgConfirm";
                    }
                }
                System.IO.File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + "MultiUserUploadTemp\\" + file.Name);
            }
            // Both boxes are cleared after the loop, however many files were processed.
            tbMultiAudioTitle.Text = "";
            tbMultiAudioDescription.Text = "";
        }

        /// <summary>
        /// NumberStyles.None with the invariant culture accepts only decimal digits that fit in an
        /// Int32, with no sign, spaces, separators or hex. So "007" passes, while "-1", " 5" and
        /// "2147483648" fail.
        /// </summary>
        private static bool IsNumericFolderName(string value)
        {
            int number;
            return int.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out number);
        }

        /// <summary>
        /// Compares the lower-cased extension, without its dot, against the platform's
        /// comma-separated image type list. Wrapping both sides in commas makes it a whole-entry
        /// match, so "jpe" does not match a list entry "jpeg". A null name or one without an
        /// extension returns false.
        /// </summary>
        private static bool IsImageFileName(string fileName)
        {
            string extension = Path.GetExtension(fileName ?? "").TrimStart('.').ToLowerInvariant();
            return extension.Length > 0 && ("," + DotNetNuke.Common.Globals.glbImageFileTypes.ToLowerInvariant() + ",").Contains("," + extension + ",");
        }
    }
}
