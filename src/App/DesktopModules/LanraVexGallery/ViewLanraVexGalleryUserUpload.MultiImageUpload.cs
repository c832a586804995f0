/*
 * Moves the images a user has staged in a shared temporary folder into the selected category and
 * gallery folder, then records each one in the database. Temp files are matched by a
 * ModuleId_UserId_ prefix, so only this user's batch for this module instance is picked up. For
 * each accepted image the code makes the main thumbnail, optionally resizes it, reads EXIF GPS and
 * metadata, builds the title and description, inserts the record, then builds the remaining
 * thumbnails. The checkbox handlers switch which title and description inputs are visible, and the
 * filename-title and metadata-title options clear each other.
 */
#region USE
using System;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Globalization;
using DotNetNuke;
using DotNetNuke.Services;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Common.Utilities;
using System.Data.SqlClient;
using System.Data;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Common;
using DotNetNuke.Entities.Users;
using DotNetNuke.Services.Localization;
using Newtonsoft.Json;
#endregion

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class ViewLanraVexGalleryUserUpload : PortalModuleBase
    {        
        /// <summary>
        /// Reads the category from hfMainSelectedCategory and the gallery key from
        /// lblSelectedDataKey2; both are parsed as integers further down and are also used as
        /// folder names.
        /// </summary>
        protected void MultiImageUpload(object sender, EventArgs e)
        {
            string imageurl;
            // Both values are checked before they are joined into folder paths; if either check
            // fails, a localized message is shown and no file or record is touched.
            if (!IsNumericFolderName(hfMainSelectedCategory.Value) || !IsNumericFolderName(lblSelectedDataKey2.Text))
            {
                lblMultiImageUploadMessage.Text = Localization.GetString("UploadFormat.Text", this.resourcefile);
                return;
            }
            // The target is HomeDirectory/LanraVexGallery/{category}/{gallery}, created on demand
            // so that File.Copy below has a destination.
            if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "/" + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text))
            {
                Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "/" + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text);
            }

            DirectoryInfo dif = new DirectoryInfo(PortalSettings.HomeDirectoryMapPath.ToString() + "/" + @"LanraVexGallery/TempDir/");
			
            // For example, module 412 and user 7 give the pattern "412_7_*.*", which matches
            // "412_7_beach.jpg" but not files staged by other users or modules.
            FileInfo[] files = dif.GetFiles(ModuleId.ToString() + "_" + UserId.ToString() + "_*.*");
			
            int fileuploaded = 0;

            foreach (FileInfo f in files)
            {
                // Recovers the original name by removing "upload_", the prefix and "_t_upload";
                // "412_7_beach_day.jpg" becomes "beach_day.jpg". Replace removes every occurrence,
                // not only a leading one.
                string filename = f.Name.Replace("upload_", "").Replace((ModuleId.ToString() + "_" + UserId.ToString() + "_"), "").Replace("_t_upload", "");
                string filext = Path.GetExtension(filename);
                // The extension check ignores case. Files with any other extension skip all
                // processing but are still deleted from the temp folder at the end of the loop.
                if ((filext.ToLower() == ".jpg") || (filext.ToLower() == ".jpeg") || (filext.ToLower() == ".png") || (filext.ToLower() == ".gif") || (filext.ToLower() == ".bmp"))
                {
                    // A same-named file already in the gallery is removed first, because File.Copy
                    // without the overwrite flag throws when the destination exists.
                    if (File.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"/LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + lblSelectedDataKey2.Text + @"/" + filename))
                    {
                        File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + @"/LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + lblSelectedDataKey2.Text + @"/" + filename);
                    }

                    // This is a copy, not a move; the temp file is removed separately once the
                    // image has been handled.
                    File.Copy(PortalSettings.HomeDirectoryMapPath.ToString() + "/" + @"LanraVexGallery/TempDir/" + f.Name, PortalSettings.HomeDirectoryMapPath.ToString() + @"/LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + lblSelectedDataKey2.Text + @"/" + filename);
                    imageurl = PortalSettings.HomeDirectory.ToString() + @"/LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + lblSelectedDataKey2.Text + @"/" + filename;
                    // From here on, lblFileName holds the web path of the stored image; the file
                    // size, the database record and the thumbnail generation all read it.
                    lblFileName.Text = PortalSettings.HomeDirectory.ToString() + @"/LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + lblSelectedDataKey2.Text + @"/" + filename;

                    // imageurl now holds whatever GenerateMainThumb returns; that value is mapped
                    // to disk for the EXIF read and passed to InsertImage.
                    imageurl = ImageCreation.GenerateMainThumb(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), filename, Convert.ToUInt16(hfMainSelectedCategory.Value), int.Parse(lblSelectedDataKey2.Text), ThumbWidth, ThumbHeight);

                    // Resizing happens only when ViewState "loadPic" is "select", using the width
                    // and height strings kept in ViewState. Any result other than "-1" deletes the
                    // original and points lblFileName at the resized name, e.g. "beach.jpg"
                    // becomes "beach_resized.jpg".
                    if ((string)this.ViewState["loadPic"] == "select")
                    {
                        var imgUrl = ImageCreation.ResizeMainImage(PortalSettings.HomeDirectoryMapPath.ToString(), PortalSettings.HomeDirectory.ToString(), filename, Convert.ToUInt16(hfMainSelectedCategory.Value), int.Parse(lblSelectedDataKey2.Text), int.Parse(this.ViewState["imageResizeW"] as string), int.Parse(this.ViewState["imageResizeH"] as string));
                        if (imgUrl != "-1")
                        {
                            File.Delete(Server.MapPath(lblFileName.Text));
                            lblFileName.Text = PortalSettings.HomeDirectory.ToString() + @"/LanraVexGallery/" + hfMainSelectedCategory.Value + @"/" + lblSelectedDataKey2.Text + @"/" + filename.Insert(filename.LastIndexOf('.'), "_resized");
                        }
                    }

                    // Latitude and longitude stay 0 when there is no GPS data, when a value does
                    // not split into exactly three parts, or when anything in the try block
                    // throws, because the empty catch discards the exception.
                    string ExifJson = string.Empty;                    
                    float latitude = 0;
                    float longitude = 0;
                    try
                    {                        
                        ExifJson = LanraVex.Modules.LanraVexGallery.Exif.ExifTagsManipulation.ReadExifData(Server.MapPath(imageurl));
                        var ExifMetaData = Newtonsoft.Json.JsonConvert.DeserializeObject<ExifMetaData>(ExifJson);
                        if (ExifMetaData.GPSLatitude != null && ExifMetaData.GPSLongitude != null)
                        {
                            // Colons and semicolons become commas and the string is then split on
                            // spaces. A value such as "48 51 24" gives degrees 48, minutes 51 and
                            // seconds 24, which are converted together with the N/S or E/W
                            // reference.
                            ExifMetaData.GPSLatitude = ExifMetaData.GPSLatitude.Replace(':', ',').Replace(';', ',');
                            ExifMetaData.GPSLongitude = ExifMetaData.GPSLongitude.Replace(':', ',').Replace(';', ',');

                            string[] latitudeArr = ExifMetaData.GPSLatitude.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            string[] longitudeArr = ExifMetaData.GPSLongitude.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                            if ((latitudeArr.Length == 3) && (longitudeArr.Length == 3))
                            {
                                latitude = MapsManipulation.ConvertDegreeAngleToDouble(double.Parse(latitudeArr[0]), double.Parse(latitudeArr[1]), double.Parse(latitudeArr[2]), ExifMetaData.GPSLatitudeRef);
                                longitude = MapsManipulation.ConvertDegreeAngleToDouble(double.Parse(longitudeArr[0]), double.Parse(longitudeArr[1]), double.Parse(longitudeArr[2]), ExifMetaData.GPSLongitudeRef);
                            }
                        }                        
                    }
                    catch{}

                    string thumbUrl = string.Empty;
                    string imageThumbUrl = string.Empty;
                    string popupthumbUrl = string.Empty;
                    // Title from filename: cut at the last dot, turn underscores and hyphens into
                    // spaces, then apply the case option. For example, "beach_day-01.jpg" with
                    // every option on and ToTitle selected becomes "Beach Day 01".
                    if (cbMultiImageUploadFilenameAsTitle.Checked)
                    {
                        tbMultiImageTitle.Text = filename;
                        if (cbMultiImageUploadRemoveExtenzion.Checked)
                        {
                            if (tbMultiImageTitle.Text.Contains("."))
                            {
                                tbMultiImageTitle.Text = tbMultiImageTitle.Text.Substring(0, tbMultiImageTitle.Text.LastIndexOf("."));
                            }
                        }
                        if (cbMultiImageUploadTitleReplaceUnderscore.Checked)
                        {
                            tbMultiImageTitle.Text = tbMultiImageTitle.Text.Replace("_", " ");
                        }
                        if (cbMultiImageUploadTitleReplaceMinus.Checked)
                        {
                            tbMultiImageTitle.Text = tbMultiImageTitle.Text.Replace("-", " ");
                        }
						
                        if (rblMultiImageUploadFilenameTitleOptions.SelectedValue == "ToUpper")
                        {
                            tbMultiImageTitle.Text = tbMultiImageTitle.Text.ToUpper();
                        }
                        else if (rblMultiImageUploadFilenameTitleOptions.SelectedValue == "ToLower")
                        {
                            tbMultiImageTitle.Text = tbMultiImageTitle.Text.ToLower();
                        }
                        else if (rblMultiImageUploadFilenameTitleOptions.SelectedValue == "ToTitle")
                        {
                            // A fixed en-US culture keeps title casing the same whatever the
                            // request culture is; ToTitleCase leaves words written entirely in
                            // capitals unchanged.
                            TextInfo textInfo = new CultureInfo("en-US", false).TextInfo;
                            tbMultiImageTitle.Text = textInfo.ToTitleCase(tbMultiImageTitle.Text);
                        }
                        else if (rblMultiImageUploadFilenameTitleOptions.SelectedValue == "FirstLetterCap")
                        {
                            // Only the first character is uppercased and the rest is kept as it
                            // is.
                            tbMultiImageTitle.Text = tbMultiImageTitle.Text[0].ToString().ToUpper() + tbMultiImageTitle.Text.Substring(1);
                        }
                    }
                    // Runs after the filename branch, so if both boxes are checked the metadata
                    // title replaces the filename title.
                    if (cbMultiImageUploadTitleUseMetadata.Checked)
                    {
                        tbMultiImageTitle.Text = LanraVex.Modules.LanraVexGallery.Exif.ExifTagsManipulation.GetSelectedExifMetaData(ExifJson, cblMultiImageUploadTitleUseMetadataOptions);
                    }
                    if (cbMultiImageUploadseExifMetadataDescription.Checked)
                    {
                        tbMultiImageDescription.Text = LanraVex.Modules.LanraVexGallery.Exif.ExifTagsManipulation.GetSelectedExifMetaData(ExifJson, cbMultiImageUploadseExifMetadataDescriptionOptions);
                    }

                    // Because this reads lblFileName, it measures the resized file when resizing
                    // succeeded.
                    FileInfo imageFile = new FileInfo(Server.MapPath(lblFileName.Text));
                    long filesize = imageFile.Length;

                    // thumbUrl, imageThumbUrl and popupthumbUrl are still empty at this point.
                    // They are filled as out values by GenerateAllThumbsForImage, which runs after
                    // the insert because it takes the new imageId.
                    int imageId = DataAcess.InsertImage(PortalId, ModuleId, UserId, int.Parse(lblSelectedDataKey2.Text), int.Parse(hfMainSelectedCategory.Value), tbMultiImageTitle.Text, tbMultiImageDescription.Text, lblFileName.Text, imageurl, "Image", imageThumbUrl, popupthumbUrl, "", filext, tbMIImageUrl.Text, this.ViewState["ApproveMedia"] as string, thumbUrl, "", null, filesize, "", latitude, longitude, "");

                    DataAcess.UpdateGalleryLastModified(int.Parse(lblSelectedDataKey2.Text), DateTime.UtcNow);

                    ImageCreation.GenerateAllThumbsForImage(PortalId, ControlPath, int.Parse(lblSelectedDataKey2.Text), imageId, lblFileName.Text, out thumbUrl, out imageThumbUrl, out popupthumbUrl);
                    tbImageTitle.Text = "";
                    tbImageDescription.Text = "";
                    fileuploaded++;
                    // The message is overwritten for each image, so the label shows the state of
                    // the last one; only the exact string "True" selects the approved wording.
                    if ((string)this.ViewState["ApproveMedia"] == "True")
                    {
                        lblMultiImageUploadMessage.Text = Localization.GetString("FileUploaded.Text", this.resourcefile);
                        lblMultiImageUploadMessage.CssClass = "DNNModuleContentSuccess";
                    }
                    else
                    {
                        lblMultiImageUploadMessage.Text = Localization.GetString("FileUploadedUser.Text", this.resourcefile);
                        lblMultiImageUploadMessage.CssClass = "DNNModuleContentSuccess";
                    }
                }
                 
                // Runs for every matched temp file, including rejected extensions, so this user's
                // staged files do not get processed again on the next upload.
                File.Delete(PortalSettings.HomeDirectoryMapPath.ToString() + @"/LanraVexGallery/TempDir/" + f.Name);               
            }
            // Timestamp update and cache refresh run only if at least one image was stored; with
            // no matching temp files, nothing changes.
            if (fileuploaded > 0)
            {
                DataAcess.UpdateGalleryLastModified(int.Parse(lblSelectedDataKey2.Text), DateTime.UtcNow);
                RefreshCachesAfterUpload();
            }
        }
         
        #region ImageUploadCheckbokChanges         
        /// <summary>
        /// Either way, this unchecks the metadata-title option and hides its panel. The manual
        /// title box is shown only while the filename option is unchecked.
        /// </summary>
        protected void cbMultiImageUploadFilenameAsTitle_CheckedChanged(object sender, EventArgs e)
        {
            cbMultiImageUploadTitleUseMetadata.Checked = false;
            MultiDivSIUseExifMetadata.Style["display"] = "none";
            if (cbMultiImageUploadFilenameAsTitle.Checked)
            {
                MIUTitleTextBox.Style["display"] = "none";
                MIUTitleFeomFilename.Style["display"] = "block";
            }
            else
            {
                MIUTitleTextBox.Style["display"] = "block";
                MIUTitleFeomFilename.Style["display"] = "none";
            }
        }
        /// <summary>
        /// Mirrors the filename handler: it unchecks the filename-title option, then shows either
        /// the EXIF options or the manual title box.
        /// </summary>
        protected void cbMultiImageUploadTitleUseMetadata_CheckedChanged(object sender, EventArgs e)
        {
            cbMultiImageUploadFilenameAsTitle.Checked = false;
            MIUTitleFeomFilename.Style["display"] = "none";
            if (cbMultiImageUploadTitleUseMetadata.Checked)
            {
                MIUTitleTextBox.Style["display"] = "none";
                MultiDivSIUseExifMetadata.Style["display"] = "block";
            }
            else
            {
                MIUTitleTextBox.Style["display"] = "block";
                MultiDivSIUseExifMetadata.Style["display"] = "none";
            }
        }
        /// <summary>
        /// The description toggle is independent of the title options and only switches between the
        /// text box and the EXIF choices.
        /// </summary>
        protected void cbMultiImageUploadseExifMetadataDescription_CheckedChanged(object sender, EventArgs e)
        {
            if (cbMultiImageUploadseExifMetadataDescription.Checked)
            {
                DivMIDescriptionTextBox.Style["display"] = "none";
                DivMIUseExifMetadataDescriptionOptions.Style["display"] = "block";
            }
            else
            {
                DivMIDescriptionTextBox.Style["display"] = "block";
                DivMIUseExifMetadataDescriptionOptions.Style["display"] = "none";
            }
        }
        /// <summary>
        /// Same show/hide pattern for the audio upload title, with no linked option to clear.
        /// </summary>
        protected void cbAudioUploadFilenameAsTitle_CheckedChanged(object sender, EventArgs e)
        {
            if (cbAudioUploadFilenameAsTitle.Checked)
            {
                divAUTitleTextBox.Style["display"] = "none";
                divAUFilenameAsTitle.Style["display"] = "block";
            }
            else
            {
                divAUTitleTextBox.Style["display"] = "block";
                divAUFilenameAsTitle.Style["display"] = "none";
            }
        }
        #endregion
    }        
}
