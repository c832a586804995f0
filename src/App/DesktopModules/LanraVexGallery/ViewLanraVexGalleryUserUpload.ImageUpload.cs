/*
 * Handles the image and media upload part of a partial DotNetNuke module control. The upload
 * button handler checks the selected category and gallery ids, then saves the posted image under
 * the portal home folder as LanraVexGallery\category\gallery. It then reads EXIF data and GPS
 * coordinates, builds a main thumbnail, optionally resizes the image, derives a title and
 * description, and inserts a database row. After the insert it refreshes caches and generates the
 * remaining thumbnails from the new image id. Other handlers switch which title, description and
 * upload panels are shown, and fill the play button dropdown from image files on disk.
 */
using System;
using System.Data;
using System.IO;
using System.Xml.XPath;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.CodeDom.Compiler;
using System.Web.Compilation;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Portals;
using Newtonsoft.Json;
using LanraVex.Modules.LanraVexGallery.Exif;



namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary>
    /// User Upload for the media file
    /// </summary>
    public partial class ViewLanraVexGalleryUserUpload : DotNetNuke.Entities.Modules.PortalModuleBase
    {
        #region fileupload operations

        #region click images upload

        /// <summary>
        /// The order of steps matters here. Validation and folder creation come first, then a
        /// unique file name, saving, metadata, thumbnail and optional resize. After that come the
        /// title and description, the database insert, the cache refreshes and the per-image
        /// thumbnails. Any exception after the file check is caught below and reported with the
        /// generic format message.
        /// </summary>
        protected void btnUploadImage_Click(object sender, EventArgs e)
        {
            //category and gallery are numeric ids and form part of the folder path
            ushort selectedCategoryId;
            int selectedGalleryId;
            // Both ids must parse before anything touches the disk. The category must fit an
            // unsigned 16-bit value, so "12" passes while "abc", "-1" or "70000" fail. A failed
            // parse shows the format message and returns without creating a folder.
            if (!ushort.TryParse(this.hfMainSelectedCategory.Value, out selectedCategoryId) ||
                !int.TryParse(this.lblSelectedDataKey2.Text, out selectedGalleryId))
            {
                lblSingleImageUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString(
                        "UploadFormat.Text", resourcefile);
                lblSingleImageUploadMessage.CssClass = "NormalRed";
                return;
            }
            //created directory if not existing
            if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery" + "\\" + this.hfMainSelectedCategory.Value + "\\" + this.lblSelectedDataKey2.Text))
            {
                // CreateDirectory also creates any missing parent folders, so the first upload to
                // a new category and gallery builds the whole LanraVexGallery\category\gallery
                // chain.
                Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery" + "\\" + this.hfMainSelectedCategory.Value + "\\" + this.lblSelectedDataKey2.Text);
            }
            //
            //upload first the main image
            this.lblSingleImageUploadMessage.Text = "";
            // If no file was posted, the handler skips to the else branch at the end and shows the
            // "not uploaded" message.
            if (this.fuImageUpload.HasFile == true)
            {
                try
                {
                    //add upoaded images
                    string localImageUploadedPath = string.Empty;

                    // The cleaned name is the base for both the saved file and the collision loop.
                    // The title options further down use the raw posted name instead.
                    string imageFileName = StringHelpers.CleanFileName(fuImageUpload.FileName);

                    #region get and set filename
                    string fileExtension = Path.GetExtension(imageFileName);
                    int i = 1;
                    string fileWithoutExtension = Path.GetFileNameWithoutExtension(imageFileName);
                    // Adds a counter to the stem until no file of that name exists. The stem is
                    // kept fixed, so if photo.jpg and photo1.jpg exist, the loop tries photo1.jpg
                    // and then settles on photo2.jpg, not photo12.jpg. The extension is never
                    // changed.
                    while(
                        File.Exists(
                            PortalSettings.HomeDirectoryMapPath.ToString()
                            + "LanraVexGallery"
                            + "\\" + this.hfMainSelectedCategory.Value
                            + "\\" + this.lblSelectedDataKey2.Text
                            + "\\" + imageFileName))
                    {
                        imageFileName = fileWithoutExtension + i.ToString() + fileExtension;
                        i++;
                    }
                    #endregion //get and set filename

                    // The check is on the extension only and ignores case, so .JPG and .Png pass.
                    // Other extensions go to the else branch and nothing is saved.
                    if(fileExtension.ToLower() == ".jpg" ||
                       fileExtension.ToLower() == ".jpeg" ||
                       fileExtension.ToLower() == ".gif" ||
                       fileExtension.ToLower() == ".png" ||
                       fileExtension.ToLower() == ".bmp")//fixed in version 1.0.17 to extract image extension instead of include
                    {
                        // Saves to the physical path, using backslashes under
                        // HomeDirectoryMapPath.
                        fuImageUpload.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString()
                                            + "LanraVexGallery" + "\\" + this.hfMainSelectedCategory.Value + "\\"
                                            + this.lblSelectedDataKey2.Text + "\\"
                                            + imageFileName);

                        // Builds the same location as a site-relative URL with forward slashes
                        // under HomeDirectory. Server.MapPath turns it back into a disk path for
                        // EXIF reading below.
                        localImageUploadedPath = PortalSettings.HomeDirectory.ToString()
                                                + "LanraVexGallery/" + this.hfMainSelectedCategory.Value + "/"
                                                + this.lblSelectedDataKey2.Text + "/"
                                                + imageFileName;
                        // lblFileName carries the stored image path through the rest of the
                        // handler. It is used for deleting after a resize, for the file size and
                        // for the database row and thumbnail generation.
                        lblFileName.Text = PortalSettings.HomeDirectory.ToString()
                                                + "LanraVexGallery/" + this.hfMainSelectedCategory.Value + "/"
                                                + this.lblSelectedDataKey2.Text + "/"
                                                + imageFileName;
                        
                        #region Exif Metadata for image
                        // Both coordinates stay 0 unless a complete GPS position is parsed below.
                        float imageLatitude = 0;
                        float imageLongitude = 0;

                        // Stays empty if EXIF reading fails. If reading works but a later step
                        // throws, the raw metadata string is kept and still used for the title,
                        // description and database row.
                        string imageExifMetadata = string.Empty;

                        // Any failure in reading or parsing metadata is swallowed, so images
                        // without EXIF or with odd GPS text still upload, just without
                        // coordinates.
                        try
                        {
                            imageExifMetadata = ExifTagsManipulation.ReadExifData(this.Server.MapPath(localImageUploadedPath));

                            ExifMetaData exif = JsonConvert.DeserializeObject<ExifMetaData>(imageExifMetadata);

                            if (exif.GPSLatitude != null && exif.GPSLongitude != null)
                            {
                                // Turns colons and semicolons into commas, so a value like
                                // "51:30;15.5" becomes "51,30,15.5" before it is split into parts.
                                exif.GPSLatitude = exif.GPSLatitude.Replace(':', ',').Replace(';', ',');
                                exif.GPSLongitude = exif.GPSLongitude.Replace(':', ',').Replace(';', ',');

                                // Splitting on spaces and commas and dropping empty entries gives
                                // ["51","30","15.5"] for the example above. Mixed separators such
                                // as "51, 30, 15.5" give the same three parts.
                                string[] lat = exif.GPSLatitude.Split(" ,".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                                string[] lon = exif.GPSLongitude.Split(" ,".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                                // Only an exact degrees, minutes and seconds triple for both axes
                                // is converted. Any other count leaves both coordinates at 0.
                                if (lat.Length == 3 && lon.Length == 3)
                                {
                                    // The latitude and longitude reference values are passed on
                                    // with the degree, minute and second parts for the conversion.
                                    imageLatitude = MapsManipulation.ConvertDegreeAngleToDouble(double.Parse(lat[0]), double.Parse(lat[1]), double.Parse(lat[2]), exif.GPSLatitudeRef);
                                    imageLongitude = MapsManipulation.ConvertDegreeAngleToDouble(double.Parse(lon[0]), double.Parse(lon[1]), double.Parse(lon[2]), exif.GPSLongitudeRef);
                                }
                            }
                        }
                        catch
                        {
                        }
                        #endregion

                        //create thumb for the image added in the main thumb directory
                        localImageUploadedPath = ImageCreation.GenerateMainThumb(
                                                                PortalSettings.HomeDirectoryMapPath.ToString(),
                                                                PortalSettings.HomeDirectory.ToString(),
                                                                imageFileName,
                                                                Convert.ToUInt16(this.hfMainSelectedCategory.Value),
                                                                int.Parse(this.lblSelectedDataKey2.Text),
                                                                this.ThumbWidth,
                                                                this.ThumbHeight);
                        //created if image need to be resized to max allowed dimenssions
                        if (ViewState["MetadataAllowResize"] as string == "True")
                        {
                            // Resizing runs only when the ViewState flag holds the string "True".
                            // The thumbnail above has already been built at this point. The limits
                            // come from ViewState strings, and a missing or non-numeric value
                            // throws into the outer catch. Unless the result is "UploadError", the
                            // full-size file is deleted and lblFileName points to the resized
                            // copy, named by inserting "_EG_Resize" before the last dot, so
                            // photo2.jpg becomes photo2_EG_Resize.jpg.
                            string removeIfError = ImageCreation.ResizeMainImage(PortalSettings.HomeDirectoryMapPath.ToString(),
                                                                                    PortalSettings.HomeDirectory.ToString(),
                                                                                    imageFileName,
                                                                                    Convert.ToUInt16(this.hfMainSelectedCategory.Value),
                                                                                    int.Parse(this.lblSelectedDataKey2.Text),
                                                                                    int.Parse(ViewState["MetadataAllowResizeMaxWidth"] as string),
                                                                                    int.Parse(ViewState["MetadataAllowResizeMaxHeight"] as string));
                            //check if saved
                            if (removeIfError != "UploadError")
                            {
                                //delete the full size image!
                                System.IO.File.Delete(this.Server.MapPath(lblFileName.Text));
                                //save the path for the resized one!
                                lblFileName.Text = PortalSettings.HomeDirectory.ToString()
                                                        + "LanraVexGallery/" + this.hfMainSelectedCategory.Value + "/"
                                                        + this.lblSelectedDataKey2.Text + "/"
                                                        + imageFileName.Insert(imageFileName.LastIndexOf('.'), "_EG_Resize");
                            }
                        }
                        //added for titile, description and metadata

                        //check if media title and metadata are from filename
                        string thumbList = "";
                        // These values are still empty when the row is inserted.
                        // localImageUploadedPath now holds the path returned by GenerateMainThumb,
                        // and that path is what the insert stores next to lblFileName.
                        string thumbnailUrl = "";
                        string previewUrl = "";
                        // The title uses the raw posted name, not the cleaned or renumbered one,
                        // so my_trip-2.JPG gives a title based on "my_trip-2.JPG" even if the file
                        // was saved as my_trip-21.jpg. The options are applied in a fixed order:
                        // extension, underscores, hyphens, then case.
                        if (cbSingleImageUploadFilenameAsTitle.Checked)
                        {
                            //take the filename; the options below replace its "_" and "-"
                            tbImageTitle.Text = fuImageUpload.FileName;

                            //check if extenzion is needed removed
                            if (cbSingleImageUploadRemoveExtenzion.Checked)
                            {
                                // Cuts at the last dot only, so "a.b.jpg" becomes "a.b". A name
                                // with no dot is left as it is.
                                if (tbImageTitle.Text.Contains("."))
                                {
                                    tbImageTitle.Text = tbImageTitle.Text.Substring(
                                        0, tbImageTitle.Text.LastIndexOf('.'));
                                }
                            }
                            if (cbSingleImageUploadTitleReplaceUnderscore.Checked)
                            {
                                tbImageTitle.Text = tbImageTitle.Text.Replace("_", " ");
                            }
                            if (cbSinbleImageUploadTitleReplaceMinus.Checked)
                            {
                                tbImageTitle.Text = tbImageTitle.Text.Replace("-", " ");
                            }
                            //check what radio button is check
                            if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "byWord")
                            {
                                // "byWord" uppercases the whole title, for example "my trip"
                                // becomes "MY TRIP".
                                tbImageTitle.Text = tbImageTitle.Text.ToUpper();
                            }
                            else if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "bySentenceButLowCase")
                            {
                                // Lowercases the whole title.
                                tbImageTitle.Text = tbImageTitle.Text.ToLower();
                            }
                            else if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "bySentencePlusCapitals")
                            {
                                // TextInfo.ToTitleCase capitalises the first letter of each word
                                // and lowercases the rest. It leaves words that are entirely
                                // uppercase unchanged, so "my NASA trip" becomes "My NASA Trip".
                                var textInfo = new System.Globalization.CultureInfo("en-GB", false).TextInfo;
                                tbImageTitle.Text = textInfo.ToTitleCase(tbImageTitle.Text);
                            }
                            else if (rblSingleImageUploadFilenameTitleOptions.SelectedValue == "OnlyFisrtLetterCap")
                            {
                                // Uppercases only the first character and keeps the rest as it is.
                                // An empty title, such as ".jpg" after its extension is removed,
                                // throws here and lands in the outer catch, after the file has
                                // already been saved.
                                tbImageTitle.Text = tbImageTitle.Text[0].ToString().ToUpper() + tbImageTitle.Text.Substring(1);
                            }
                        }
                        // This runs after the filename options, so a metadata title would replace
                        // a filename title. The checkbox handlers below keep the two options from
                        // being checked together.
                        if (cbSingleImageUploadTitleUseMetadata.Checked)
                        {
                            // Builds the title from the EXIF string using the metadata fields
                            // checked in the options list.
                            tbImageTitle.Text = ExifTagsManipulation.GetSelectedExifMetaData(imageExifMetadata, cblSingleImageUploadTitleUseMetadataOptions);
                        }
                        // The description from metadata does not depend on the title options and
                        // replaces any typed description.
                        if (cbSingleImageUploadseExifMetadataDescription.Checked)
                        {
                            tbImageDescription.Text = ExifTagsManipulation.GetSelectedExifMetaData(imageExifMetadata, cbSingleImageUploadseExifMetadataDescriptionOptions);
                        }

                        // The size recorded in the database comes from the file lblFileName points
                        // at, which is the resized copy when a resize succeeded. It is read after
                        // the resize step for that reason.
                        FileInfo imageFileInfo = new FileInfo(this.Server.MapPath(this.lblFileName.Text));

                        //end these titlies and descriptoons!

                        //insert in DB
                        int imageId = DataAcess.InsertImage(
                                        PortalId,
                                        ModuleId,
                                        UserId,
                                        int.Parse(this.lblSelectedDataKey2.Text),
                                        int.Parse(this.hfMainSelectedCategory.Value),
                                        this.tbImageTitle.Text, this.tbImageDescription.Text,
                                        this.lblFileName.Text, localImageUploadedPath,
                                        "SingleUpload", thumbnailUrl, previewUrl,
                                        "", fileExtension, this.tbSIImageUrl.Text, ViewState["ApproveMedia"] as string,
                                        thumbList, "", null,
                                        imageFileInfo.Length,
                                        imageExifMetadata, imageLatitude, imageLongitude, "");

                        //update main gallery lastmodified
                        DataAcess.UpdateGalleryLastModified(int.Parse(this.lblSelectedDataKey2.Text), DateTime.UtcNow);

                        //clear cache to make sure new addd images appear immediatly...
                        DataAcess.ClearNewsAndRotatorCacheByPortal(PortalId);

                        // Runs after the insert, the gallery timestamp update and the portal cache
                        // clear. The thumbnail generation that follows needs imageId from the
                        // insert. It writes its results only into the local out variables, after
                        // the row has been stored.
                        RefreshCachesAfterUpload();

                        #region allow resize option to create the real thumbs after the main image is uploaded

                        //iage galeries
                        ImageCreation.GenerateAllThumbsForImage(PortalId,
                                                                this.ControlPath,
                                                                int.Parse(this.lblSelectedDataKey2.Text),
                                                                imageId,
                                                                this.lblFileName.Text,
                                                                out thumbList,
                                                                out thumbnailUrl,
                                                                out previewUrl);
                        #endregion //allow resize option to created the real thumbs after the main image is uploaded

                        // Clears the inputs so a title or description derived for this image is
                        // not posted again with the next upload.
                        this.tbImageTitle.Text = "";
                        this.tbImageDescription.Text = "";
                        // ApproveMedia is compared as the string "True" and only chooses which
                        // success message resource is shown. Both branches use the normal label
                        // style.
                        if (ViewState["ApproveMedia"] as string == "True")
                        {

                            // Message shown when the ApproveMedia flag is "True".
                            lblSingleImageUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString(
                                "SiSuccResizeUpMess.Text", resourcefile);
                            lblSingleImageUploadMessage.CssClass = "NormalLabel";
                        }
                        else
                        {

                            // Message shown for any other ApproveMedia value, including a missing
                            // one.
                            lblSingleImageUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString(
                                "SiSuccRealUpMess.Text", resourcefile);
                            lblSingleImageUploadMessage.CssClass = "NormalLabel";
                        }
                    }
                    else
                    {
                        //File format is not OK

                        lblSingleImageUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString(
                            "UploadFormat.Text", resourcefile);
                        // Rejected extensions leave no file behind, but the gallery folder created
                        // at the start stays in place.
                        lblSingleImageUploadMessage.CssClass = "NormalRed";
                    }//end checking for format
                }
                catch (Exception ex)
                {
                    //reporting
                    lblSingleImageUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString(
                            "UploadFormat.Text", resourcefile);
                    // Every exception inside the upload block shows the same format message. This
                    // includes save, thumbnail, parsing and database errors. Files already written
                    // are not removed.
                    lblSingleImageUploadMessage.CssClass = "NormalRed";
                    // The log entry carries the fixed tag "catch-upload-image" and the current
                    // user id, which makes these failures traceable.
                    DataAcess.LogException(ex, "catch-upload-image", UserId, this.PortalSettings);

                } //end try catch
            }
            else
            {
                //No file uploaded

                lblSingleImageUploadMessage.Text = DotNetNuke.Services.Localization.Localization.GetString(
                            "UploadNotUploaded.Text", resourcefile);
                // Shown when the file control reports no posted file.
                lblSingleImageUploadMessage.CssClass = "NormalRed";
            }//end fi (this.fuImageUpload.HasFile == true)
        }

        #endregion //click images upload

        #region media titles and metadata

        /// <summary>
        /// Keeps the filename title and metadata title options mutually exclusive. Checking or
        /// unchecking this option always hides the metadata options and unchecks the metadata
        /// title. It then shows either the filename options or the manual title box.
        /// </summary>
        protected void cbIUFilenameAsTitle_CheckedChanged(object sender, EventArgs e)
        {
            // The metadata options panel is hidden in both branches below.
            DivSIUseExifMetadata.Style["display"] = "none";
            //deselect metadata
            cbSingleImageUploadTitleUseMetadata.Checked = false;

            //check if use filename is checked
            if (cbSingleImageUploadFilenameAsTitle.Checked == true)
            {
                // With the filename option checked, the manual title box is hidden and the
                // filename options are shown.
                SIUTitleTextBox.Style["display"] = "none";
                SIUTitleFeomFilename.Style["display"] = "block";
            }
            else
            {
                // With the option unchecked, the manual title box comes back.
                SIUTitleTextBox.Style["display"] = "block";
                SIUTitleFeomFilename.Style["display"] = "none";
            }
        }

        /// <summary>
        /// Mirror of the filename handler. It always hides the filename options and unchecks the
        /// filename title, then shows either the metadata field list or the manual title box.
        /// </summary>
        protected void cbSingleImageUploadTitleUseMetadata_CheckedChanged(object sender, EventArgs e)
        {
            // The filename options panel is hidden in both branches below.
            SIUTitleFeomFilename.Style["display"] = "none";
            //deselect this option
            cbSingleImageUploadFilenameAsTitle.Checked = false;
            if (cbSingleImageUploadTitleUseMetadata.Checked == true)
            {
                // With the metadata option checked, the manual title box gives way to the metadata
                // field list.
                SIUTitleTextBox.Style["display"] = "none";
                DivSIUseExifMetadata.Style["display"] = "block";
            }
            else
            {
                // With the option unchecked, the manual title box comes back.
                SIUTitleTextBox.Style["display"] = "block";
                DivSIUseExifMetadata.Style["display"] = "none";
            }
        }

        /// <summary>
        /// The description toggle is independent of the title options. It only swaps the manual
        /// description box for the metadata field list.
        /// </summary>
        protected void cbSingleImageUploadseExifMetadataDescription_CheckedChanged(object sender, EventArgs e)
        {
            if (cbSingleImageUploadseExifMetadataDescription.Checked == true)
            {
                // Hides the typed description while the metadata option is on.
                DivSIDescriptionTextBox.Style["display"] = "none";
                DivSIUseExifMetadataDescriptionOptions.Style["display"] = "block";
            }
            else
            {
                // Restores the typed description when the option is off.
                DivSIDescriptionTextBox.Style["display"] = "block";
                DivSIUseExifMetadataDescriptionOptions.Style["display"] = "none";
            }
        }

        #endregion

        /// <summary>
        /// Each tab handler shows exactly one of the image, embedded video, audio and video file
        /// panels. It marks only its own link with NormalBoldPass and clears the style on the other
        /// three.
        /// </summary>
        protected void lbImageUpload_Click(object sender, EventArgs e)
        {
            // Hides the audio, embedded video and video file panels before showing the image
            // panel.
            this.pnlAudioUpload.Visible = false;
            this.pnlAddEmbededVideo.Visible = false;
            this.pnlImageUpload.Visible = true;
            this.pnlVideoFiles.Visible = false;

            // Only the image link keeps the highlight class.
            this.lbImageUpload.CssClass = "NormalBoldPass";
            this.lbVideoUpload.CssClass = "";
            this.lbAudioUpload.CssClass = "";
            this.btnVideoFiles.CssClass = "";
        }

        /// <summary>
        /// Shows the embedded video panel and highlights its link, hiding the rest.
        /// </summary>
        protected void lbVideoUpload_Click(object sender, EventArgs e)
        {
            // The image and audio panels are hidden alongside the video files panel.
            this.pnlImageUpload.Visible = false;
            this.pnlAudioUpload.Visible = false;
            this.pnlAddEmbededVideo.Visible = true;
            this.pnlVideoFiles.Visible = false;

            // Only the video link keeps the highlight class.
            this.lbImageUpload.CssClass = "";
            this.lbVideoUpload.CssClass = "NormalBoldPass";
            this.lbAudioUpload.CssClass = "";
            this.btnVideoFiles.CssClass = "";
        }

        /// <summary>
        /// Opens the audio tab.
        /// </summary>
        protected void lbAudioUpload_Click(object sender, EventArgs e)
        {
            // Hides the image panel and shows the audio panel.
            this.pnlImageUpload.Visible = false;
            this.pnlAudioUpload.Visible = true;
            // The multi-file audio panel is shown unless the single-file panel is already visible.
            // This way, coming back to the audio tab keeps whichever mode was last shown, and
            // never leaves both hidden.
            if (!this.pnlSingleAudioUpload.Visible)
            {
                this.pnlMultiAudioUpload.Visible = true;
            }
            
            // The embedded video and video file panels are hidden.
            this.pnlAddEmbededVideo.Visible = false;
            this.pnlVideoFiles.Visible = false;

            // Only the audio link keeps the highlight class.
            this.lbImageUpload.CssClass = "";
            this.lbVideoUpload.CssClass = "";
            this.lbAudioUpload.CssClass = "NormalBoldPass";
            this.btnVideoFiles.CssClass = "";
        }

        #region PlayButton

        /// <summary>
        /// Fills the play button dropdown only on the first load. On postbacks the list is left as
        /// it is. The source is the PlayButton folder under the control's path.
        /// </summary>
        protected void ddlAUSelectSTandThumb_Load(object sender, EventArgs e)
        {
            // The dropdown is rebuilt only when the page is not a postback.
            if (!this.IsPostBack)
            {
                // A missing PlayButton folder makes GetFiles throw.
                DirectoryInfo dirInfo = new DirectoryInfo(Server.MapPath(this.ControlPath) + "PlayButton\\");
                // Reads every file in the folder before filtering.
                FileInfo[] files = dirInfo.GetFiles("*");

                // Clearing first keeps file names from appearing twice in the list.
                this.ddlAUSelectSTandThumb.Items.Clear();
                // Each file is checked against the allowed extensions.
                foreach (FileInfo file in files)
                {
                    //remove files that are not images!
                    if (file.Extension.ToLower() == ".jpg"
                        || file.Extension.ToLower() == ".png"
                        || file.Extension.ToLower() == ".gif")
                    {
                        // Only .jpg, .png and .gif files are listed, ignoring case, which is a
                        // narrower set than the image upload accepts. The file name is used as
                        // both the text and the value.
                        this.ddlAUSelectSTandThumb.Items.Add(new ListItem(file.Name, file.Name));
                    }
                }
            }
        }
        #endregion PlayButton

        #endregion
    }
}
