namespace LanraVexGallery.Tests
{
    using System.IO;
    using System.Net;
    using Xunit;

    /// <summary>Opening the upload screen, moving between its sections and options, and closing it.</summary>
    [Collection("site")]
    public class PageTests
    {
        private readonly Site site;

        public PageTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void AnAdministratorSeesEverySectionOfTheModulesGallery()
        {
            Page page = site.Open("/Default.aspx?CatID=5");

            Assert.Equal(HttpStatusCode.OK, page.Status);
            Assert.All(new[] { "lbImageUpload", "btnVideoFiles", "lbVideoUpload", "lbAudioUpload", "pnlImageUpload", "pnlSingleImageUpload" }, id => Assert.True(page.Shows(id), id));
            // The audio panel stays hidden until its link is clicked.
            Assert.False(page.Shows("pnlAudioUpload"));
            Assert.All(new[] { "bootstrap.css", "fineUploader.css" }, css => Assert.Contains("href=\"/DesktopModules/LanraVexGallery/" + css + "\"", page.Html));
            // Gallery 5 has exactly one row.
            Assert.Equal("1", site.Query("SELECT COUNT(*) AS n FROM LVG_Galleries WHERE GalleryId = 5").Rows[0][0].ToString());
        }

        [Fact]
        public void AnotherGalleryThanTheModulesShowsNoUpload()
        {
            // Gallery 6 is not this module's, so no upload panel is drawn.
            Assert.False(site.Open("/Default.aspx?CatID=6").Shows("pnlMediaUpload"));
        }

        [Fact]
        public void SectionsAndUploadTypesSwitchWhatShows()
        {
            Page audio = site.Open("/Default.aspx?CatID=5").Click("lbAudioUpload");
            Assert.True(audio.Shows("pnlMultiAudioUpload"));
            Assert.False(audio.Shows("pnlImageUpload"));

            Page single = audio.Change("rblAudioUploadSelectType", "Single");
            Assert.True(single.Shows("pnlSingleAudioUpload"));
            Assert.False(single.Shows("pnlMultiAudioUpload"));
            Assert.True(single.Change("rblAudioUploadSelectType", "AmazonS3Audio").Shows("pnlAmazonS3AudioUpload"));

            // Every Page step returns a new page. This one starts from the audio page, not from
            // the single-audio page.
            Page wistia = audio.Click("btnVideoFiles").Change("rblVideoUploadTypeSelect", "Wistia");
            Assert.True(wistia.Shows("pnlWistiaVideoUpload"));
            Assert.False(wistia.Shows("pnlSingleVideoUpload"));
            Assert.True(wistia.Click("lbImageUpload").Change("rblImageUploadType", "Multi").Shows("pnlMultiImageUpload"));
        }

        [Fact]
        public void CloseGoesBackToTheGalleryPage()
        {
            Page closed = site.Open("/Default.aspx?CatID=5").Click("btnClose");

            Assert.Equal(HttpStatusCode.Found, closed.Status);
            // Close answers with a redirect to the gallery page, carrying the tab and the CatID it
            // came from.
            Assert.EndsWith("/Default.aspx?TabId=55&CatID=5", closed.Location);
        }

        [Fact]
        public void ThumbnailListsAreFilledFromTheirFolders()
        {
            Page page = site.Open("/Default.aspx?CatID=5").Click("lbAudioUpload");

            // Each list holds the file names found in its folder. In the test site each folder
            // holds one file.
            Assert.Equal(new[] { "placeholder.jpg" }, page.Options("ddlMultiAUSelectSTandThumb"));
            Assert.Equal(new[] { "galleryVidIcon.png" }, page.Click("btnVideoFiles").Change("rblVideoUploadTypeSelect", "AmazonS3").Options("ddlAmazobVideoThumbSelect"));
            Assert.Equal(new[] { "play.png" }, page.Change("rblAudioUploadSelectType", "Single").Options("ddlAUSelectSTandThumb"));
        }

