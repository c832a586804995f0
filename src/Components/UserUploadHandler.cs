namespace LanraVex.Modules.LanraVexGallery
{
    #region Using Statements

    using System.IO;
    using System.Web;
    using DotNetNuke.Entities.Portals;
    using DotNetNuke.Entities.Users;

    #endregion

    /// <summary>
    /// Takes the files the browser uploader posts, one a request, into the temp folder of their media type under the
    /// portal home, named {ModuleId}{UserId}{file name}, where the module's save buttons pick them up.
    /// The user is the host's signed-in user; the module and media type come with the request. Answers fine-uploader's JSON.
    /// </summary>
    public class UserUploadHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string folder;
            switch (context.Request.QueryString["media"])
            {
                case "image":
                    folder = "LanraVexGallery/TempDir/";
                    break;
                case "video":
                    folder = "UsersFiles/";
                    break;
                case "audio":
                    folder = "MultiUserUploadTemp/";
                    break;
                default:
                    folder = null;
                    break;
            }
            int moduleId;
            HttpPostedFile file = context.Request.Files["qqfile"];
            if (folder == null || file == null || !int.TryParse(context.Request.QueryString["moduleId"], out moduleId))
            {
                context.Response.Write("{\"success\":false,\"error\":\"Send one file (qqfile) with the module id and a media type of image, video or audio.\"}");
                return;
            }
            string directory = PortalSettings.Current.HomeDirectoryMapPath + folder;
            Directory.CreateDirectory(directory);
            string name = Path.GetFileName(context.Request.Form["qqfilename"] ?? file.FileName);
            file.SaveAs(directory + moduleId + UserController.Instance.GetCurrentUserInfo().UserID + name);
            context.Response.Write("{\"success\":true}");
        }
    }
}
