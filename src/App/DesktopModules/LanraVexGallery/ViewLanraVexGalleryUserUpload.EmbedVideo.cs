/*
 * Handles the gallery's add-embedded-video button. It checks the target category and gallery
 * folder names, turns a pasted URL or embed snippet into stored embed markup, and gets a thumbnail
 * image. It then renders the gallery's configured thumbnail sizes from that image and records the
 * item through DataAcess.InsertEmbed. The chosen source (YouTube, Vimeo, Interview or Other)
 * decides how the markup is built or parsed, and the thumbnail option decides whether the image is
 * an upload, a placeholder copied from the module folder, or a download from the video host. Three
 * locals, thumbpath, videoTitle and videoEmbedType, are filled along the way and passed to the
 * insert, while several form boxes are rewritten before they are saved.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Services.Localization;
using DotNetNuke.Entities.Profile;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;

using System.Net;
using System.Xml;
using System.Xml.XPath;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



namespace LanraVex.Modules.LanraVexGallery
{
    public partial class ViewLanraVexGalleryUserUpload : DotNetNuke.Entities.Modules.PortalModuleBase
    {
        /// <summary>
        /// Runs on the add-embed postback. Every outcome is reported through lblEVUploadMessage.
        /// The early returns inside the try skip the field clearing at the end, so the user keeps
        /// what was typed. The else branches that only set a message fall through and clear the
        /// fields.
        /// </summary>
        protected void btnAddEmbedFlash_Click(object sender, EventArgs e)
        {
            // Ends up as the site-relative image path passed to the insert. It starts empty and is
            // overwritten by whichever branch last picks an image.
            string thumbpath = "";
            // Stored as its own column. Depending on the branch it becomes a file name such as
            // "play.jpg", an empty string for uploads, a rewritten player URL for Vimeo, or the
            // return value of the last thumbnail generator call.
            string videoTitle = "";
            // Stays empty when the selected source matches none of the four handled values, and
            // the empty value is what gets stored then.
            string videoEmbedType = "";
            try
            {
                // Clears any message from an earlier postback so only this attempt's outcome
                // shows.
                lblEVUploadMessage.Visible = true;
                lblEVUploadMessage.Text = "";
                // The category and gallery values become folder names below, and an uploaded
                // thumbnail's name becomes a file name, so all three are checked before any path
                // is built. The file name is checked only when a file was actually posted.
                if (!IsNumericFolderName(hfMainSelectedCategory.Value) || !IsNumericFolderName(lblSelectedDataKey2.Text)
                    || (fuEmbedAddThumb.HasFile && !IsImageFileName(Path.GetFileName(fuEmbedAddThumb.FileName))))
                {
                    lblEVUploadMessage.Text = Localization.GetString("EVUploadMessage.Text", this.LocalResourceFile);
                    return;
                }
                // The target folder is HomeDirectoryMapPath plus
                // "userupload/<category>/<gallery>". Every SaveAs and DownloadFile below writes
                // into it, so it must exist first. CreateDirectory also creates missing parents
                // such as userupload itself.
                if (Directory.Exists(PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text) == false)
                {
                    Directory.CreateDirectory(PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text);
                }
                // SelectedIndex -1 means no source option was chosen, and that case only shows the
                // EmbedTypeSelect text.
                if (rblEmbedVideoSourceSelect.SelectedIndex != -1)
                {
                    string videoEmbedCode;
                    string videoEmbedCodeText;
                    // Prefix for the generated YouTube and Vimeo markup: a videoWrapper div
                    // holding the entered title, or "Blank" when the title box is empty, followed
                    // by a line break.
                    videoEmbedCode = "<div class=" + "\"videoWrapper\"" + ">" + ((string.IsNullOrEmpty(tbFlashEmbedTitle.Text)) ? "Blank" : tbFlashEmbedTitle.Text) + "</div> <br/>";
                    // By default the stored markup is the user's pasted text. The YouTube and
                    // Vimeo branches replace it with the iframe they build.
                    videoEmbedCodeText = tbVideoEmbedCode.Text; //Embed Code saved in database 
                    // YouTube and Vimeo build their markup from the URL box, so they pass even
                    // with an empty code box. Interview and Other need a pasted snippet longer
                    // than 20 characters; otherwise the EVUploadMessage text is shown by the
                    // matching else near the end.
                    if ((tbVideoEmbedCode.Text.Length > 20) || (rblEmbedVideoSourceSelect.SelectedValue == "Youtube video")|| (rblEmbedVideoSourceSelect.SelectedValue == "Vimeo Video"))
                    {
                        //code for selecting Thumb Image              
                        if (this.ddlVUEVSelectThumbnail.SelectedIndex != -1)
                        {
                            // Path of the placeholder image chosen in the dropdown, under the
                            // module's ControlPath. It stays the thumbnail when no later branch
                            // replaces thumbpath, for example when the thumbnail option matches
                            // none of the handled values.
                            thumbpath = this.ControlPath + "RalbetroIncludes/placeholders/" + this.ddlVUEVSelectThumbnail.SelectedItem.Text;
                        }

                        // The URL must contain youtu.be or youtube.com. Any other text gets the
                        // EmbedErrorMsg text and returns before anything is saved.
                        if (rblEmbedVideoSourceSelect.SelectedValue == "Youtube video")
                        {
                            if (tbEmbedVideoURL.Text.Contains("youtu.be") || tbEmbedVideoURL.Text.Contains("youtube.com"))
                            {
                                string VideoEmbedID = "";
                                if (tbEmbedVideoURL.Text.Contains("youtu.be"))
                                {
                                    VideoEmbedID = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.IndexOf("youtu.be") + 9);
                                    if (VideoEmbedID.Contains("?"))
                                    {
                                        VideoEmbedID = VideoEmbedID.Substring(0, VideoEmbedID.IndexOf("?"));
                                    }
                                }
                                else if (tbEmbedVideoURL.Text.Contains("youtube.com"))
                                {
                                    VideoEmbedID = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.IndexOf("youtube.com") + 20);
                                    if (VideoEmbedID.Contains("?"))
                                    {
                                        VideoEmbedID = VideoEmbedID.Substring(0, VideoEmbedID.IndexOf("?"));
                                    }
                                    // The "?" cut runs before the "&" cut, so both a trailing
                                    // query and extra parameters are removed.
                                    if (VideoEmbedID.Contains("&"))
                                    {
                                        VideoEmbedID = VideoEmbedID.Substring(0, VideoEmbedID.IndexOf("&"));
                                    }
                                }

                                tbVideoEmbedCode.Text = videoEmbedCode + "<iframe width=" + "\"" + HttpUtility.HtmlAttributeEncode(tbEmbedVideoWidth.Text) + "\"" + "height=" + "\"" + HttpUtility.HtmlAttributeEncode(tbEmbedVideoHeight.Text) + "\"" + "src=" + "\"" + "https://www.youtube.com/" + "embed/" + VideoEmbedID + "" + "?rel=0" + "\"" + "frameborder=" + "\"" + "0" + "\"" + "allowfullscreen></iframe>";

                                if (!tbVideoEmbedCode.Text.Contains("<div class=" + "\"videoWrapper\"" + ">"))
                                {
                                    tbVideoEmbedCode.Text = tbVideoEmbedCode.Text.Insert(tbVideoEmbedCode.Text.IndexOf(">") + 7, ">");
                                    tbVideoEmbedCode.Text = tbVideoEmbedCode.Text.Insert(tbVideoEmbedCode.Text.IndexOf("<iframe"), "<div class=" + "\"videoWrapper\"" + ">");
                                }

                                // From here on, the stored markup is the generated iframe rather
                                // than anything the user pasted.
                                videoEmbedType = "Youtube video";
                                videoEmbedCodeText = tbVideoEmbedCode.Text;

                                // The custom image option requires a posted file. Without one, the
                                // method returns with the EVUploadMessage text and nothing is
                                // inserted. The same file is saved again to the same path by the
                                // upload block after the source branches.
                                if (rblEmbedVideoThumbnail.SelectedValue == "useCustomImage")
                                {
                                    if (fuEmbedAddThumb.HasFile)
                                    {
                                        videoTitle = "";
                                        fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName);
                                        thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName;
                                    }
                                    else
                                    {
                                        lblEVUploadMessage.Text = Localization.GetString("EVUploadMessage.Text", this.LocalResourceFile);
                                        return;
                                    }
                                }
                                else if (rblEmbedVideoThumbnail.SelectedValue == "useDownloadImage")
                                {
                                    // The placeholder option copies the chosen dropdown image into
                                    // the gallery folder. The last four characters of its name are
                                    // replaced by ".jpg", so "play.png" becomes "play.jpg". A name
                                    // shorter than four characters makes Substring throw into the
                                    // outer catch.
                                    WebClient wc = new WebClient();
                                    videoTitle = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                    string MediaPathAdd = this.ControlPath + "RalbetroIncludes/placeholders/" + ddlVUEVSelectThumbnail.SelectedItem.Text;
                                    string GalleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                    thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                    // Server.MapPath turns the placeholder into a local path,
                                    // which WebClient reads as a file address, so this copies the
                                    // file into the gallery folder.
                                    wc.DownloadFile(Server.MapPath(MediaPathAdd), GalleryFilePath);
                                    wc.Dispose();
                                    videoEmbedType = "Youtube video";
                                    // videoTitle is stored with the .jpg extension, matching the
                                    // copied file's name.
                                    videoTitle = videoTitle + ".jpg";
                                }
                                else if (rblEmbedVideoThumbnail.SelectedValue == "useYoutubeThumb")
                                {
                                    if (tbVideoEmbedCode.Text.Contains("<div class=" + "\"videoWrapper\"" + ">"))
                                    {
                                        try
                                        {
                                            videoTitle = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("//") + 2);
                                            if (videoTitle.Contains("?"))
                                            {
                                                VideoEmbedID = videoTitle.Remove(videoTitle.IndexOf("?"));
                                            }
                                            else
                                            {
                                                // Without a "?", the id ends at the next double
                                                // quote instead.
                                                VideoEmbedID = videoTitle.Remove(videoTitle.IndexOf("\""));
                                            }

                                            videoTitle = VideoEmbedID.Substring(VideoEmbedID.LastIndexOf("/") + 1);
                                            VideoEmbedID = VideoEmbedID.Replace("http://", "http://img.youtube.com/vi/");
                                            VideoEmbedID = VideoEmbedID.Replace("https://", "http://img.youtube.com/vi/");
                                            VideoEmbedID = VideoEmbedID.Replace("www.youtube.com/embed", "http://img.youtube.com/vi");

                                            VideoEmbedID = VideoEmbedID + "/0.jpg";
                                            string GalleryFilePathYouTube = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                            // The local file is named after the video id, for
                                            // example abc123.jpg, and thumbpath holds its
                                            // site-relative form.
                                            thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";

                                            try
                                            {
                                                WebClient wb = new WebClient();
                                                // thumbpath is mapped back to disk, so the
                                                // downloaded image lands exactly where thumbpath
                                                // points.
                                                wb.DownloadFile(VideoEmbedID, HostingEnvironment.MapPath(thumbpath));
                                                wb.Dispose();
                                            }
                                            catch (Exception ex)
                                            {
                                                // If the 0.jpg image cannot be downloaded, the same
                                                // address with 1.jpg is tried. A failure there
                                                // leaves this try for the placeholder fallback
                                                // below.
                                                String VideoEmbedIDnew1 = VideoEmbedID.Replace("/0.jpg", "/1.jpg");
                                                WebClient wb1 = new WebClient();
                                                wb1.DownloadFile(VideoEmbedIDnew1, HostingEnvironment.MapPath(thumbpath));
                                                wb1.Dispose();
                                            }

                                        }
                                        catch
                                        {
                                            // Any failure in parsing or in both downloads falls
                                            // back to copying the dropdown placeholder, just as
                                            // the placeholder option does. If this also throws,
                                            // for example when nothing is selected in the
                                            // dropdown, the outer catch reports a generic error.
                                            WebClient wc = new WebClient();
                                            videoTitle = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                            string MediaPathAdd = this.ControlPath + "RalbetroIncludes/placeholders/" + ddlVUEVSelectThumbnail.SelectedItem.Text;
                                            string GalleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                            thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                            wc.DownloadFile(Server.MapPath(MediaPathAdd), GalleryFilePath);
                                            wc.Dispose();
                                            videoEmbedType = "Youtube video";
                                            videoTitle = videoTitle + ".jpg";

                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            //for youtube iframe -->
                                            videoTitle = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("//") + 5);
                                            // Handles text without the wrapper div. It takes the
                                            // text five characters past the first "//" and cuts it
                                            // at the first "&". When there is no "&", IndexOf
                                            // returns -1 and Remove throws, which sends control to
                                            // the placeholder fallback below.
                                            VideoEmbedID = videoTitle.Remove(videoTitle.IndexOf("&"));
                                            if (VideoEmbedID.Contains("?"))
                                            {
                                                VideoEmbedID = VideoEmbedID.Remove(VideoEmbedID.IndexOf("&"));
                                            }
                                            // The last path segment becomes the file name. The
                                            // address is rewritten to the image host with /1.jpg
                                            // appended, and the image is saved as <segment>.jpg.
                                            videoTitle = VideoEmbedID.Substring(VideoEmbedID.LastIndexOf("/") + 1);
                                            VideoEmbedID = VideoEmbedID.Replace("http://", "http://img.youtube.com/vi/");
                                            VideoEmbedID = VideoEmbedID.Replace("https://", "http://img.youtube.com/vi/");
                                            VideoEmbedID = VideoEmbedID.Replace("www.youtube.com", "http://img.youtube.com/vi/");
                                            VideoEmbedID = VideoEmbedID + "/1.jpg";
                                            WebClient wb = new WebClient();
                                            string GalleryFilePathYouTube = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                            thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                            wb.DownloadFile(VideoEmbedID, GalleryFilePathYouTube);
                                            wb.Dispose();
                                        }
                                        catch
                                        {
                                            // Same placeholder fallback as the wrapper branch,
                                            // used when anything in the parse or download above
                                            // throws.
                                            WebClient wc = new WebClient();
                                            videoTitle = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                            string MediaPathAdd = this.ControlPath + "RalbetroIncludes/placeholders/" + ddlVUEVSelectThumbnail.SelectedItem.Text;
                                            string GalleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                            thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                            wc.DownloadFile(Server.MapPath(MediaPathAdd), GalleryFilePath);
                                            wc.Dispose();
                                            videoEmbedType = "Youtube video";
                                            videoTitle = videoTitle + ".jpg";

                                        }
                                    }
                                }
                            }
                            else
                            {
                                // The URL did not name a YouTube host, so the EmbedErrorMsg text
                                // is shown and nothing is stored.
                                lblEVUploadMessage.Text = Localization.GetString("EmbedErrorMsg", this.LocalResourceFile);
                                return;
                            }
                        }
                        else if (rblEmbedVideoSourceSelect.SelectedValue == "Vimeo Video")
                        {
                            // The check ignores case, so any URL containing "vimeo" is accepted.
                            if (tbEmbedVideoURL.Text.ToLower().Contains("vimeo"))
                            {
                                string VideoEmbedID = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.LastIndexOf("/") + 1);
                                // Same iframe pattern as the YouTube branch, without a query
                                // string, pointing at player.vimeo.com/video/<id>.
                                tbVideoEmbedCode.Text = videoEmbedCode + "<iframe width=" + "\"" + HttpUtility.HtmlAttributeEncode(tbEmbedVideoWidth.Text) + "\"" + "height=" + "\"" + HttpUtility.HtmlAttributeEncode(tbEmbedVideoHeight.Text) + "\"" + "src=" + "\"" + "https://player.vimeo.com/video/" + VideoEmbedID + "\"" + "frameborder=" + "\"" + "0" + "\"" + "allowfullscreen></iframe>";
                                videoEmbedType = "Vimeo Video";
                                // Captured here, so the later edits to the code box in the
                                // thumbnail branch do not reach the stored markup.
                                videoEmbedCodeText = tbVideoEmbedCode.Text;

                                // Same custom image rule as YouTube: a posted file is required, or
                                // the method returns with the EVUploadMessage text.
                                if (rblEmbedVideoThumbnail.SelectedValue == "useCustomImage")
                                {
                                    if (fuEmbedAddThumb.HasFile)
                                    {
                                        videoTitle = "";
                                        fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName);
                                        thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName;
                                    }
                                    else
                                    {
                                        lblEVUploadMessage.Text = Localization.GetString("EVUploadMessage.Text", this.LocalResourceFile);
                                        return;
                                    }
                                }
                                else if (rblEmbedVideoThumbnail.SelectedValue == "useDownloadImage")
                                {
                                    // Same placeholder copy as in the YouTube branch, with the
                                    // type recorded as Vimeo.
                                    WebClient wc = new WebClient();
                                    videoTitle = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                    string MediaPathAdd = this.ControlPath + "RalbetroIncludes/placeholders/" + ddlVUEVSelectThumbnail.SelectedItem.Text;
                                    string GalleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                    thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                    wc.DownloadFile(Server.MapPath(MediaPathAdd), GalleryFilePath);
                                    wc.Dispose();
                                    videoEmbedType = "Vimeo Video";
                                    videoTitle = videoTitle + ".jpg";
                                }
                                else if (rblEmbedVideoThumbnail.SelectedValue == "useYoutubeThumb")
                                {
                                    // For Vimeo, the "useYoutubeThumb" option asks Vimeo's v2 API
                                    // for the video's XML description. DTD processing is
                                    // prohibited for this remote document.
                                    XPathDocument xpath;
                                    using (XmlReader xReader = XmlReader.Create("https://vimeo.com/api/v2/video/" + VideoEmbedID + ".xml", new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit }))
                                    {
                                        xpath = new XPathDocument(xReader);
                                    }

                                    XPathNavigator xNav = xpath.CreateNavigator();
                                    // Reads /videos/video/thumbnail_medium. If that node is
                                    // missing, SelectSingleNode returns null and .Value throws
                                    // into the outer catch, so no item is inserted.
                                    String thumbURL = xNav.SelectSingleNode("/videos/video/thumbnail_medium").Value;
                                    tbVideoEmbedCode.Text = tbVideoEmbedCode.Text.Insert(tbVideoEmbedCode.Text.IndexOf(">") + 7, ">");
                                    string yNav = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("src") + 5);
                                    yNav = yNav.Substring(0, yNav.IndexOf("\""));
                                    tbEmbedVideoURL.Text = yNav;
                                    videoTitle = tbEmbedVideoURL.Text.Insert(tbEmbedVideoURL.Text.Length, "post");
                                    tbEmbedVideoURL.Text = videoTitle;
                                    WebClient wc = new WebClient();
                                    // The downloaded image is saved as <id>.jpg, for example
                                    // 12345.jpg, and thumbpath points at it.
                                    string GalleryFilePathVimeo = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + VideoEmbedID + ".jpg";
                                    thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + VideoEmbedID + ".jpg";

                                    wc.DownloadFile(thumbURL, GalleryFilePathVimeo);
                                    wc.Dispose();
                                }
                            }
                            else
                            {
                                lblEVUploadMessage.Text = Localization.GetString("EmbedErrorMsg", this.LocalResourceFile);
                                return;
                            }
                        }
                        else if (rblEmbedVideoSourceSelect.SelectedValue == "Interview")
                        {
                            // Set before the snippet is inspected, so every Interview path records
                            // "Interview". The thumbnail options here do not change it.
                            videoEmbedType = "Interview";
                            // Two snippet layouts are recognised. Text containing
                            // window._ICtoggleDescriptionFlag is parsed here, and everything else
                            // goes to the data-area parser below.
                            if (tbVideoEmbedCode.Text.Contains("window._ICtoggleDescriptionFlag"))
                            {
                                // Each value is cut from a fixed offset after a marker up to the
                                // next double quote. A missing quote makes Substring(0, -1) throw
                                // into the outer catch.
                                string videoURL = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("items[i]") + 7);
                                videoURL = videoURL.Substring(0, videoURL.IndexOf("\""));

                                string videoHeight = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("style =") + 8);
                                videoHeight = videoHeight.Substring(0, videoHeight.IndexOf("\""));

                                string VideoEmbedID = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("//") + 5);
                                VideoEmbedID = VideoEmbedID.Substring(0, VideoEmbedID.IndexOf("\""));

                                // Packs three values into the URL box joined by "::", for example
                                // "a::b::c", and that packed text is what gets stored as the URL.
                                tbEmbedVideoURL.Text = VideoEmbedID + "::" + videoURL + "::" + videoHeight;

                                // Same custom image rule as the other sources.
                                if (rblEmbedVideoThumbnail.SelectedValue == "useCustomImage")
                                {
                                    if (fuEmbedAddThumb.HasFile)
                                    {
                                        videoTitle = "";
                                        fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName);
                                        thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName;
                                    }
                                    else
                                    {
                                        lblEVUploadMessage.Text = Localization.GetString("EVUploadMessage.Text", this.LocalResourceFile);
                                        return;
                                    }
                                }
                                else if (rblEmbedVideoThumbnail.SelectedValue == "useDownloadImage")
                                {
                                    // Same placeholder copy as elsewhere; videoEmbedType keeps the
                                    // "Interview" set above.
                                    WebClient wc = new WebClient();
                                    videoTitle = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                    string MediaPathAdd = this.ControlPath + "RalbetroIncludes/placeholders/" + ddlVUEVSelectThumbnail.SelectedItem.Text;
                                    string GalleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                    thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                    wc.DownloadFile(Server.MapPath(MediaPathAdd), GalleryFilePath);
                                    wc.Dispose();
                                    videoTitle = videoTitle + ".jpg";
                                }
                                else if (rblEmbedVideoThumbnail.SelectedValue == "useYoutubeThumb")
                                {
                                    string GalleryFilePathInteract = videoEmbedCodeText.Substring(videoEmbedCodeText.LastIndexOf("videos"));
                                    GalleryFilePathInteract = GalleryFilePathInteract.Replace("videos", "");
                                    GalleryFilePathInteract = GalleryFilePathInteract.Substring(0, GalleryFilePathInteract.LastIndexOf("services"));
                                    videoTitle = GalleryFilePathInteract.Substring(GalleryFilePathInteract.IndexOf("/") + 1);
                                    GalleryFilePathInteract = "http://" + GalleryFilePathInteract + "/images/720p.jpg";
                                    WebClient wc = new WebClient();
                                    // The download is saved as <videoTitle>.jpg in the gallery
                                    // folder, and videoTitle then gets the .jpg suffix for
                                    // storage.
                                    string GalleryFilePathVimeo = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";

                                    thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                    wc.DownloadFile(GalleryFilePathInteract, GalleryFilePathVimeo);
                                    wc.Dispose();
                                    videoTitle = videoTitle + ".jpg";
                                }
                            }
                            else
                            {
                                // In the second layout, videoURL is the last path segment of the
                                // URL box. The URL box is then replaced by the snippet text from
                                // "data-area=" up to the next double quote. A snippet without
                                // "data-area=" makes Substring(-1) throw into the outer catch.
                                string videoURL = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.LastIndexOf("/") + 1);
                                tbEmbedVideoURL.Text = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("data-area="));
                                tbEmbedVideoURL.Text = tbEmbedVideoURL.Text.Substring(0, tbEmbedVideoURL.Text.IndexOf("\""));
                                string videoHeight = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("items[i]") + 7);
                                videoHeight = videoHeight.Substring(0, videoHeight.IndexOf("\""));
                                string videoWidth = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("style =") + 8);
                                videoWidth = videoWidth.Substring(0, videoWidth.IndexOf("\""));

                                // Appends the two values cut from the snippet, giving "<data-area
                                // text>::<items value>::<style value>" as the stored URL.
                                tbEmbedVideoURL.Text = tbEmbedVideoURL.Text + "::" + videoHeight + "::" + videoWidth;

                                if (rblEmbedVideoThumbnail.SelectedValue == "useCustomImage")
                                {
                                    if (fuEmbedAddThumb.HasFile)
                                    {
                                        videoTitle = "";
                                        fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName);
                                        thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName;
                                    }
                                    else
                                    {
                                        lblEVUploadMessage.Text = Localization.GetString("EVUploadMessage.Text", this.LocalResourceFile);
                                        return;
                                    }
                                }
                                else if (rblEmbedVideoThumbnail.SelectedValue == "useDownloadImage")
                                {
                                    WebClient wc = new WebClient();
                                    videoTitle = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                    string MediaPathAdd = this.ControlPath + "RalbetroIncludes/placeholders/" + ddlVUEVSelectThumbnail.SelectedItem.Text;
                                    string GalleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                    thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                    wc.DownloadFile(Server.MapPath(MediaPathAdd), GalleryFilePath);
                                    wc.Dispose();
                                    videoTitle = videoTitle + ".jpg";
                                }
                                else if (rblEmbedVideoThumbnail.SelectedValue == "useYoutubeThumb")
                                {
                                    // The thumbnail address is a fixed prefix plus videoURL, saved
                                    // as <videoURL>.jpg. videoTitle is not set in this option.
                                    string GalleryFilePathInteract = "http://video.example/userfiles/1000/videos/2000/screen.smil/" + videoURL;
                                    WebClient wc = new WebClient();
                                    string GalleryFilePathVimeo = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoURL + ".jpg";
                                    thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoURL + ".jpg";
                                    wc.DownloadFile(GalleryFilePathInteract, GalleryFilePathVimeo);
                                    wc.Dispose();
                                }
                            }
                        }
                        else if (rblEmbedVideoSourceSelect.SelectedValue == "Other")
                        {
                            // For Other, no markup is generated, so the pasted snippet is stored
                            // unchanged and only the thumbnail is handled.
                            videoEmbedType = "Other";
                            if (rblEmbedVideoThumbnail.SelectedValue == "useCustomImage")
                            {
                                if (fuEmbedAddThumb.HasFile)
                                {
                                    videoTitle = "";
                                    fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName);
                                    thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName;
                                }
                                else
                                {
                                    lblEVUploadMessage.Text = Localization.GetString("EVUploadMessage.Text", this.LocalResourceFile);
                                    return;
                                }
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "useDownloadImage")
                            {
                                WebClient wc = new WebClient();
                                videoTitle = ddlVUEVSelectThumbnail.SelectedItem.Text.Substring(0, ddlVUEVSelectThumbnail.SelectedItem.Text.Length - 4);
                                string MediaPathAdd = this.ControlPath + "RalbetroIncludes/placeholders/" + ddlVUEVSelectThumbnail.SelectedItem.Text;
                                string GalleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoTitle + ".jpg";
                                wc.DownloadFile(Server.MapPath(MediaPathAdd), GalleryFilePath);
                                wc.Dispose();
                                videoTitle = videoTitle + ".jpg";
                            }
                            else if (rblEmbedVideoThumbnail.SelectedValue == "useYoutubeThumb")
                            {
                                // Cuts the URL box from six characters after its last "src" up to
                                // the next "/". It then replaces the URL box with the snippet's
                                // data-area text, as in the Interview branch.
                                string videoURL = tbEmbedVideoURL.Text.Substring(tbEmbedVideoURL.Text.LastIndexOf("src") + 6);
                                videoURL = videoURL.Substring(0, videoURL.IndexOf("/"));
                                tbEmbedVideoURL.Text = tbVideoEmbedCode.Text.Substring(tbVideoEmbedCode.Text.IndexOf("data-area="));
                                tbEmbedVideoURL.Text = tbEmbedVideoURL.Text.Substring(0, tbEmbedVideoURL.Text.IndexOf("\""));
                                // The image is requested from a fixed thumbnail service with
                                // videoURL plus ".jpg" as the parameter, and saved locally as
                                // <videoURL>.jpg.
                                string GalleryFilePathOther = "https://www.videothumbs.example/getVideoThumb.php?videoUrl=" + videoURL + ".jpg";
                                WebClient wc = new WebClient();
                                string GalleryFilePath = PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoURL + ".jpg";
                                thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + videoURL + ".jpg";
                                wc.DownloadFile(GalleryFilePathOther, GalleryFilePath);
                                wc.Dispose();
                            }
                        }
                        // Runs for every source after its branch. When a file was posted, it
                        // becomes the thumbnail whatever thumbnail option was selected, replacing
                        // any thumbpath set earlier. videoTitle is reset to empty before the
                        // generators below overwrite it.
                        if (fuEmbedAddThumb.HasFile)
                        {
                            videoTitle = "";
                            fuEmbedAddThumb.SaveAs(PortalSettings.HomeDirectoryMapPath.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName);
                            thumbpath = PortalSettings.HomeDirectory.ToString() + "userupload" + "/" + hfMainSelectedCategory.Value + "/" + lblSelectedDataKey2.Text + "/" + fuEmbedAddThumb.FileName;

                            // Defaults taken from ThumbWidth and ThumbHeight. Each row overwrites
                            // them before they are used.
                            int thumbWidth = ThumbWidth;
                            int thumbHeight = ThumbHeight;
                            DataSet objResoultDS = new DataSet();

                            // Loads the gallery's thumbnail definitions, one row per output. Every
                            // row is rendered from the same source image at thumbpath.
                            objResoultDS = DataAcess.GetThumbs(int.Parse((this.lblSelectedDataKey2.Text)));
                            foreach (DataRow dr in objResoultDS.Tables[0].Rows)
                            {
                                string homeDirectory = "";
                                string homeDirectoryMapPath = "";
                                // A row can belong to another portal. In that case the portal is
                                // loaded and its home path is wrapped in slashes; otherwise the
                                // current portal's settings are used.
                                if (Convert.ToInt32(dr["PortalId"]) != this.PortalId)
                                {
                                    PortalInfo portal = (new PortalController()).GetPortal(Convert.ToInt32(dr["PortalId"]));
                                    homeDirectory = "/" + portal.HomeDirectory + "/";
                                    homeDirectoryMapPath = portal.HomeDirectoryMapPath;
                                }
                                else
                                {
                                    homeDirectory = this.PortalSettings.HomeDirectory;
                                    homeDirectoryMapPath = this.PortalSettings.HomeDirectoryMapPath;
                                }

                                // Columns are read by position: 0 is the thumbnail id, 2 a type
                                // string such as "image", 3 and 4 the width and height, 5 and 6 a
                                // second size used by the SSTN call, and 8 and 9 flags that choose
                                // the extra crop steps.
                                int intThumbId = Int32.Parse(dr.ItemArray[0].ToString());
                                thumbWidth = Int32.Parse(dr.ItemArray[3].ToString());
                                thumbHeight = Int32.Parse(dr.ItemArray[4].ToString());

                                // Every row first goes through GenerateViewerThumb. Each generator
                                // call assigns videoTitle, so the value inserted is the result of
                                // the last call on the last row. With no rows, videoTitle keeps
                                // its earlier value.
                                videoTitle = ImageCreation.GenerateViewerThumb(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), thumbWidth, thumbHeight, "", System.Convert.ToInt32(dr["PortalId"]), false, 95);

                                // Casting column 8 to bool throws on a null value, which ends the
                                // click in the outer catch.
                                if ((bool)dr.ItemArray[8])
                                {
                                    videoTitle = ImageCreation.CropVerticalImage(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), thumbWidth, thumbHeight, "", System.Convert.ToInt32(dr["PortalId"]), false, 95);
                                }

                                if ((bool)dr.ItemArray[9])
                                {
                                    // When column 9 is set, a column 13 of "False" selects the
                                    // grayscale variant. Any other value, including empty, selects
                                    // SmartResizeAndCrop.
                                    if ((dr.ItemArray[13].ToString() != "") && (dr.ItemArray[13].ToString() == "False"))
                                    {
                                        videoTitle = ImageCreation.SmartResizeAndCropGrayScale(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), thumbWidth, thumbHeight, "");
                                    }
                                    else
                                    {
                                        videoTitle = ImageCreation.SmartResizeAndCrop(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), thumbWidth, thumbHeight, "", System.Convert.ToInt32(dr["PortalId"]), false, 95);
                                    }
                                }

                                // For "image" rows with both flags "True", GenerateViewerThumbSSTN
                                // also runs at the column 5 and 6 size.
                                if (((dr.ItemArray[2].ToString() == "image") && (dr.ItemArray[9].ToString() == "True")) && (dr.ItemArray[8].ToString() == "True"))
                                {
                                    videoTitle = ImageCreation.GenerateViewerThumbSSTN(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), Int32.Parse(dr.ItemArray[5].ToString()), Int32.Parse(dr.ItemArray[6].ToString()), false, System.Convert.ToInt32(dr["PortalId"]), false, 95);
                                }

                                // For "image" rows whose column 8 is "False", the same SSTN call
                                // runs only when CheckForVertical reports the source as
                                // "Vertical".
                                if ((dr.ItemArray[2].ToString() == "image") && (dr.ItemArray[8].ToString() == "False") && (ImageCreation.CheckForVertical(Server.MapPath(thumbpath)) == "Vertical"))
                                {
                                    videoTitle = ImageCreation.GenerateViewerThumbSSTN(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), Int32.Parse(dr.ItemArray[5].ToString()), Int32.Parse(dr.ItemArray[6].ToString()), false, System.Convert.ToInt32(dr["PortalId"]), false, 95);
                                }
                            }
                        }
                        else
                        {
                            // With no posted file, the source image is whatever the earlier branch
                            // produced, such as the copied placeholder or the downloaded host
                            // image. thumbpath is mapped back to disk for each generator call.
                            int thumbWidth = ThumbWidth;
                            int thumbHeight = ThumbHeight;
                            DataSet objResoultDS = new DataSet();
                            objResoultDS = DataAcess.GetThumbs(int.Parse((this.lblSelectedDataKey2.Text)));

                            foreach (DataRow dr in objResoultDS.Tables[0].Rows)
                            {
                                string homeDirectory = "";
                                string homeDirectoryMapPath = "";
                                if (Convert.ToInt32(dr["PortalId"]) != this.PortalId)
                                {
                                    PortalInfo portal = (new PortalController()).GetPortal(Convert.ToInt32(dr["PortalId"]));
                                    homeDirectory = "/" + portal.HomeDirectory + "/";
                                    homeDirectoryMapPath = portal.HomeDirectoryMapPath;
                                }
                                else
                                {
                                    homeDirectory = this.PortalSettings.HomeDirectory;
                                    homeDirectoryMapPath = this.PortalSettings.HomeDirectoryMapPath;
                                }

                                int intThumbId = Int32.Parse(dr.ItemArray[0].ToString());
                                thumbWidth = Int32.Parse(dr.ItemArray[3].ToString());
                                thumbHeight = Int32.Parse(dr.ItemArray[4].ToString());
                                videoTitle = ImageCreation.GenerateViewerThumb(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), thumbWidth, thumbHeight, "", System.Convert.ToInt32(dr["PortalId"]), false, 95);

                                if ((bool)dr.ItemArray[8])
                                {
                                    videoTitle = ImageCreation.CropVerticalImage(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), thumbWidth, thumbHeight, "", System.Convert.ToInt32(dr["PortalId"]), false, 95);
                                }

                                if ((bool)dr.ItemArray[9])
                                {
                                    if ((dr.ItemArray[13].ToString() != "") && (dr.ItemArray[13].ToString() == "False"))
                                    {
                                        videoTitle = ImageCreation.SmartResizeAndCropGrayScale(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), thumbWidth, thumbHeight, "");
                                    }
                                    else
                                    {
                                        videoTitle = ImageCreation.SmartResizeAndCrop(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), thumbWidth, thumbHeight, "", System.Convert.ToInt32(dr["PortalId"]), false, 95);
                                    }
                                }

                                // This path ends with a "Circle" pass at the column 5 and 6 size
                                // instead of the SSTN steps. It runs for rows whose column 7 is
                                // "Links and Embedded Video's only" or whose type is "image". Its
                                // return value is not kept, so videoTitle comes from the earlier
                                // calls.
                                if (dr.ItemArray[7].ToString() == "Links and Embedded Video's only" || dr.ItemArray[2].ToString() == "image")
                                {
                                    ImageCreation.SmartResizeAndCrop(homeDirectoryMapPath, homeDirectory, Server.MapPath(thumbpath), intThumbId, dr.ItemArray[2].ToString(), Int32.Parse(dr.ItemArray[5].ToString()), Int32.Parse(dr.ItemArray[6].ToString()), "Circle", System.Convert.ToInt32(dr["PortalId"]), false, 95);
                                }
                            }
                        }

                        //Insert Embed Video 
                        DataAcess.InsertEmbed(this.PortalId, this.ModuleId, this.UserId, int.Parse(this.lblSelectedDataKey2.Text), int.Parse(this.hfMainSelectedCategory.Value), this.tbFlashEmbedTitle.Text, this.tbFlashEmbedDescription.Text, videoEmbedCodeText, thumbpath, "0", tbEmbedVideoURL.Text, videoTitle, videoEmbedType, this.ViewState["ApproveMedia"] as string, "");
                       
                        // Update Gallery Modified Date
                        DataAcess.UpdateGalleryLastModified(Int32.Parse(lblSelectedDataKey2.Text), DateTime.UtcNow);

                        // ApproveMedia in ViewState is also passed to the insert. The string
                        // "False" shows the EmbedAdd text, and any other value, null included,
                        // shows EmbedPendApproval. Both texts are read from resourcefile rather
                        // than LocalResourceFile.
                        if ((this.ViewState["ApproveMedia"] as string) == "False")
                        {
                            lblEVUploadMessage.Text = Localization.GetString("EmbedAdd", this.resourcefile);
                        }
                        else
                        {
                            lblEVUploadMessage.Text = Localization.GetString("EmbedPendApproval", this.resourcefile);
                        }
                    }
                    else
                    {
                        // Reached for Interview or Other when the pasted code has 20 characters or
                        // fewer. No item is stored.
                        lblEVUploadMessage.Text = Localization.GetString("EVUploadMessage.Text", this.LocalResourceFile);
                    }

                }
                else
                {
                    // No source option was selected, so nothing is parsed, downloaded or stored.
                    lblEVUploadMessage.Text = Localization.GetString("EmbedTypeSelect", this.LocalResourceFile);
                }
            }
            catch (Exception ec)
            {
                // Any exception from parsing, downloads, file writes or data calls lands here. It
                // is logged with the method name and user id, and the return skips the clearing
                // below so the inputs stay for another attempt.
                lblEVUploadMessage.Text = Localization.GetString("GenericError.Text", this.LocalResourceFile);
                DataAcess.LogException(ec, "btnAddEmbedFlash_Click", UserId, PortalSettings);
                return;
            }

            // Reached after a successful insert and after the two message-only else branches. It
            // empties the text inputs so the next postback starts from blank fields.
            tbVideoEmbedCode.Text = "";
            tbFlashEmbedTitle.Text = "";
            tbFlashEmbedDescription.Text = "";
            tbVideoEmbedCode.Text = "";
            tbEmbedVideoURL.Text = "";
        }

     
    }
}     
