namespace LanraVexGallery.Tests
{
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using Xunit;

    /// <summary>The multi uploads: files posted one by one to the module's upload handler, then saved from the page.</summary>
    [Collection("site")]
    public class MultiUploadTests
    {
        /// <summary>
        /// The site is shared by every class in the "site" collection.
        /// </summary>
        private readonly Site site;

        public MultiUploadTests(Site site)
        {
            this.site = site;
        }

        /// <summary>Posts a file as fine-uploader does.</summary>
        private string Upload(string query, string fileName, byte[] content)
        {
            using (var client = new HttpClient())
            {
                var form = new MultipartFormDataContent();
                var file = new ByteArrayContent(content);
                // Quoted as a browser sends them. The handler reads the part named qqfile.
                file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"qqfile\"", FileName = "\"" + fileName + "\"" };
                form.Add(file);
                // No qqfilename field is posted, so the handler falls back to the part's file
                // name.
                string url = "http://127.0.0.1:" + site.Port + "/DesktopModules/LanraVexGallery/UserUploadHandler.ashx?" + query;
                return client.PostAsync(url, form).Result.Content.ReadAsStringAsync().Result;
            }
        }

        private DataTable Rows(string where)
        {
            // Ordering by FileUrl gives the row order the assertions index into.
            return site.Query("SELECT * FROM LVG_Media WHERE " + where + " ORDER BY FileUrl");
        }

        [Fact]
        public void ManyImagesAreSavedWithTheirThumbnailsAndTheOthersDropped()
        {
            Assert.Equal("{\"success\":true}", Upload("moduleId=400&media=image", "pier-one.jpg", UploadTests.Jpeg()));
            Upload("moduleId=400&media=image", "pier-two.jpg", UploadTests.Jpeg(200, 300));
            // Module 4002's upload must survive this module's save.
            Upload("moduleId=4002&media=image", "other-module.jpg", UploadTests.Jpeg());
            // The temp name is {moduleId}_{userId}_{name}. The signed-in test user is 2.
            Assert.True(File.Exists(site.Home + "LanraVexGallery/TempDir/400_2_pier-one.jpg"));

            // With the extension removed, "-" turned into a space and upper case applied,
            // "pier-one.jpg" becomes "PIER ONE".
            Page done = site.Open("/Default.aspx?CatID=5").Change("cbMultiImageUploadFilenameAsTitle", "on").Check("cbMultiImageUploadRemoveExtenzion")
                .Check("cbMultiImageUploadTitleReplaceMinus").Set("rblMultiImageUploadFilenameTitleOptions", "ToUpper").Click("btnSaveMultiImageUpload");

            Assert.Equal("Your images were uploaded and added to the gallery.", done.Text("lblMultiImageUploadMessage"));
            DataTable rows = Rows("MediaType = 'Image' AND Title LIKE 'PIER %'");
            Assert.Equal(new[] { "PIER ONE", "PIER TWO" }, new[] { rows.Rows[0]["Title"], rows.Rows[1]["Title"] });
            Assert.True(File.Exists(site.Home + "LanraVexGallery/1/5/pier-two.jpg"));
            Assert.True(File.Exists(site.Home + "LanraVexGallery/1/5/thumbs/pier-two.jpg"));
            Assert.True(File.Exists(Path.Combine(site.Root, ((string)rows.Rows[1]["ThumbnailUrl"]).TrimStart('/'))));
            Assert.Empty(Rows("FileUrl LIKE '%other-module%'").Rows);
            // The save takes and removes only this module's files from the temp folder.
            Assert.Equal(new[] { "4002_2_other-module.jpg" }, Directory.GetFiles(site.Home + "LanraVexGallery/TempDir/").Select(Path.GetFileName));
        }

        [Fact]
        public void ManyVideosAreSavedIntoTheCategorysVideoFolder()
        {
            Upload("moduleId=400&media=video", "harbour_tour.mp4", UploadTests.Media);
            Upload("moduleId=400&media=video", "night_tour.flv", UploadTests.Media);
            Upload("moduleId=4002&media=video", "other_tour.mp4", UploadTests.Media);

            Page done = site.Open("/Default.aspx?CatID=5").Click("btnVideoFiles").Change("rblVideoUploadTypeSelect", "MultiVideoUpload")
                .Set("tbMultiFlashDescription", "Tours").Click("btnSaveMultiVideoUpload");

            Assert.Equal("Your videos were uploaded and added to the gallery.", done.Text("lblMultiVideoUploadMessage"));
            DataTable rows = Rows("Description = 'Tours'");
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal("/Portals/0/OFL-1-1/5/harbour_tour.mp4300300", rows.Rows[0]["FileUrl"]);
            Assert.Matches("^/Portals/0/OFL-1-1/5/galleryVidIcon1?.png$", (string)rows.Rows[0]["MainThumbUrl"]);
            Assert.True(File.Exists(site.Home + "OFL-1-1/5/night_tour.flv"));
            // Only the other module's file is left in the video temp folder.
            Assert.Equal(new[] { "4002_2_other_tour.mp4" }, Directory.GetFiles(site.Home + "UsersFiles/").Select(Path.GetFileName));
        }

        [Fact]
        public void ManyAudioFilesAreSavedWithTheStandardThumbnail()
        {
            Upload("moduleId=400&media=audio", "wind.mp3", UploadTests.Media);
            Upload("moduleId=400&media=audio", "waves.mp3", UploadTests.Media);
            Upload("moduleId=4002&media=audio", "storm.mp3", UploadTests.Media);

            Page done = site.Open("/Default.aspx?CatID=5").Click("lbAudioUpload").Set("tbMultiAudioDescription", "Weather").Click("btnSaveMultiAudioUpload");

            Assert.Equal("Your audio files were uploaded and added to the gallery.", done.Text("lblMultiAudioUploadMessage"));
            DataTable rows = Rows("Description = 'Weather'");
            Assert.Equal(2, rows.Rows.Count);
            // With no thumbnail chosen, audio gets the standard placeholder.
            Assert.Equal("/DesktopModules/LanraVexGallery/RalbetroIncludes/placeholders/placeholder.jpg", rows.Rows[0]["MainThumbUrl"]);
            Assert.True(File.Exists(site.Home + "LanraVexGallery/1/5/waves.mp3"));
            // As with images and videos, only the other module's file stays behind.
            Assert.Equal(new[] { "4002_2_storm.mp3" }, Directory.GetFiles(site.Home + "MultiUserUploadTemp/").Select(Path.GetFileName));
        }

        [Fact]
        public void TheUploadHandlerRefusesARequestWithoutAMediaType()
        {
            // Each request is refused on its own ground: an unknown media type, a missing module
            // id, and an extension the media does not take.
            Assert.StartsWith("{\"success\":false", Upload("moduleId=400&media=document", "a.pdf", UploadTests.Media));
            Assert.StartsWith("{\"success\":false", Upload("media=image", "a.jpg", UploadTests.Media));
            Assert.StartsWith("{\"success\":false", Upload("moduleId=400&media=image", "notes.txt", UploadTests.Media));
        }
    }
}
