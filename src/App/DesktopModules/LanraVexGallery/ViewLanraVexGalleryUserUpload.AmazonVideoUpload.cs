/*
 * Handles the Amazon, multi-video and audio upload panels of a gallery upload control on a
 * DotNetNuke page. Small event handlers fill thumbnail drop-downs from the control's siteart
 * folder on the first request. Other handlers show or hide title and thumbnail sections by setting
 * inline display styles. The main path is btnAmazonVideoUpload_Click. It checks the category and
 * gallery values, creates the gallery folder, and picks or saves a thumbnail image. It then builds
 * one generated thumbnail per row that DataAcess.GetThumbs returns, optionally derives the title
 * from the URL, stores the entry through DataAcess and reports the result in
 * lblAmazonUploadMessage.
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
using DotNetNuke;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;

using System.Text;

using System.IO;

using Newtonsoft.Json;

/// <summary> 
/// The code behind file for the LanraVexGalleryGallery User Control Module 
/// </summary> 
namespace LanraVex.Modules.LanraVexGallery
{
    /// <summary> 
    /// The ViewLanraVexGalleryUserUpload class is used to manage the content 
    /// </summary> 
    public partial class ViewLanraVexGalleryUserUpload :
        DotNetNuke.Entities.Modules.PortalModuleBase
    {
        /// <summary>
        /// Only "Select" and "Upload" change anything; any other value leaves both sections as they
        /// were.
        /// </summary>
        protected void rblMultiVideoThumbnailSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblMultiVideoThumbnailSelect.SelectedValue == "Select")
            {
                divMultiVUStandardImage.Style["display"] = "inline";
                divMultiVUUploadThumb.Style["display"] = "none";
            }
            if (rblMultiVideoThumbnailSelect.SelectedValue == "Upload")
            {
                divMultiVUStandardImage.Style["display"] = "none";
                divMultiVUUploadThumb.Style["display"] = "inline";
            }
        }
        /// <summary>
        /// Fills the multi-video thumbnail list with the image file names found in siteart, only on
        /// the first request; on postbacks the list is left as is, so the user's selection stands.
        /// </summary>
        protected void ddlMultiVUThumbSelect_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                // If the siteart folder does not exist, GetFiles throws
                // DirectoryNotFoundException, which this handler does not catch.
                DirectoryInfo sfImageList = new DirectoryInfo(Server.MapPath(base.ControlPath) + "siteart");
                FileInfo[] files = sfImageList.GetFiles("*.*");
                ddlMultiVUThumbSelect.Items.Clear();
                foreach (var file in files)
                {
                    // The extension is lower-cased first, so "Logo.PNG" is listed while
                    // "notes.txt" or a file with no extension is skipped; the file name serves as
                    // both text and value.
                    if (file.Extension.ToLower() == ".jpg" || file.Extension.ToLower() == ".gif" ||
                        file.Extension.ToLower() == ".png")
                    {
                        ddlMultiVUThumbSelect.Items.Add(new ListItem(file.Name, file.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Checked hides the manual title box and shows the filename-as-title options; unchecked
        /// does the reverse.
        /// </summary>
        protected void cbMultiVideoUploadFilenameAsTitle_CheckedChanged(object sender, EventArgs e)
        {
            if (cbMultiVideoUploadFilenameAsTitle.Checked == true)
            {
                divMultiVideoTitle.Style["display"] = "none";
                divMultiVUFilenameAsTitle.Style["display"] = "inline";
            }
            else
            {
                divMultiVideoTitle.Style["display"] = "inline";
                divMultiVUFilenameAsTitle.Style["display"] = "none";
            }
        }

        /// <summary>
        /// Same listing as ddlMultiVUThumbSelect_Load, for the Amazon video thumbnail choice; the
        /// selected item's text is later appended to the siteart path as the thumbnail source.
        /// </summary>
        protected void ddlAmazobVideoThumbSelect_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                DirectoryInfo sfImageList = new DirectoryInfo(Server.MapPath(base.ControlPath) + "siteart");
                FileInfo[] files = sfImageList.GetFiles("*.*");
                ddlAmazobVideoThumbSelect.Items.Clear();
                foreach (var file in files)
                {
                    if (file.Extension.ToLower() == ".jpg" || file.Extension.ToLower() == ".gif" ||
                        file.Extension.ToLower() == ".png")
                    {
                        ddlAmazobVideoThumbSelect.Items.Add(new ListItem(file.Name, file.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Adds an externally hosted video, addressed by tbAmazonVideoURL, to the selected gallery.
        /// Every entry is stored with the type "External MP4"; HDType stays "False" unless the
        /// extension check below raises it.
        /// </summary>
        protected void btnAmazonVideoUpload_Click(object sender, EventArgs e)
        {
            string videoType = "External MP4";
            string HDType = "False";
            try
            {
                // This guard runs before anything is written. Both the category value and the
                // gallery key must pass IsNumericFolderName, because they become folder names and
                // are later parsed with int.Parse. When Upload is chosen, an uploaded thumbnail
                // must also pass IsImageFileName. Otherwise a warning is shown and the handler
                // returns.
                if (!IsNumericFolderName(hfMainSelectedCategory.Value) || !IsNumericFolderName(lblSelectedDataKey2.Text)
                    || (rblAmazonVideoThumbnailSelect.SelectedValue == "Upload" && fuAmazonThumbnail.HasFile && !IsImageFileName(Path.GetFileName(fuAmazonThumbnail.FileName))))
                {
                    lblAmazonUploadMessage.Text = Localization.GetString("NoThumbnailFile.Text", base.LocalResourceFile);
                    lblAmazonUploadMessage.CssClass = "sfValidationWarning";
                    return;
                }
                #region Create Subfolder
                // Create Directory
                if (!Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text))
                {
                    // The folder must exist before the uploaded thumbnail is saved into it below;
                    // for example, category 3 and gallery 17 give HomeDirectoryMapPath +
                    // "LanraVexGallery/3/17".
                    Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text);
                }
                #endregion

                #region AudioType
                string extension = System.IO.Path.GetExtension(tbAmazonVideoURL.Text);
                if (extension.ToLower() == ".mp4" || extension.ToLower() == ".wmv" || extension.ToLower() == ".ogg" ||
                    extension.ToLower() == ".flv" || extension.ToLower() == ".webm")
                {
                    #endregion

                    #region HDVideoTest

                    // Only .flv and .mp4 are flagged as HD; .wmv, .ogg and .webm keep "False".
                    if (extension.ToLower() == ".flv" | extension.ToLower() == ".mp4")
                    {
                        HDType = "True";
                    }
                    #endregion

                    #region TestForHeightAndWidth
                    // Blank sizes default to 600 by 600; any other text is kept as typed and is
                    // only used inside the stored size strings.
                    if (tbAmazonVideoWidth.Text == "")
                    {
                        tbAmazonVideoWidth.Text = "600";
                    }
                    if (tbAmazonVideoHeight.Text == "")
                    {
                        tbAmazonVideoHeight.Text = "600";
                    }
                    #endregion

                    // This is the default thumbnail when neither Standard nor Upload is selected.
                    string uploadPath = base.ControlPath + "siteart/galleryVidIcon.png";
                    #region UpdateDefaultThumb
                    if (rblAmazonVideoThumbnailSelect.SelectedValue == "Standard")
                    {
                        uploadPath = base.ControlPath + "siteart/" + ddlAmazobVideoThumbSelect.SelectedItem.Text;
                    }
                    // With Upload chosen but no file posted, the drop-down choice is used instead,
                    // the same as with Standard.
                    if (rblAmazonVideoThumbnailSelect.SelectedValue == "Upload")
                    {
                        if (fuAmazonThumbnail.HasFile)
                        {
                            // Only the file-name part of the posted name is kept, so the image
                            // lands directly in the gallery folder. The file is saved under
                            // HomeDirectoryMapPath, while uploadPath keeps the matching
                            // HomeDirectory virtual path for the Server.MapPath calls below.
                            fuAmazonThumbnail.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + Path.GetFileName(fuAmazonThumbnail.FileName));
                            uploadPath = PortalSettings.HomeDirectory.ToString() + @"LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + Path.GetFileName(fuAmazonThumbnail.FileName);
                        }
                        else
                        {
                            uploadPath = base.ControlPath + "siteart/" + ddlAmazobVideoThumbSelect.SelectedItem.Text;
                        }
                    }
                    #endregion
                    
                    #region SetSFThumbnails

                    // These start from the module defaults and are replaced by each row's width
                    // and height.
                    int newWidth = ThumbWidth;
                    int newHeight = ThumbHeight;

                    DataSet ds = new DataSet();
                    string myThumb = "";

                    //width and height are what you would like the thumb to be. 
                    //Generate the Thumbnails
                    ds = DataAcess.GetThumbs(int.Parse(lblSelectedDataKey2.Text));
                    // Runs one pass per thumbnail definition of the gallery, reading columns by
                    // position: 0 is the id, 2 the name, 3 and 4 the width and height, and 8 and 9
                    // the two crop flags. myThumb is overwritten on every call, so after the loop
                    // it holds the last row's final result; it stays empty when there are no rows.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        int thumbId = int.Parse(dr.ItemArray[0].ToString());



                        newWidth = int.Parse(dr.ItemArray[3].ToString());
                        newHeight = int.Parse(dr.ItemArray[4].ToString());



                        // Each thumbnail is built from the same source image, the mapped
                        // uploadPath, with quality 95 and saveAsFile false.
                        myThumb = ImageCreation.GenerateViewerThumb(PortalSettings.HomeDirectoryMapPath,
                            PortalSettings.HomeDirectory, Server.MapPath(uploadPath),
                            thumbId,    //ID 
                            dr.ItemArray[2].ToString(),    //name
                            newWidth,    //width
                            newHeight,   //height
                            String.Empty, //save as filename 
                            Convert.ToInt32(dr["PortalId"]), //portal id
                            false,  //saveAsFile
                            95);   //resize quality (0 worst, 100 best)

                        // If column 8 is set, the vertical crop result replaces the plain one; if
                        // column 9 is also set, SmartResizeAndCrop runs after it and its result is
                        // the one kept.
                        if ((bool)dr.ItemArray[8] == true)
                        {
                            #region Crop Vertical 
                            myThumb = ImageCreation.CropVerticalImage(PortalSettings.HomeDirectoryMapPath,
                                PortalSettings.HomeDirectory, Server.MapPath(uploadPath),
                                thumbId,    //ID 
                                dr.ItemArray[2].ToString(),    //name
                                newWidth,    //width
                                newHeight,   //height
                                String.Empty, //save as filename 
                                Convert.ToInt32(dr["PortalId"]), //portal id
                                false,  //saveAsFile
                                95);   //resize quality (0 worst, 100 best)
                            #endregion
                        }
                        if ((bool)dr.ItemArray[9] == true)
                        {
                            #region MyCrop 
                            myThumb = ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath,
                                PortalSettings.HomeDirectory, Server.MapPath(uploadPath),
                                thumbId,    //ID 
                                dr.ItemArray[2].ToString(),    //name
                                newWidth,    //width
                                newHeight,   //height
                                String.Empty, //save as filename 
                                Convert.ToInt32(dr["PortalId"]), //portal id
                                false,  //saveAsFile
                                95);   //resize quality (0 worst, 100 best)
                            #endregion
                        }

                    }
                    #endregion
                    #region UpdateTitle
                    if (cbAmazonUploadFilenameAsTitle.Checked == true)
                    {
                        tbAmazonVideoTitle.Text = tbAmazonVideoURL.Text.Substring(tbAmazonVideoURL.Text.LastIndexOf('/') + 1);

                        if ((cbAmazonVideoUploadTitleRemoveExtenzion.Checked) && (tbAmazonVideoTitle.Text.Contains(".") == true))
                        {
                            // The cut is at the last dot, so "a.b.mp4" becomes "a.b".
                            tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.Substring(0, tbAmazonVideoTitle.Text.LastIndexOf("."));
                        }

                        if (cbAmazonVideoUploadTitleReplaceUnderscore.Checked == true)
                        {
                            tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.Replace("_", " ");
                        }

                        if (cbAmazonVideoUploadTitleReplaceMinus.Checked == true)
                        {
                            tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.Replace("-", " ");
                        }

                        // Option 3 upper-cases only the first character and leaves the rest as
                        // typed; because it reads Text[0], an empty title throws and ends in the
                        // catch block. Any other value leaves the case unchanged.
                        if (rblAmazonVideoUploadTitleOptions.SelectedValue == "0")
                        {
                            tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.ToUpper();
                        }
                        else if (rblAmazonVideoUploadTitleOptions.SelectedValue == "1")
                        {
                            tbAmazonVideoTitle.Text = tbAmazonVideoTitle.Text.ToLower();
                        }
                        else if (rblAmazonVideoUploadTitleOptions.SelectedValue == "2")
                        {
                            // ToTitleCase leaves words that are entirely upper case as they are,
                            // so "NASA clip" becomes "NASA Clip".
                            System.Globalization.TextInfo ti =
                                    new System.Globalization.CultureInfo("en-US", false).TextInfo;
                            tbAmazonVideoTitle.Text = ti.ToTitleCase(tbAmazonVideoTitle.Text);
                        }
                        else if (rblAmazonVideoUploadTitleOptions.SelectedValue == "3")
                        {
                            //Captalize Only the First Letter
                            tbAmazonVideoTitle.Text = (tbAmazonVideoTitle.Text[0].ToString()).ToUpper()
                                + tbAmazonVideoTitle.Text.Substring(1);
                        }
                    }
                    #endregion
                    #region getFileSize
                    #endregion
                    #region InsertData
                    DataAcess.InsertVideoAudioMediaDataIntoGallery(PortalId, ModuleId, UserId, int.Parse(lblSelectedDataKey2.Text), int.Parse(hfMainSelectedCategory.Value), tbAmazonVideoTitle.Text, tbAmazonVideoDescription.Text, tbAmazonVideoURL.Text + "WIDTH: " + tbAmazonVideoWidth.Text + " and HEIGHT: " + tbAmazonVideoHeight.Text, uploadPath, videoType, "WIDTH: " + tbAmazonVideoWidth.Text + " and HEIGHT: " + tbAmazonVideoHeight.Text, myThumb, HDType, extension, this.ViewState["ApproveMedia"] as string, "", 0, ""); //add the picture to the database 
                    // Stamps the gallery's last-modified time in UTC after the insert.
                    DataAcess.UpdateGalleryLastModified(int.Parse(lblSelectedDataKey2.Text), DateTime.UtcNow);
                    #endregion
                    #region HTML Change Thumbnail Panel
                    // "True" selects the UploadMultiMediaSuccess message; any other value, null
                    // included, shows the MiltiUploadAVG message instead.
                    if ((this.ViewState["ApproveMedia"] as string) == "True")
                    {
                        lblAmazonUploadMessage.Text = Localization.GetString("UploadMultiMediaSuccess.Text", resourcefile);
                        lblAmazonUploadMessage.CssClass = "sfSuccessMessage";
                    }
                    else
                    {
                        lblAmazonUploadMessage.Text = Localization.GetString("MiltiUploadAVG.Text", resourcefile);
                        lblAmazonUploadMessage.CssClass = "sfSuccessMessage";
                    }

                    // Clears the inputs after success so the next postback starts from an empty
                    // form; the thumbnail and title checkbox settings are kept.
                    tbAmazonVideoDescription.Text = "";
                    tbAmazonVideoURL.Text = "";
                    tbAmazonVideoTitle.Text = "";
                    tbAmazonVideoHeight.Text = "";
                    tbAmazonVideoWidth.Text = "";
                    #endregion
                }

                else
                {
                    // Reached when the URL's extension is none of the five video types; nothing is
                    // inserted, although the gallery folder may already have been created.
                    lblAmazonUploadMessage.Text = Localization.GetString("UploadMultiMediaAudioNotSupported.Text", base.LocalResourceFile);
                    lblAmazonUploadMessage.CssClass = "sfValidationWarning";
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above, including a failed int.Parse, file save or
                // database call, ends here. It is logged through DataAcess.LogException and a
                // generic warning is shown; folders or files already written stay in place.
                lblAmazonUploadMessage.Text = Localization.GetString("GenericError.Text", base.LocalResourceFile);
                lblAmazonUploadMessage.CssClass = "sfValidationWarning";
                DataAcess.LogException(ex, "btnAmazonVideoUpload_Click", UserId, PortalSettings);
            }
        }

        /// <summary>
        /// Same show/hide toggle as cbMultiVideoUploadFilenameAsTitle_CheckedChanged, for the
        /// Amazon video title section.
        /// </summary>
        protected void cbAmazonUploadFilenameAsTitle_CheckedChanged(object sender, EventArgs e)
        {
            if (cbAmazonUploadFilenameAsTitle.Checked == true)
            {
                divAmazonVideoTitle.Style["display"] = "none";
                divAmazonFilenameAsTitle.Style["display"] = "inline";
            }
            else
            {
                divAmazonVideoTitle.Style["display"] = "inline";
                divAmazonFilenameAsTitle.Style["display"] = "none";
            }
        }

        /// <summary>
        /// "Standard" shows the siteart drop-down and "Upload" the file input; these are the same
        /// values the upload handler checks.
        /// </summary>
        protected void rblAmazonVideoThumbnailSelect_SelectedIndexChanged(object sender, EventArgs e)
        {

            if (rblAmazonVideoThumbnailSelect.SelectedValue == "Standard")
            {
                divAmazonStandardImage.Style["display"] = "inline";
                divAmazonUploadThumb.Style["display"] = "none";
            }
            if (rblAmazonVideoThumbnailSelect.SelectedValue == "Upload")
            {
                divAmazonStandardImage.Style["display"] = "none";
                divAmazonUploadThumb.Style["display"] = "inline";
            }
        }



        protected void btnAmazonAudioUpload_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Fills the Amazon audio thumbnail list from siteart in the same way as the video lists,
        /// on the first request only.
        /// </summary>
        protected void ddlAmazobAudioThumbSelect_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                DirectoryInfo sfImageList = new DirectoryInfo(Server.MapPath(base.ControlPath) + "siteart");
                FileInfo[] files = sfImageList.GetFiles("*.*");
                ddlAmazobAudioThumbSelect.Items.Clear();
                foreach (var file in files)
                {
                    if (file.Extension.ToLower() == ".jpg" || file.Extension.ToLower() == ".gif" ||
                        file.Extension.ToLower() == ".png")
                    {
                        ddlAmazobAudioThumbSelect.Items.Add(new ListItem(file.Name, file.Name));
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the audio title box against the filename-as-title options, as the video handlers
        /// do.
        /// </summary>
        protected void cbAmazonAudioUploadFilenameAsTitle_CheckedChanged(object sender, EventArgs e)
        {
            if (cbAmazonAudioUploadFilenameAsTitle.Checked == true)
            {
                divAmazonAudioTitle.Style["display"] = "none";
                divAmazonAudioFilenameAsTitle.Style["display"] = "inline";
            }
            else
            {
                divAmazonAudioTitle.Style["display"] = "inline";
                divAmazonAudioFilenameAsTitle.Style["display"] = "none";
            }
        }
    }
}