        [Fact]
        public void ThumbnailChoicesShowTheBoxTheUploadReads()
        {
            Page audio = site.Open("/Default.aspx?CatID=5").Click("lbAudioUpload").Change("rblAudioUploadSelectType", "AmazonS3Audio");
            Page upload = audio.Change("rblAmazonAudioThumbnailSelect", "Upload");
            Assert.Equal("block", upload.Display("divAmazonAudioUploadThumb"));
            Assert.Equal("none", upload.Display("divAmazonAudioStandardImage"));

            Page multi = audio.Change("rblAudioUploadSelectType", "Multi").Change("rblMultiAudioUploadSelectThumbSource", "Uploaded");
            Assert.Equal("block", multi.Display("divMultiAUUploadThumb"));

            Page embed = site.Open("/Default.aspx?CatID=5").Click("lbVideoUpload");
            // Both checks start from the same embed page, so each makes its own change.
            Assert.Equal("block", embed.Change("rblEmbedVideoThumbnail", "useCustomImage").Display("divEVEFileUpload"));
            // The custom image hides the box for picking a stored thumbnail.
            Assert.Equal("none", embed.Change("rblEmbedVideoThumbnail", "useCustomImage").Display("divEVESelectThumb"));
            Page youtube = embed.Change("rblEmbedVideoSourceSelect", "Youtube video");
            // A Youtube video takes no embed code but still asks for dimensions.
            Assert.False(youtube.Shows("trEnterEmbedCodeRow"));
            Assert.True(youtube.Shows("trEmbedVideoDimensions"));

            Page videos = site.Open("/Default.aspx?CatID=5").Click("btnVideoFiles");
            Page wistiaUpload = videos.Change("rblVideoUploadTypeSelect", "Wistia").Change("rblWistiaVideoThumbnail", "Upload");
            Assert.Equal("block", wistiaUpload.Display("divWistiaUploadThumbnail"));
            Assert.Equal("none", wistiaUpload.Display("divWistiaStandardThumbnail"));
            // Switching back to Select shows the standard box again, inline rather than block.
            Page multiVideo = videos.Change("rblVideoUploadTypeSelect", "MultiVideoUpload").Change("rblMultiVideoThumbnailSelect", "Upload").Change("rblMultiVideoThumbnailSelect", "Select");
            Assert.Equal("inline", multiVideo.Display("divMultiVUStandardImage"));
        }
    }

    /// <summary>
    /// This site signs in a user whose role may upload images only.
    /// </summary>
    public class ImageUserPageTests : IClassFixture<ImageUserSite>
    {
        private readonly Site site;

        public ImageUserPageTests(ImageUserSite site)
        {
            this.site = site;
        }

        [Fact]
        public void AUserWhoseRoleMayUploadImagesSeesOnlyImages()
        {
            Page page = site.Open("/Default.aspx?CatID=5");

            Assert.True(page.Shows("lbImageUpload"));
            Assert.True(page.Shows("pnlImageUpload"));
            Assert.All(new[] { "btnVideoFiles", "lbVideoUpload", "lbAudioUpload", "pnlVideoFiles" }, id => Assert.False(page.Shows(id), id));

            // The permission is changed in the database and restored in finally, so the other
            // tests still see Image.
            site.Query("UPDATE LVG_UploadPermissions SET MediaType = 'MultiMedia' WHERE RoleName = 'Registered Users'");
            try
            {
                Assert.True(site.Open("/Default.aspx?CatID=5").Shows("btnVideoFiles"));
            }
            finally
            {
                site.Query("UPDATE LVG_UploadPermissions SET MediaType = 'Image' WHERE RoleName = 'Registered Users'");
            }
        }

        [Fact]
        public void NestedGalleriesShowTheUploadOnlyForAListedGallery()
        {
            // Module 400's settings file is rewritten here and restored in finally.
            string settings = Path.Combine(site.Root, "DesktopModules/LanraVexGallery/SSSettings_400.xml");
            string original = File.ReadAllText(settings);
            try
            {
                File.WriteAllText(settings, original.Replace("<DisplayNestedGalleries>False</DisplayNestedGalleries>",
                    "<DisplayNestedGalleries>True</DisplayNestedGalleries><NGShowAllGalleries>True</NGShowAllGalleries>"));
                Assert.True(site.Open("/Default.aspx?CatID=6").Shows("pnlMediaUpload"));
                // With no CatID no upload panel shows, even with all galleries listed.
                Assert.False(site.Open("/Default.aspx").Shows("pnlMediaUpload"));

                File.WriteAllText(settings, original.Replace("<DisplayNestedGalleries>False</DisplayNestedGalleries>",
                    "<DisplayNestedGalleries>True</DisplayNestedGalleries><NGShowAllGalleries>False</NGShowAllGalleries><NGGalleriesToShow>16</NGGalleriesToShow>"));
                // Only 16 is listed, so gallery 6 shows no upload.
                Assert.False(site.Open("/Default.aspx?CatID=6").Shows("pnlMediaUpload"));
            }
            finally
            {
                File.WriteAllText(settings, original);
            }
        }
    }
}
