/*
 * Sets up the user upload control on each request. It attaches Enter-key scripts to four upload
 * buttons, loads localized labels, and chooses between the fineUploader panels and the uploadify
 * panels based on the browser. On the first load only, it patches the viewport meta tag, reads
 * module settings from a per-module XML file, stores labels and the inverted approval setting in
 * ViewState for the upload handlers, and shows upload panels according to role permissions and the
 * requested gallery. OnPreRender then registers the style sheets and scripts for the upload mode
 * chosen in Page_Load and sets the jQuery prefix string from a per-portal settings file or from
 * the platform version.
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
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Xml;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security;
using DotNetNuke.Security.Roles;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Portals;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.UserControls;
using DotNetNuke.Framework;
using LanraVex.Modules.LanraVexGallery.FrameworkHelpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DotNetNuke.Common.Utilities;
using System.Security.Cryptography;
using System.Text;
using DotNetNuke.Entities.Host;
using DotNetNuke.Services.FileSystem;
using DotNetNuke.Services.FileSystem.Internal;

namespace LanraVex.Modules.LanraVexGallery
{
    public partial class ViewLanraVexGalleryUserUpload : DotNetNuke.Entities.Modules.PortalModuleBase
    {
        /// <summary>
        /// Runs on every request, including postbacks. The key scripts, resource file and
        /// upload-mode flag are rebuilt each time, while settings and permissions are applied only
        /// on the first load.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // DirToSave holds the portal's physical home directory with forward slashes.
            DirToSave =  PortalSettings.HomeDirectoryMapPath.ToString().Replace('\\', '/');
            var sb = new System.Text.StringBuilder();
            // Each of the four blocks builds the same onkeydown script for a different button. The
            // button's postback call appears twice: once escaped for single quotes inside the
            // confirm text, and once as the call itself.
            sb.Append("javascript:var KeyCode = event.keyCode; if (KeyCode == 13){if (window.event && window.event.returnValue) window.event.returnValue = false;");
            sb.Append(" else if (event.cancelable) event.preventDefault();");
            sb.Append(" if(confirm('")
            .Append(Page.ClientScript.GetPostBackEventReference(btnSingleImageUpload, "").Replace("'", @"\'"))
            .Append(";return false;')){");
            sb.Append(Page.ClientScript.GetPostBackEventReference(btnSingleImageUpload, ""));
            sb.Append("};return false;");
            btnSingleImageUpload.Attributes.Add("onkeydown", sb.ToString());
            var sb1 = new System.Text.StringBuilder();
            sb1.Append("javascript:var KeyCode = event.keyCode; if (KeyCode == 13){if (window.event && window.event.returnValue) window.event.returnValue = false;");
            sb1.Append(" else if (event.cancelable) event.preventDefault();");
            sb1.Append(" if(confirm('")
            .Append(Page.ClientScript.GetPostBackEventReference(btnAddEmbedVideo, "").Replace("'", @"\'"))
            .Append(";return false;')){");
            sb1.Append(Page.ClientScript.GetPostBackEventReference(btnAddEmbedVideo, ""));
            sb1.Append("};return false;");
            btnAddEmbedVideo.Attributes.Add("onkeydown", sb1.ToString());
            var sb2 = new System.Text.StringBuilder();
            sb2.Append("javascript:var KeyCode = event.keyCode; if (KeyCode == 13){if (window.event && window.event.returnValue) window.event.returnValue = false;");
            sb2.Append(" else if (event.cancelable) event.preventDefault();");
            sb2.Append(" if(confirm('")
            .Append(Page.ClientScript.GetPostBackEventReference(btnUploadAudio, "").Replace("'", @"\'"))
            .Append(";return false;')){");
            sb2.Append(Page.ClientScript.GetPostBackEventReference(btnUploadAudio, ""));
            sb2.Append("};return false;");
            btnUploadAudio.Attributes.Add("onkeydown", sb2.ToString());
            var sb3 = new System.Text.StringBuilder();
            sb3.Append("javascript:var KeyCode = event.keyCode; if (KeyCode == 13){if (window.event && window.event.returnValue) window.event.returnValue = false;");
            sb3.Append(" else if (event.cancelable) event.preventDefault();");
            sb3.Append(" if(confirm('")
            .Append(Page.ClientScript.GetPostBackEventReference(btnVideoUpload, "").Replace("'", @"\'"))
            .Append(";return false;')){");
            sb3.Append(Page.ClientScript.GetPostBackEventReference(btnVideoUpload, ""));
            sb3.Append("};return false;");
            btnVideoUpload.Attributes.Add("onkeydown", sb3.ToString());



            // The upload handlers pass resourcefile to Localization.GetString. It is set on every
            // request here, which comes before postback click handlers run.
            resourcefile = ControlPath + "App_LocalResources/ViewLanraVexGalleryUserUpload.ascx.resx";
            startUpload = Localization.GetString("startUpload", resourcefile);
            ClearQueue = Localization.GetString("ClearQueue", resourcefile);
            SelectImages = Localization.GetString("SelectImages", resourcefile);
            SelectVideos = Localization.GetString("SelectVideos", resourcefile);

            // useHtmlUpload becomes true when the browser type is ie10 with major version 10, the
            // user agent contains rv:11.0, the browser name is neither of the two listed names, or
            // the major version is above 9 (&& binds tighter than ||). When it does, the uploadify
            // panels are swapped for the fineUploader panels here, and OnPreRender picks the
            // matching CSS and scripts.
            var browserc = Request.Browser;
            if ((browserc.Type.ToLower() == "ie10" &&
                  browserc.MajorVersion == 10) ||
               (Regex.IsMatch(
                    Request.UserAgent ?? "", @"rv:11\.0")) ||
                     (browserc.Browser != "IE" && browserc.Browser != "InternetExplorer" || browserc.MajorVersion > 9)
                )
                {
                pnlImageUploadUploadify.Visible = false;
                pnlVideoUploadUploadify.Visible = false;
                pnlAudioUploadUploadify.Visible = false;
                pnlWistiaUploadSingleVideo.Visible = false;


                pnlImageUploadfineUploader.Visible = true;
                pnlVideoUploadfineUploader.Visible = true;
                pnlAudioUploadfineUploader.Visible = true;
                pnlWistiaUploadfineUploader.Visible = true;

                useHtmlUpload = true;
            }

         
            // Everything in this block runs only on the first request. The ViewState values it
            // stores carry the labels and the approval flag into later postbacks.
            if (!Page.IsPostBack)
            {
                //dynamically grab header and implement meta tag of viewport for mobile fixed to scale 1 
                CDefault mpage = (CDefault)Page;
                // The cast requires the hosting page to be a CDefault. Only a meta tag whose
                // content is exactly "width=device-width" is rewritten, so a viewport tag with any
                // other content is left untouched.
                int items = mpage.Header.Controls.Count;
                for (int i = 0; i < items; i++)
                {
                    string controlType = mpage.Header.Controls[i].GetType().FullName;
                    if (controlType == "System.Web.UI.HtmlControls.HtmlMeta")
                    {
                        HtmlMeta controlmeta = (HtmlMeta)mpage.Header.Controls[i];
                        if (controlmeta.Content == "width=device-width")
                        {
                            controlmeta.Content = "width=device-width, initial-scale=1.0, maximum-scale=1.0, user-scalable=yes";
                        }
                    }
                }

                // These four option lists are localized from LocalResourceFile, not from the
                // explicit resourcefile path set above.
                LocalizationHelpers.LocalizeCheckListBox(cblSingleImageUploadTitleUseMetadataOptions, this.LocalResourceFile);
                LocalizationHelpers.LocalizeCheckListBox(cbSingleImageUploadseExifMetadataDescriptionOptions, this.LocalResourceFile);
                LocalizationHelpers.LocalizeCheckListBox(cbMultiImageUploadseExifMetadataDescriptionOptions, this.LocalResourceFile);
                LocalizationHelpers.LocalizeCheckListBox(cblMultiImageUploadTitleUseMetadataOptions, this.LocalResourceFile);
               
                
                try
                {
                    // lblSelectedDataKey2 receives the gallery id from the query string, and
                    // hfMainSelectedCategory receives the category id looked up for it; the upload
                    // handlers build folder paths from these two values. A non-numeric CatID
                    // throws and is logged by the catch below, which skips the rest of the setup.
                    var CatID = "";
                    if (Request.QueryString["CatID"]!=null)
                    {
                        CatID = Request.QueryString["CatID"];
                        this.hfMainSelectedCategory.Value = DataAcess.SelectCategoryId(this.PortalId, Convert.ToInt32(CatID)).ToString();
                        lblSelectedDataKey2.Text = CatID;
                    }

                    var ss = new SSSettings();
                    var xmlDoc = new XmlDocument();
                    // Settings come from SSSettings_{ModuleId}.xml in the control folder. A
                    // missing file, or a missing node among the first six read, throws and ends
                    // setup through the outer catch, while the later nodes fall back to defaults.
                    xmlDoc.Load(Server.MapPath(string.Format(@"{0}SSSettings_{1}.xml", ControlPath, ModuleId)));

                    var root = xmlDoc.DocumentElement;
                    // GalleryID is the gallery this module is configured for. It is compared with
                    // CatID at the end to decide whether uploads are offered.
                    ss.GalleryID = root.SelectSingleNode("GalleryID").ChildNodes[0].Value.ToString();
                    ss.DisplayType = root.SelectSingleNode("DisplayType").ChildNodes[0].Value.ToString();
                    ViewState["ImageCategories"] = root.SelectSingleNode("ImageCategories").ChildNodes[0].Value.ToString();
                    ViewState["LabelImageCategories"] = root.SelectSingleNode("LabelImageCategories").ChildNodes[0].Value.ToString();
                    ViewState["LabelCategories"] = root.SelectSingleNode("LabelCategories").ChildNodes[0].Value.ToString();
                    ss.IntegrateBlog = root.SelectSingleNode("IntegrateBlog").ChildNodes[0].Value.ToString();

                    // Each optional node is read in its own try, so a missing or empty node only
                    // falls back to its default: nested galleries off, approval on, URL entry
                    // hidden.
                    try
                    {
                        ss.DisplayNestedGalleries = root.SelectSingleNode("DisplayNestedGalleries").ChildNodes[0].Value.ToString();
                    }
                    catch
                    {
                        ss.DisplayNestedGalleries = "False";
                    }
                    try
                    {
                        ss.NGShowAllGalleries = root.SelectSingleNode("NGShowAllGalleries").ChildNodes[0].Value.ToString();
                    }
                    catch
                    {
                        ss.NGShowAllGalleries = "False";
                    }
                    try
                    {
                        ss.NGGalleriesToShow = root.SelectSingleNode("NGGalleriesToShow").ChildNodes[0].Value.ToString();
                    }
                    catch
                    {
                        ss.NGGalleriesToShow = "False";
                    }
                    try
                    {
                        ss.ApproveMedia = root.SelectSingleNode("ApproveMedia").ChildNodes[0].Value.ToString();
                    }
                    catch
                    {
                        ss.ApproveMedia = "True";
                    }
                    try
                    {
                        ss.ShowEnterUrl = root.SelectSingleNode("ShowEnterUrl").ChildNodes[0].Value.ToString();
                    }
                    catch
                    {
                        ss.ShowEnterUrl = "False";
                    }

                    // Only the exact string "False" hides the URL inputs; any other value leaves
                    // them as set in the markup.
                    if (ss.ShowEnterUrl=="False")
                    {
                        lblSingleUmageUploadUrl.Visible = false;
                        tbSIImageUrl.Visible = false;
                        lblMultiUmageUploadUrl.Visible = false;
                        tbMIImageUrl.Visible = false;
                    }


                    // The stored flag is the inverse of the setting, so ApproveMedia "True" stores
                    // "False". Convert.ToBoolean accepts "True" or "False" in any case and throws
                    // on other text, which ends up in the outer catch.
                    ViewState["ApproveMedia"] = (!Convert.ToBoolean(ss.ApproveMedia)).ToString();

                    string[] MyRoles = UserInfo.Roles;
                    var bImage = "False";
                    var bVideo = "False";
                    var bAudio = "False";
                    var bMultiMedia = "False";


                    // Permissions are combined across all of the user's roles: a role that grants
                    // a media type turns its flag on. Administrators get all four flags below.
                    foreach (string str in MyRoles)
                    {
                        DataSet ds;
                        ds = DataAcess.SelectUploadRolePremissions(ModuleId, str);
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            if (row.ItemArray[0].ToString() == "Image")
                            {
                                bImage = "True";
                            }
                            if (row.ItemArray[0].ToString() == "Video")
                            {
                                bVideo = "True";
                            }
                            if (row.ItemArray[0].ToString() == "Audio")
                            {
                                bAudio = "True";
                            }
                            if (row.ItemArray[0].ToString() == "MultiMedia")
                            {
                                bMultiMedia = "True";
                            }
                        }
                    }
                    if (UserInfo.IsInRole(PortalSettings.AdministratorRoleName))
                    {
                        bMultiMedia = "True";
                        bVideo = "True";
                        bImage = "True";
                        bAudio = "True";
                    }

                    // These blocks run in this order, and later ones hide panels that earlier ones
                    // showed. With several permissions, the image panels win over the multimedia
                    // file panels, which win over the embed-video panel, while the links made
                    // visible by earlier blocks stay visible.
                    if (bAudio == "True")
                    {
                        lbAudioUpload.Visible = true;
                        pnlAudioUpload.Visible = true;
                        pnlMultiAudioUpload.Visible = true;
                    }
                    if (bVideo == "True")
                    {
                        this.pnlAudioUpload.Visible = false;
                        this.pnlMultiAudioUpload.Visible = false;
                        this.lbVideoUpload.Visible = true;
                        this.pnlAddEmbededVideo.Visible = true;
                    }
                    if (bMultiMedia == "True")
                    {
                        this.pnlAudioUpload.Visible = false;
                        this.pnlMultiAudioUpload.Visible = false;
                        this.pnlAddEmbededVideo.Visible = false;
                        this.btnVideoFiles.Visible = true;
                        this.pnlVideoFiles.Visible = true;
                    }
                    if (bImage == "True")
                    {
                        this.pnlAudioUpload.Visible = false;
                        this.pnlAddEmbededVideo.Visible = false;
                        this.pnlMultiAudioUpload.Visible = false;
                        this.pnlVideoFiles.Visible = false;
                        this.lbImageUpload.Visible = true;
                        this.pnlImageUpload.Visible = true;
                        this.pnlMultiImageUpload.Visible = true;
                    }

                    // With no upload permission at all, the whole upload area is hidden.
                    if (bImage == "False" && bAudio == "False" && bVideo == "False" && bMultiMedia == "False")
                    {
                        pnlMediaUpload.Visible = false;
                    }





                    // With nested galleries on, GalleryID is replaced by the requested CatID when
                    // that id is allowed. In show-all mode it must be among the galleries of the
                    // configured gallery's category; otherwise it must be in the comma-separated
                    // NGGalleriesToShow list. Administrators are always allowed.
                    if (ss.DisplayNestedGalleries == "True")
                    {
                        if (ss.NGShowAllGalleries == "True")
                        {
                            DataSet ccg = new DataSet();
                            ccg = DataAcess.GetCatGalleries(DataAcess.SelectCategoryId(PortalId, Convert.ToInt32(ss.GalleryID)));
                            string ttgalid = "";
                            foreach (DataRow row1 in ccg.Tables[0].Rows)
                            {
                                // ttgalid builds up as "3,5,9,", and the leading comma makes the
                                // test match whole ids. So CatID 5 matches, but CatID 55 does not
                                // match ",3,5,9,".
                                ttgalid = ttgalid + row1.ItemArray[0].ToString() + ",";
                                if (("," + ttgalid).Contains("," + CatID + ","))
                                {
                                    ss.GalleryID = CatID;
                                }
                            }
                        }
                        else
                        {
                            if (("," + ss.NGGalleriesToShow + ",").Contains("," + CatID + ","))
                            {
                                ss.GalleryID = CatID;
                            }
                        }
                        if ( UserInfo.IsInRole(PortalSettings.AdministratorRoleName))
                        {
                            ss.GalleryID = CatID;
                        }
                    }

                    // Uploads stay visible only when the effective gallery equals the requested
                    // one, or blog integration is on. For example, configured gallery 4 with CatID
                    // 7, no nested rule and no admin role hides the panel.
                    if (ss.GalleryID != CatID && ss.IntegrateBlog!="True")
                        pnlMediaUpload.Visible = false;
                }

                catch (Exception ex)
                {
                    // A failure in any setup step is logged, and the panels keep whatever
                    // visibility they had reached.
                    DataAcess.LogException(ex, "Upload.ascx.cs page_load", UserId, PortalSettings);
                }
            }
        }

        /// <summary>
        /// Runs after Page_Load and the click handlers, so the upload mode chosen earlier in this
        /// request decides which style sheet and scripts are registered.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // generalSettings is local; only its jQueryNoConflict value leaves this method,
            // through the jQuery field.
            var generalSettings = new GalleryGeneralSettins();
            var mpage = (CDefault)Page;

            var fs = new ResourceManager(Page);
            fs.RegisterStyleSheet( ControlPath + "bootstrap.css");

              if (useHtmlUpload)
                {
                    fs.RegisterStyleSheet(ControlPath + "fineUploader.css");
                }
              else
                {
                    fs.RegisterStyleSheet(ControlPath + "uploadify.css"); 
                }
         
            fs.RegisterStyleSheet(ControlPath + "jHtmlArea.css");
           
           

             // The uploadify and metadata scripts are included in both modes. The HTML mode adds
             // the jQuery loader, fineUploader and masked-input scripts, each guarded by its
             // registration key, while the other mode adds swfobject.
             mpage.ClientScript.RegisterClientScriptInclude("jsUplaodify", ControlPath + "js/jquery.uploadify.js");
                mpage.ClientScript.RegisterClientScriptInclude("Metadata", ControlPath + "js/jquery.MetaData.js");
                
                 if (useHtmlUpload)
                {

                   edsJquery.loadEdsJquery1_10(Page, ControlPath);

                    if (!mpage.ClientScript.IsClientScriptIncludeRegistered("fineUploaderjs"))
                        {
                    mpage.ClientScript.RegisterClientScriptInclude("fineUploaderjs", ControlPath + "js/jquery.fineuploader-3_Changes.js");
                    }

                 if (!mpage.ClientScript.IsClientScriptIncludeRegistered("WMDateTimeImagejs"))
                {
                    mpage.ClientScript.RegisterClientScriptInclude("WMDateTimeImagejs", ControlPath + "js/jquery.maskedinput-1.3.js");
                    
                }
                
                }
                else
                {
                mpage.ClientScript.RegisterClientScriptInclude("jsSwfObject", ControlPath + "js/swfobject.js");
                }
          
              XmlDocument xmlDoc = new XmlDocument();
            XmlNode root;
            try
            {
                // General settings are per portal, in {PortalId}EDNGalleryGeneralSettings.xml.
                // Only jQueryNoConflict is read from the file.
                xmlDoc.Load(Server.MapPath(ControlPath + PortalId.ToString() + "EDNGalleryGeneralSettings.xml"));
                root = xmlDoc.DocumentElement;

                generalSettings.jQueryNoConflict = root.SelectSingleNode("jQueryNoConflict").ChildNodes[0].Value.ToString();
              
            }
            catch
            {
                // Without a readable file, both values default from the platform major version.
                // Version 4 sets them to "True", while any other version, or a version that cannot
                // be read, leaves them "False".
                generalSettings.jQuery = "False";
                int dnnMajorVersion, dnnMinorVersion, dnnBuildVersion, dnnRevision;

                if (Common.General.SafeDNNVersion(out dnnMajorVersion, out dnnMinorVersion, out dnnBuildVersion, out dnnRevision))
                {
                    switch (dnnMajorVersion)
                    {
                        case 4:
                            generalSettings.jQuery = "True";
                            break;
                        case 5:  
                            generalSettings.jQuery = "False";
                            break;
                        case 6:
                            generalSettings.jQuery = "False";
                            break;
                        default:
                            generalSettings.jQuery = "False";
                            break;
                    }
                }


                generalSettings.jQueryNoConflict = "False";

                if (Common.General.SafeDNNVersion(out dnnMajorVersion, out dnnMinorVersion, out dnnBuildVersion, out dnnRevision))
                {
                    switch (dnnMajorVersion)
                    {
                        case 4:
                            generalSettings.jQueryNoConflict = "True";
                            break;
                        case 5:  
                            generalSettings.jQueryNoConflict = "False";
                            break;
                        case 6:
                            generalSettings.jQueryNoConflict = "False";
                            break;
                        default:
                            generalSettings.jQueryNoConflict = "False";
                            break;

                    }
                }
            }

            // jQuery is set to "." when no-conflict is on and to " $." otherwise. Any value other
            // than the exact string "True" takes the second branch.
            if (generalSettings.jQueryNoConflict == "True")
            {
                jQuery = ".";
            }
            else
            {
                jQuery = " $.";
            }
            }
    }
}
