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
    /// portal home, named {ModuleId}_{UserId}_{file name}, where the module's save buttons pick them up.
    /// The user is the host's signed-in user (a request with no one signed in is refused); the module and media type come with the
    /// request, and only files of the types that media's save button takes are kept. Answers fine-uploader's JSON.
    /// </summary>
    public class UserUploadHandler : IHttpHandler
    {
        public bool IsReusable
        {
            // The handler keeps nothing between requests because every value lives in locals, so
            // one instance can serve them all.
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            string folder;
            string[] extensions;
            // The media type picks both the temp folder and the extensions its save button takes.
            // A missing or unknown type leaves folder null, and the check below refuses the
            // request.
            switch (context.Request.QueryString["media"])
            {
                case "image":
                    folder = "LanraVexGallery/TempDir/";
                    extensions = new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };
                    break;
                case "video":
                    folder = "UsersFiles/";
                    extensions = new[] { ".swf", ".flv", ".mp4", ".m4v", ".f4v" };
                    break;
                case "audio":
                    folder = "MultiUserUploadTemp/";
                    extensions = new[] { ".mp3" };
                    break;
                default:
                    folder = null;
                    extensions = new string[0];
                    break;
            }
            int moduleId;
            HttpPostedFile file = context.Request.Files["qqfile"];
            // A negative id counts as no one signed in and is refused below.
            int userId = UserController.Instance.GetCurrentUserInfo().UserID;
            // qqfilename wins over the posted part's own name. Path.GetFileName keeps only the
            // last segment, so the file lands in the temp folder and nowhere else. With no file
            // the name is "", and the check below never reads it.
            string name = file == null ? "" : Path.GetFileName(context.Request.Form["qqfilename"] ?? file.FileName);
            // The extension is lower-cased before it is compared, so ".JPG" is kept and ".txt" is
            // refused.
            if (folder == null || file == null || !int.TryParse(context.Request.QueryString["moduleId"], out moduleId)
                || userId < 0 || System.Array.IndexOf(extensions, Path.GetExtension(name).ToLowerInvariant()) < 0)
            {
                context.Response.Write("{\"success\":false,\"error\":\"Sign in, and send one file (qqfile) with the module id and a media type of image, video or audio, of a type that media takes.\"}");
                return;
            }
            string directory = PortalSettings.Current.HomeDirectoryMapPath + folder;
            // This does nothing when the folder already exists, and makes it on the first upload.
            Directory.CreateDirectory(directory);
            // For example, module 400, user 2 and "pier-one.jpg" give "400_2_pier-one.jpg". A
            // second upload with the same three parts replaces the first.
            file.SaveAs(directory + moduleId + "_" + userId + "_" + name);
            context.Response.Write("{\"success\":true}");
        }
    }
}
