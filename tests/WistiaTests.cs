namespace LanraVexGallery.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text;
    using Newtonsoft.Json.Linq;
    using Xunit;

    /// <summary>The Wistia stand-in on a free port, with its files in a temp folder.</summary>
    public class WistiaFixture : IDisposable
    {
        private readonly WistiaStandIn.Server server;

        public WistiaFixture()
        {
            Port = Repo.FreePort();
            Storage = Path.Combine(Path.GetTempPath(), "lvg-wistia-" + Guid.NewGuid().ToString("N"));
            server = new WistiaStandIn.Server(Port, Storage);
            server.Start();
        }

        public int Port { get; }

        public string Storage { get; }

        public void Dispose()
        {
            server.Dispose();
        }
    }

    /// <summary>The Wistia uploads, through the page, the web server stand-in and the Wistia stand-in.</summary>
    [Collection("site")]
    public class WistiaTests : IClassFixture<WistiaFixture>
    {
        private readonly Site site;
        private readonly WistiaFixture wistia;

        public WistiaTests(Site site, WistiaFixture wistia)
        {
            this.site = site;
            this.wistia = wistia;
            site.Open("/Default.aspx?CatID=5");
            site.Query("UPDATE LVG_PortalSettings SET SettingValue = 'http://127.0.0.1:" + wistia.Port + "/' WHERE SettingName = 'WistiaUploadUrl'");
        }

        /// <summary>The Wistia panel; the single upload shows only to Internet Explorer 9 and older, the many-file one to others.</summary>
        private Page WistiaPanel(bool internetExplorer9 = false)
        {
            // The IE 9 agent gets the single upload, and the default Chromium agent gets the
            // many-file one.
            return site.Open("/Default.aspx?CatID=5", internetExplorer9 ? "Mozilla/5.0 (compatible; MSIE 9.0; Windows NT 6.1; Trident/5.0)" : null)
                .Click("btnVideoFiles").Change("rblVideoUploadTypeSelect", "Wistia");
        }

        [Fact]
        public void ASingleVideoIsSentToWistiaAndAddedWithWistiasThumbnail()
        {
            if (Directory.Exists(site.Home + "LanraVexGallery/1/5"))
            {
                Directory.Delete(site.Home + "LanraVexGallery/1/5", true);
            }
            Page done = WistiaPanel(true).Check("cbWistiaUploadFilenameAsTitle").Check("cbWistiaVideoUploadTitleRemoveExtenzion").Check("cbWistiaVideoUploadTitleReplaceUnderscore")
                .Set("rblWistiaVideoUploadTitleOptions", "FirstLetterOfWord").Attach("fuWistiaVideoFileInput", "launch_film.mp4", UploadTests.Media).Click("btnWistiaSingleUpload");

            Assert.Equal("The video was uploaded to Wistia and added to the gallery.", done.Text("lblWistiaUploadMessage"));
            DataRow row = site.Query("SELECT * FROM LVG_Media WHERE Title = 'Launch Film'").Rows[0];
            // The hashed id is whatever follows the iframe prefix in LinkUrl. It names both the
            // thumbnail and the stored file.
            string hashedId = ((string)row["LinkUrl"]).Substring("https://fast.wistia.net/embed/iframe/".Length);
            Assert.Contains("//fast.wistia.net/embed/iframe/" + hashedId + "\"", (string)row["EmbedCode"]);
            Assert.Equal("/Portals/0/LanraVexGallery/1/5/" + hashedId + ".jpg", row["MainThumbUrl"]);
            Assert.True(File.Exists(site.Home + "LanraVexGallery/1/5/" + hashedId + ".jpg"));
            Assert.True(File.Exists(Path.Combine(wistia.Storage, hashedId + "-launch_film.mp4")));

            // Choosing an uploaded thumbnail without attaching one is refused, and no row is
            // added.
            Assert.Equal("No thumbnail was uploaded: choose an image file for it.", WistiaPanel(true).Change("rblWistiaVideoThumbnail", "Upload").Set("tbWistiaVideoTitle", "No thumb")
                .Attach("fuWistiaVideoFileInput", "no_thumb.mp4", UploadTests.Media).Click("btnWistiaSingleUpload").Text("lblWistiaUploadMessage"));
            Assert.Empty(site.Query("SELECT * FROM LVG_Media WHERE Title = 'No thumb'").Rows);
        }

        [Fact]
        public void VideosTheBrowserSentToWistiaAreSavedWithAStandardThumbnail()
        {
            var answers = new JArray();
            foreach (string name in new[] { "tour one.mp4", "tour two.mp4" })
            {
                using (var client = new HttpClient())
                {
                    var form = new MultipartFormDataContent();
                    form.Add(new StringContent("example-wistia-key"), "\"api_password\"");
                    var file = new ByteArrayContent(Encoding.ASCII.GetBytes(name));
                    file.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"file\"", FileName = "\"" + name + "\"" };
                    form.Add(file);
                    JObject answer = JObject.Parse(client.PostAsync("http://127.0.0.1:" + wistia.Port + "/", form).Result.Content.ReadAsStringAsync().Result);
                    answer["filename"] = name;
                    answers.Add(answer);
                }
            }

            Page done = WistiaPanel().Change("rblWistiaVideoThumbnail", "Standard").Set("tbWistiaVideoDescription", "Tours on Wistia")
                .Set("hfWistiaUploadedVideos", answers.ToString()).Click("btnSaveWistiaVideoUpload");

            Assert.Equal("The video was uploaded to Wistia and added to the gallery.", done.Text("lblWistiaUploadMessage"));
            DataTable rows = site.Query("SELECT * FROM LVG_Media WHERE Description = 'Tours on Wistia' ORDER BY MediaId");
            Assert.Equal(2, rows.Rows.Count);
            // Rows are ordered by MediaId, so the second row matches the second answer.
            Assert.Equal("Wistia:" + answers[1]["id"], rows.Rows[1]["EmbedType"]);
            Assert.Matches("^/Portals/0/LanraVexGallery/1/5/video[0-9]*.png$", (string)rows.Rows[0]["MainThumbUrl"]);
        }

        [Fact]
        public void NothingIsSentWithoutAWistiaKey()
        {
            // The shared site keeps this setting, so the key is put back in finally.
            site.Query("UPDATE LVG_PortalSettings SET SettingValue = '' WHERE SettingName = 'WistiaAPIKey'");
            try
            {
                Page done = WistiaPanel(true).Set("tbWistiaVideoTitle", "Keyless").Attach("fuWistiaVideoFileInput", "keyless.mp4", UploadTests.Media).Click("btnWistiaSingleUpload");

                // Without a key, no message is shown.
                Assert.Equal("", done.Text("lblWistiaUploadMessage"));
                Assert.Empty(site.Query("SELECT * FROM LVG_Media WHERE Title = 'Keyless'").Rows);
                Assert.Empty(Directory.GetFiles(wistia.Storage, "*keyless.mp4"));
            }
            finally
            {
                site.Query("UPDATE LVG_PortalSettings SET SettingValue = 'example-wistia-key' WHERE SettingName = 'WistiaAPIKey'");
            }
        }
    }
}
