/*
 * Handlers for the user-upload view that register remotely hosted media in a gallery. The audio
 * handler accepts an .mp3 URL, picks a thumbnail source image, renders thumbnails for the
 * gallery's thumbnail settings, optionally builds a title from the URL and inserts a media record.
 * The single video handler posts the chosen file and the stored API key as a multipart form to
 * WistiaUploadUrl, then hands the parsed reply to WistiaUpload. The multi handler instead reads a
 * JSON list of replies from a hidden field and passes each one to WistiaUpload. The upload
 * handlers first check the category (hfMainSelectedCategory) and gallery (lblSelectedDataKey2)
 * with IsNumericFolderName and build the folder path LanraVexGallery/{category}/{gallery} from
 * them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Localization;
using Newtonsoft.Json;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class ViewLanraVexGalleryUserUpload : PortalModuleBase
    {
        #region Button AmazonUpload Audio Stuff


        /// <summary>
        /// Registers an audio URL as a gallery item: validate inputs, ensure the gallery folder
        /// exists, pick a thumbnail image, render the gallery's thumbnails, shape the title, insert
        /// the record, then report and clear the form.
        /// </summary>
        protected void btnAmazonUploadAudio_Click(object sender, EventArgs e)
        {
            try
            {
                string _ThumbnailFileName = "";
                // Rejects non-numeric folder parts before they reach any path, and an uploaded
                // thumbnail whose name fails IsImageFileName; "Upload" with no file posted passes
                // here and falls back to the dropdown image further down.
                if (!IsNumericFolderName(hfMainSelectedCategory.Value) || !IsNumericFolderName(lblSelectedDataKey2.Text)
                    || (rblAmazonAudioThumbnailSelect.SelectedValue == "Upload" && fuAmazonAudioThumbnail.HasFile && !IsImageFileName(Path.GetFileName(fuAmazonAudioThumbnail.FileName))))
                {
                    lblAmazonAudioUploadMessage.Text = Localization.GetString("NoThumbnailFile.Text", LocalResourceFile);
                    lblAmazonAudioUploadMessage.CssClass = "Error";
                    return;
                }

                if (!System.IO.Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "LanraVexGallery/" +
                    hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text))
                {
                    System.IO.Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() +
                                                        "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" +
                                                        lblSelectedDataKey2.Text);
                }

                string fileExtension = Path.GetExtension(tbAmazonAudioURL.Text);

                if (fileExtension.ToLower() == ".mp3")
                {
                    // Default source image; it stays in effect only when the radio list holds
                    // neither "Standard" nor "Upload".
                    _ThumbnailFileName = ControlPath + "images/audioicon.png";
                    // The audio URL itself is kept as the media source and is passed twice to the
                    // insert below.
                    string _ThumbnailAddSource = tbAmazonAudioURL.Text;

                    if (rblAmazonAudioThumbnailSelect.SelectedValue == "Standard")
                    {
                        _ThumbnailFileName = ControlPath + "siteart/" +
                                             ddlAmazobAudioThumbSelect.SelectedItem.Text;
                    }


                    if (rblAmazonAudioThumbnailSelect.SelectedValue == "Upload")
                    {
                        if (fuAmazonAudioThumbnail.HasFile)
                        {
                            // Path.GetFileName drops any client-side directory part, so the file
                            // lands directly in the gallery folder.
                            fuAmazonAudioThumbnail.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() +
                                                          "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" +
                                                          lblSelectedDataKey2.Text + "/" + Path.GetFileName(fuAmazonAudioThumbnail.FileName));
                            // Stores the web-relative form of the saved file, so Server.MapPath in
                            // the thumbnail loop can resolve it back to the physical file.
                            _ThumbnailFileName = PortalSettings.HomeDirectory.ToString() + "LanraVexGallery/" +
                                                 hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" +
                                                 Path.GetFileName(fuAmazonAudioThumbnail.FileName);
                        }
                        else //If no upload use default audio icon image
                        {
                            // With "Upload" chosen but no file posted, the stock image picked in
                            // the dropdown is used.
                            _ThumbnailFileName = ControlPath + "siteart/" +
                                                 ddlAmazobAudioThumbSelect.SelectedItem.Text;
                        }
                    }

                    // Module defaults that each thumbnail row overwrites; if the gallery has no
                    // rows, thumbnailPath stays empty and is stored that way.
                    int thumbWidth = ThumbWidth;
                    int thumbHeight = ThumbHeight;
                    string thumbnailPath = "";
                    // Each row is one thumbnail setting for the gallery, read by position: column
                    // 0 is the id, 2 is passed as a name, 3 and 4 give width and height, and 8 and
                    // 9 are flags.
                    DataSet thumbs = DataAcess.GetThumbs(int.Parse(lblSelectedDataKey2.Text));
                    foreach (DataRow thumb in thumbs.Tables[0].Rows)
                    {
                        int thumbId = int.Parse(thumb.ItemArray[0].ToString());
                        thumbWidth = int.Parse(thumb.ItemArray[3].ToString());
                        thumbHeight = int.Parse(thumb.ItemArray[4].ToString());
                        // Every row first gets a plain viewer thumb; a set flag in column 8 or 9
                        // renders again with CropVerticalImage or SmartResizeAndCrop, and the
                        // later call's path replaces the earlier one.
                        thumbnailPath = ImageCreation.GenerateViewerThumb(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory,
                            Server.MapPath(_ThumbnailFileName), thumbId, thumb.ItemArray[2].ToString(), thumbWidth, thumbHeight, "",
                            Convert.ToInt32(thumb["PortalId"]), false, 95);
                        if ((bool)thumb.ItemArray[8])
                        {
                            thumbnailPath = ImageCreation.CropVerticalImage(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory,
                                Server.MapPath(_ThumbnailFileName), thumbId, thumb.ItemArray[2].ToString(), thumbWidth, thumbHeight, "",
                                Convert.ToInt32(thumb["PortalId"]), false, 95);
                        }
                        if ((bool)thumb.ItemArray[9])
                        {
                            thumbnailPath = ImageCreation.SmartResizeAndCrop(PortalSettings.HomeDirectoryMapPath, PortalSettings.HomeDirectory,
                                Server.MapPath(_ThumbnailFileName), thumbId, thumb.ItemArray[2].ToString(), thumbWidth, thumbHeight, "",
                                Convert.ToInt32(thumb["PortalId"]), false, 95);
                        }
                    }

                    // Builds the title from the last URL segment. Example: ".../my_song-live.mp3"
                    // becomes "my_song-live.mp3", then "my_song-live" without extension, "my song
                    // live" after both replacements, and "My Song Live" with the "Title" option.
                    if (cbAmazonAudioUploadFilenameAsTitle.Checked)
                    {
                        tbAmazonAudioTitle.Text = tbAmazonAudioURL.Text.Substring(tbAmazonAudioURL.Text.LastIndexOf('/') + 1);
                        // LastIndexOf keeps earlier dots, so "a.b.mp3" becomes "a.b".
                        if (cbAmazonAudioUploadTitleRemoveExtenzion.Checked && tbAmazonAudioTitle.Text.Contains("."))
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.Substring(0,
                                                                                        tbAmazonAudioTitle.Text.
                                                                                            LastIndexOf("."));
                        }

                        if (cbAmazonAudioUploadTitleReplaceUnderscore.Checked)
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.Replace("_", " ");
                        }

                        if (cbAmazonAudioUploadTitleReplaceMinus.Checked)
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.Replace("-", " ");
                        }

                        if (rblAmazonAudioUploadTitleOptions.SelectedValue == "Up")
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.ToUpper();
                        }
                        else if (rblAmazonAudioUploadTitleOptions.SelectedValue == "Low")
                        {
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text.ToLower();
                        }
                        else if (rblAmazonAudioUploadTitleOptions.SelectedValue == "Title")
                        {
                            // A fixed en-US culture makes casing independent of the server
                            // culture; ToTitleCase leaves words that are entirely uppercase as
                            // they are.
                            TextInfo myTI = new CultureInfo("en-US", false).TextInfo;
                            tbAmazonAudioTitle.Text = myTI.ToTitleCase(tbAmazonAudioTitle.Text);
                        }
                        else if (rblAmazonAudioUploadTitleOptions.SelectedValue == "FCap")
                        {
                            // Only the first character is raised; an empty title makes Text[0]
                            // throw, and the outer catch then reports UploadError.
                            tbAmazonAudioTitle.Text = tbAmazonAudioTitle.Text[0].ToString().ToUpper() +
                                                      tbAmazonAudioTitle.Text.Substring(1);
                        }
                    }

                    // ViewState["ApproveMedia"] is read with "as string", so a missing or
                    // non-string value is passed as null.
                    DataAcess.InsertVideoAudioMediaDataIntoGallery(PortalId, ModuleId, UserId, int.Parse(lblSelectedDataKey2.Text), int.Parse(hfMainSelectedCategory.Value),
                        tbAmazonAudioTitle.Text, tbAmazonAudioDescription.Text, _ThumbnailAddSource, _ThumbnailFileName, "", _ThumbnailAddSource,
                        thumbnailPath, "", fileExtension,
                        ViewState["ApproveMedia"] as string, "", 0, "");

                    // Marks the gallery as changed, using UTC time.
                    DataAcess.UpdateGalleryLastModified(int.Parse(lblSelectedDataKey2.Text), DateTime.UtcNow);

                    // The approval setting only chooses which success text is shown; both branches
                    // use the success style.
                    if (ViewState["ApproveMedia"] as string == "True")
                    {
                        lblAmazonAudioUploadMessage.Text = Localization.GetString("UploadSuccessful.Text",
                                                                                  resourcefile);
                        lblAmazonAudioUploadMessage.CssClass = "success";
                    }
                    else
                    {
                        lblAmazonAudioUploadMessage.Text = Localization.GetString("UploadFileReplaceSuccessful.Text",
                                                                                  resourcefile);
                        lblAmazonAudioUploadMessage.CssClass = "success";
                    }

                    // Clears the entry fields for the next item; the thumbnail choices are left as
                    // they were.
                    tbAmazonAudioDescription.Text = "";
                    tbAmazonAudioURL.Text = "";
                    tbAmazonAudioTitle.Text = "";
                }
                else
                {
                    // A non-.mp3 URL stores nothing, though the gallery folder may already have
                    // been created above.
                    lblAmazonAudioUploadMessage.Text = Localization.GetString("NotMP3File.Text", LocalResourceFile);
                    lblAmazonAudioUploadMessage.CssClass = "Error";
                }
            }
            catch (Exception ex)
            {
                // Any failure in the steps above ends here with a generic message and is logged
                // under this handler's name.
                lblAmazonAudioUploadMessage.Text = Localization.GetString("UploadError.Text", LocalResourceFile);
                lblAmazonAudioUploadMessage.CssClass = "Error";
                DataAcess.LogException(ex, "btnAmazonUploadAudio_Click", UserId, PortalSettings);
            }
        }


        #endregion

        #region Drop Downs

        /// <summary>
        /// The two named sources show the dimension inputs instead of the embed code box; any other
        /// value shows the embed code box.
        /// </summary>
        protected void rblEmbedVideoSourceSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (rblEmbedVideoSourceSelect.SelectedValue == "Youtube video" ||
                rblEmbedVideoSourceSelect.SelectedValue == "Vimeo Video")
            {
                trEnterEmbedCodeRow.Visible = false;
                trEmbedVideoDimensions.Visible = true;
            }
            else
            {
                trEmbedVideoDimensions.Visible = false;
                trEnterEmbedCodeRow.Visible = true;
            }
        }

        protected void ddlWistiaVideoThumbSelect_Load(object sender, EventArgs e)
        {
            // The list is filled only on the first request and relies on view state to keep its
            // items across postbacks.
            if (!IsPostBack)
            {
                DirectoryInfo directory = new DirectoryInfo(Server.MapPath(ControlPath) + "html5gallery/images/thumbs");

                // Only .png, .jpg and .gif files, matched case-insensitively, are listed, with the
                // file name used as both text and value.
                FileInfo[] files = directory.GetFiles("*.*");
                ddlWistiaVideoThumbSelect.Items.Clear();

                foreach (FileInfo file in files)
                {
                    if (file.Extension.ToLower() == ".png" || file.Extension.ToLower() == ".jpg" ||
                        file.Extension.ToLower() == ".gif")
                    {
                        ddlWistiaVideoThumbSelect.Items.Add(new ListItem(file.Name, file.Name));
                    }
                }
            }
        }
        #endregion

        #region RadioButtons
        protected void rblWistiaVideoThumbnail_SelectedIndexChanged(object sender, EventArgs e)
        {
            // "Auto" shows both the stock and upload choices; a value other than the three listed
            // leaves the current styles unchanged.
            if (rblWistiaVideoThumbnail.SelectedValue == "Auto")
            {
                divWistiaStandardThumbnail.Style["display"] = "block";
                divWistiaUploadThumbnail.Style["display"] = "block";
            }
            else if (rblWistiaVideoThumbnail.SelectedValue == "Standard")
            {
                divWistiaStandardThumbnail.Style["display"] = "block";
                divWistiaUploadThumbnail.Style["display"] = "none";
            }
            else if (rblWistiaVideoThumbnail.SelectedValue == "Upload")
            {
                divWistiaStandardThumbnail.Style["display"] = "none";
                divWistiaUploadThumbnail.Style["display"] = "block";
            }
        }
        #endregion

        #region Buttons
        /// <summary>
        /// Sends one posted video file to the configured endpoint and registers it through
        /// WistiaUpload when the reply's type is "upload".
        /// </summary>
        protected void btnWistiaSingleUpload_Click(object sender, EventArgs e)
        {
            if (!IsNumericFolderName(hfMainSelectedCategory.Value) || !IsNumericFolderName(lblSelectedDataKey2.Text))
            {
                lblWistiaUploadMessage.Text = Localization.GetString("NoFileFound.Text", LocalResourceFile);
                lblWistiaUploadMessage.CssClass = "Error";
                return;
            }
            if (fuWistiaVideoFileInput.HasFile)
            {
                // CreateDirectory does nothing when the folder already exists, so no Exists check
                // is needed here.
                System.IO.Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath + "LanraVexGallery/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text);
                var moduleSettingsController = new PortalSettingsController();
                var galleryPortalSettings = moduleSettingsController.LoadSettings(PortalId);
                // With an empty API key the handler ends without sending anything or showing a
                // message.
                if (!string.IsNullOrEmpty(galleryPortalSettings.WistiaAPIKey))
                {

                    // The boundary is made from the current tick count in hex and must match the
                    // one declared in ContentType below.
                    var boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

                    // The form holds two parts, api_password and file; the file part's headers end
                    // with a blank line, after which the raw file bytes follow.
                    var sb = new StringBuilder();
                    sb.Append("--" + boundary + "\r\n");
                    sb.Append("Content-Disposition: form-data; name=\"api_password\"\r\n\r\n");
                    sb.Append(galleryPortalSettings.WistiaAPIKey);
                    sb.Append("\r\n--" + boundary + "\r\n");
                    sb.AppendFormat("Content-Disposition: form-data; name=\"file\"; filename=\"{0}\"\r\n", fuWistiaVideoFileInput.PostedFile.FileName);
                    sb.Append("Content-Type: \"application/octet-stream\"\r\n");
                    sb.Append("\r\n");
                    // The whole body, file included, is buffered in memory so its exact length is
                    // known before the request is opened.
                    byte[] postData = null;
                    using (var memStream = new MemoryStream())
                    {
                        var tmp = Encoding.UTF8.GetBytes(sb.ToString());
                        memStream.Write(tmp, 0, tmp.Length);
                        using (Stream stream = fuWistiaVideoFileInput.PostedFile.InputStream)
                        {
                            var buffer = new byte[1024];
                            int bytesRead;
                            // Copies the upload in 1024-byte blocks until Read returns 0.
                            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) != 0)
                            {
                                memStream.Write(buffer, 0, bytesRead);
                            }
                        }
                        // The closing boundary ends with "--", which marks the last part of the
                        // form.
                        tmp = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--");
                        memStream.Write(tmp, 0, tmp.Length);
                        postData = memStream.ToArray();
                    }

                    // ServicePointManager is process-wide, so this turns off the 100-continue
                    // handshake for every later request in the application, not only this one.
                    ServicePointManager.Expect100Continue = false;


                    Uri address = new Uri(galleryPortalSettings.WistiaUploadUrl);

                    var request = (HttpWebRequest)WebRequest.Create(address);

                    request.Method = "POST";
                    request.Expect = string.Empty;
                    request.Headers.Clear();
                    request.ContentType = "multipart/form-data; boundary=" + boundary;
                    // ContentLength must equal the buffered body size exactly, or the request
                    // stream rejects the write.
                    request.ContentLength = postData.Length;

                    //Send the file to Wistia
                    Stream requestStream = request.GetRequestStream();

                    requestStream.Write(postData, 0, postData.Length);
                    requestStream.Flush();
                    requestStream.Close();

                    //Get our Response
                    WebResponse response = request.GetResponse();

                    Stream responseStream = response.GetResponseStream();
                    StreamReader reader = new StreamReader(responseStream);
                    // A non-success status surfaces from GetResponse as a WebException, which this
                    // method does not catch.
                    var responsefromserver = (reader.ReadToEnd());
                    reader.Close();
                    response.Close();
                    // The JSON reply is mapped onto WistiaUploadResult, whose type field decides
                    // the outcome.
                    var result = JsonConvert.DeserializeObject<WistiaUploadResult>(responsefromserver);

                    //Outcomes
                    if (result.type.ToLowerInvariant() == "upload")
                    {
                        // The client's file name replaces the one in the reply before the result
                        // is registered.
                        result.filename = fuWistiaVideoFileInput.FileName;
                        WistiaUpload(result);
                    }
                    else //Throw an error
                    {
                        // Any reply type other than "upload" only shows an error; nothing is
                        // stored.
                        lblWistiaUploadMessage.Text = Localization.GetString("NotXMLorJsonFeed.Text",
                                                                             LocalResourceFile);
                        lblWistiaUploadMessage.CssClass = "Error";
                    }
                }
            }
            else
            {
                lblWistiaUploadMessage.Text = Localization.GetString("NoFileFound.Text", LocalResourceFile);
                lblWistiaUploadMessage.CssClass = "Error";
            }
        }
        #endregion Buttons

        /// <summary>
        /// Registers videos already uploaded on the client, whose replies were collected as a JSON
        /// array in hfWistiaUploadedVideos.
        /// </summary>
        protected void WistiaMultiVideoUpload(object sender, EventArgs e)
        {
            if (!IsNumericFolderName(hfMainSelectedCategory.Value) || !IsNumericFolderName(lblSelectedDataKey2.Text))
            {
                lblWistiaUploadMessage.Text = Localization.GetString("NoFileFound.Text", LocalResourceFile);
                lblWistiaUploadMessage.CssClass = "Error";
                return;
            }
            if (!System.IO.Directory.Exists(PortalSettings.HomeDirectoryMapPath + "LanraVexGallery/" +
                                            hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text))
            {
                System.IO.Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath + "LanraVexGallery/" +
                                                    hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text);
            }

            //Deserialize the data in the hidden field
            if (!string.IsNullOrEmpty(hfWistiaUploadedVideos.Value))
            {
                // An empty hidden field skips all work; otherwise each result is passed to
                // WistiaUpload in array order, keeping the filename from the JSON.
                var results =
                    JsonConvert.DeserializeObject<List<WistiaUploadResult>>(hfWistiaUploadedVideos.Value);
                foreach (var result in results)
                {
                    WistiaUpload(result);
                }
            }
        }
    }
}
