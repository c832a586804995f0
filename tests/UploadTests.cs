namespace LanraVexGallery.Tests
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Xunit;

    /// <summary>The single uploads, each through the page as the host runs it.</summary>
    [Collection("site")]
    public class UploadTests
    {
        /// <summary>
        /// The Site is shared across the collection, so rows and files stay between tests. Each
        /// test uses its own titles, and Row requires exactly one match.
        /// </summary>
        private readonly Site site;

        public UploadTests(Site site)
        {
            this.site = site;
        }

        /// <summary>
        /// A real solid-colour JPEG, 320 by 240 unless given, that the site can decode and thumb.
        /// </summary>
        internal static byte[] Jpeg(int width = 320, int height = 240)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.SeaGreen);
                }
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Not a real media file; it is stored as given, and FileSize is checked against its
        /// length.
        /// </summary>
        internal static readonly byte[] Media = Encoding.ASCII.GetBytes("ID3 not really sound or pictures, only bytes to store");

        private DataRow Row(string where)
        {
            // The condition is pasted into the SQL as written.
            DataTable rows = site.Query("SELECT * FROM LVG_Media WHERE " + where);
            // On failure, the message lists each row as Title|Description|EmbedType.
            Assert.True(1 == rows.Rows.Count, string.Join("\n", site.Query("SELECT Title, Description, EmbedType FROM LVG_Media").Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray))));
            return rows.Rows[0];
        }

        private bool Exists(string url)
        {
            // Stored URLs start with "/". Without trimming it, Path.Combine would treat the URL as
            // rooted and drop site.Root.
            return File.Exists(Path.Combine(site.Root, url.TrimStart('/')));
        }

        [Fact]
        public void AnImageIsStoredThumbedAndTitledFromItsFileName()
        {
            // Change posts back, so the filename-title options render before they are set.
            Page page = site.Open("/Default.aspx?CatID=5").Change("cbSingleImageUploadFilenameAsTitle", "on");
            Assert.Equal("block", page.Display("SIUTitleFeomFilename"));
            // "sunset over-the bay.jpg", with the extension removed, minus replaced and sentence
            // capitals, gives "Sunset Over The Bay". The stored name turns spaces into
            // underscores: "sunset_over-the_bay.jpg".
            Page done = page.Check("cbSingleImageUploadRemoveExtenzion").Check("cbSinbleImageUploadTitleReplaceMinus").Set("rblSingleImageUploadFilenameTitleOptions", "bySentencePlusCapitals")
                .Attach("fuImageUpload", "sunset over-the bay.jpg", Jpeg()).Click("btnSingleImageUpload");

            Assert.Equal("Your image was uploaded and added to the gallery.", done.Text("lblSingleImageUploadMessage"));
            DataRow row = Row("Title = 'Sunset Over The Bay'");
            Assert.Equal("/Portals/0/LanraVexGallery/1/5/sunset_over-the_bay.jpg", row["FileUrl"]);
            Assert.Equal("/Portals/0/LanraVexGallery/1/5/thumbs/sunset_over-the_bay.jpg", row["MainThumbUrl"]);
            Assert.Equal("False", row["WaitsForApproval"]);
            Assert.All(new[] { row["FileUrl"], row["MainThumbUrl"], row["ThumbnailUrl"], row["PreviewUrl"] }, url => Assert.True(Exists((string)url), (string)url));
            // ThumbList holds two comma-separated entries.
            Assert.Equal(2, ((string)row["ThumbList"]).Split(',').Length);
            // "as DateTime?" gives null for anything not a date, so this checks that LastModified
            // was set.
            Assert.NotNull(site.Query("SELECT LastModified FROM LVG_Galleries WHERE GalleryId = 5").Rows[0][0] as DateTime?);
        }

        [Fact]
        public void AnImagesTitleDescriptionAndPlaceComeFromItsExif()
        {
            // "$0" and "$1" post one item of a check box list by its index.
            Page done = site.Open("/Default.aspx?CatID=5").Change("cbSingleImageUploadTitleUseMetadata", "on")
                .Set("cblSingleImageUploadTitleUseMetadataOptions$1", "Artist")
                .Change("cbSingleImageUploadseExifMetadataDescription", "on").Set("cbSingleImageUploadseExifMetadataDescriptionOptions$0", "ImageDescription")
                .Attach("fuImageUpload", "gps_photo.jpg", File.ReadAllBytes(Repo.Data("gps_photo.jpg"))).Click("btnSingleImageUpload");

            Assert.Equal("Your image was uploaded and added to the gallery.", done.Text("lblSingleImageUploadMessage"));
            DataRow row = Row("Title = 'Ana Lopez'");
            Assert.Equal("Harbour at dusk", row["Description"]);
            // Precision 2 compares to two decimal places.
            Assert.Equal(-52.52, Convert.ToDouble(row["Latitude"]), 2);
            Assert.Equal(13.41, Convert.ToDouble(row["Longitude"]), 2);
        }

        [Fact]
        public void AnImageUploadRefusesNoFileAndOtherFiles()
        {
            Page page = site.Open("/Default.aspx?CatID=5");
            // Nothing is attached, so no file part is posted.
            Assert.Equal("No image was added: choose an image file first.", page.Click("btnSingleImageUpload").Text("lblSingleImageUploadMessage"));
            Assert.StartsWith("The image was not added", page.Attach("fuImageUpload", "notes.txt", Media).Click("btnSingleImageUpload").Text("lblSingleImageUploadMessage"));
            Assert.False(File.Exists(site.Home + "LanraVexGallery/1/5/notes.txt"));
        }

        [Fact]
        public void NewMediaWaitWhenTheModuleAsksForApproval()
        {
            string settings = Path.Combine(site.Root, "DesktopModules/LanraVexGallery/SSSettings_400.xml");
            string original = File.ReadAllText(settings);
            // The settings file is shared by every test on this site, so it is restored in
            // finally. The swap here makes new media wait, as the messages below assert.
            File.WriteAllText(settings, original.Replace("<ApproveMedia>True</ApproveMedia>", "<ApproveMedia>False</ApproveMedia>"));
            try
            {
                Page page = site.Open("/Default.aspx?CatID=5");
                Assert.Equal("Your image was uploaded and waits for approval before it shows in the gallery.",
                    page.Set("tbImageTitle", "Waiting image").Attach("fuImageUpload", "waiting.jpg", Jpeg()).Click("btnSingleImageUpload").Text("lblSingleImageUploadMessage"));
                Assert.Equal("True", Row("Title = 'Waiting image'")["WaitsForApproval"]);

                // Posts from the form as first rendered, not from the upload's result.
                Page embed = page.Click("lbVideoUpload").Change("rblEmbedVideoSourceSelect", "Vimeo Video")
                    .Set("tbEmbedVideoURL", "https://vimeo.com/111").Set("tbFlashEmbedTitle", "Waiting clip").Click("btnAddEmbedVideo");
                Assert.Equal("The video was added and waits for approval before it shows in the gallery.", embed.Text("lblEVUploadMessage"));
                Assert.Equal("True", Row("Title = 'Waiting clip'")["WaitsForApproval"]);
            }
            finally
            {
                File.WriteAllText(settings, original);
            }
        }

        [Fact]
        public void AVideoIsStoredWithAStandardOrAnUploadedThumbnail()
        {
            Page videos = site.Open("/Default.aspx?CatID=5").Click("btnVideoFiles");
            Page done = videos.Set("tbFlashTitle", "Standard clip").Attach("fuSingleVideoUpload", "my clip.mp4", Media).Click("btnVideoUpload");

            Assert.Equal("Your video was uploaded and added to the gallery.", done.Text("lblSingleVideoUploadMessage"));
            DataRow row = Row("Title = 'Standard clip'");
            // "my clip.mp4" is stored as "myclip.mp4", and the flash size is appended straight
            // onto the URL with no separator.
            Assert.Equal("/Portals/0/GalleryFiles/1/5/5/myclip.mp4flashWidth=320&flashHeight=320", row["FileUrl"]);
            Assert.Equal("/Portals/0/GalleryFiles/1/5/5/video.jpg", row["MainThumbUrl"]);
            Assert.True(Exists("Portals/0/GalleryFiles/1/5/5/myclip.mp4"));
            Assert.True(Exists((string)row["ThumbnailUrl"]));

            videos.Set("tbFlashTitle", "Own thumb clip").Set("rblVideoThumbnailSelect", "1").Attach("fuFlashThumbnail", "cover.jpg", Jpeg())
                .Attach("fuSingleVideoUpload", "own.mov", Media).Click("btnVideoUpload");
            // The thumbnail is named after the video, "own.mov" giving "own_thumb.jpg", not after
            // "cover.jpg".
            Assert.Equal("/Portals/0/GalleryFiles/1/5/5/own_thumb.jpg", Row("Title = 'Own thumb clip'")["MainThumbUrl"]);

            Assert.StartsWith("The video was not added", videos.Attach("fuSingleVideoUpload", "song.mp3", Media).Click("btnVideoUpload").Text("lblSingleVideoUploadMessage"));
        }

        [Fact]
        public void YouTubeAndVimeoAddressesBecomeTheirPlayers()
        {
            Page embed = site.Open("/Default.aspx?CatID=5").Click("lbVideoUpload");
            Page youtube = embed.Change("rblEmbedVideoSourceSelect", "Youtube video");

            // "watch?v=dQw4w9WgXcQ&t=42" becomes "/embed/dQw4w9WgXcQ?rel=0", and the t parameter
            // is dropped.
            Page done = youtube.Set("tbEmbedVideoURL", "https://www.youtube.com/watch?v=dQw4w9WgXcQ&t=42").Set("tbFlashEmbedTitle", "Long form").Click("btnAddEmbedVideo");
            Assert.Equal("The video was added to the gallery.", done.Text("lblEVUploadMessage"));
            DataRow row = Row("Title = 'Long form'");
            Assert.Contains("src=\"https://www.youtube.com/embed/dQw4w9WgXcQ?rel=0\"", (string)row["EmbedCode"]);
            Assert.Equal("Youtube video", row["EmbedType"]);
            Assert.Equal("/Portals/0/userupload/1/5/placeholder.jpg", row["MainThumbUrl"]);
            Assert.True(Exists("Portals/0/userupload/1/5/placeholder.jpg"));

            // The short youtu.be form is handled alike, and its "?t=7" is dropped too.
            youtube.Set("tbEmbedVideoURL", "https://youtu.be/abcDEF12345?t=7").Set("tbFlashEmbedTitle", "Short form").Click("btnAddEmbedVideo");
            Assert.Contains("/embed/abcDEF12345?rel=0", (string)Row("Title = 'Short form'")["EmbedCode"]);

            Page vimeo = embed.Change("rblEmbedVideoSourceSelect", "Vimeo Video").Change("rblEmbedVideoThumbnail", "useCustomImage");
            vimeo.Set("tbEmbedVideoURL", "https://vimeo.com/76979871").Set("tbFlashEmbedTitle", "Vimeo clip").Attach("fuEmbedAddThumb", "still.jpg", Jpeg()).Click("btnAddEmbedVideo");
            row = Row("Title = 'Vimeo clip'");
            Assert.Contains("src=\"https://player.vimeo.com/video/76979871\"", (string)row["EmbedCode"]);
            Assert.Equal("/Portals/0/userupload/1/5/still.jpg", row["MainThumbUrl"]);

            // A Vimeo address on the YouTube choice is refused and stores no row.
            Assert.Equal("The video was not added: the address is not one of the chosen site's videos.",
                youtube.Set("tbEmbedVideoURL", "https://vimeo.com/1").Set("tbFlashEmbedTitle", "Wrong site").Click("btnAddEmbedVideo").Text("lblEVUploadMessage"));
            Assert.Empty(site.Query("SELECT * FROM LVG_Media WHERE Title = 'Wrong site'").Rows);
        }

        [Fact]
        public void InterviewAndOtherEmbedCodesAreStoredAsGiven()
        {
            Page embed = site.Open("/Default.aspx?CatID=5").Click("lbVideoUpload");
            string interview = "<div data-area=\"area7\" style =\"480\"><script src=\"//video.example/x.js\">items[i]=\"clip9\"</script></div>";
            embed.Change("rblEmbedVideoSourceSelect", "Interview").Set("tbVideoEmbedCode", interview)
                .Set("tbFlashEmbedTitle", "Interview clip").Click("btnAddEmbedVideo");
            DataRow row = Row("Title = 'Interview clip'");
            // The embed code is stored exactly as given.
            Assert.Equal(interview, row["EmbedCode"]);
            Assert.Equal("Interview", row["EmbedType"]);

            string other = "<iframe src=\"https://player.example/embed/77\" width=\"640\" height=\"360\"></iframe>";
            Page done = embed.Change("rblEmbedVideoSourceSelect", "Other").Set("tbVideoEmbedCode", other).Set("tbFlashEmbedTitle", "Other clip").Click("btnAddEmbedVideo");
            Assert.Equal("The video was added to the gallery.", done.Text("lblEVUploadMessage"));
            Assert.Equal("Other", Row("Title = 'Other clip'")["EmbedType"]);
        }

        [Fact]
        public void AnAmazonS3VideoLinkIsAddedWithItsTitleFromTheLink()
        {
            // "ocean_view.mp4", with the extension removed and underscores replaced, becomes
            // "Ocean View".
            Page amazon = site.Open("/Default.aspx?CatID=5").Click("btnVideoFiles").Change("rblVideoUploadTypeSelect", "AmazonS3")
                .Change("cbAmazonUploadFilenameAsTitle", "on").Check("cbAmazonVideoUploadTitleRemoveExtenzion").Check("cbAmazonVideoUploadTitleReplaceUnderscore")
                .Set("rblAmazonVideoUploadTitleOptions", "2");
            Page done = amazon.Set("tbAmazonVideoURL", "https://lvg-bucket.s3.amazonaws.com/videos/ocean_view.mp4").Click("btnAmazonVideoUpload");

            Assert.Equal("The Amazon S3 video was added to the gallery.", done.Text("lblAmazonUploadMessage"));
            DataRow row = Row("Title = 'Ocean View'");
            // The width and height text is appended straight onto the link.
            Assert.Equal("https://lvg-bucket.s3.amazonaws.com/videos/ocean_view.mp4WIDTH: 600 and HEIGHT: 600", row["FileUrl"]);
            Assert.Equal("/DesktopModules/LanraVexGallery/siteart/galleryVidIcon.png", row["MainThumbUrl"]);
            Assert.Equal("External MP4", row["MediaType"]);

            Assert.StartsWith("The video was not added", amazon.Set("tbAmazonVideoURL", "https://lvg-bucket.s3.amazonaws.com/a.avi").Click("btnAmazonVideoUpload").Text("lblAmazonUploadMessage"));
        }

        [Fact]
        public void AnAmazonS3AudioLinkIsAdded()
        {
            Page amazon = site.Open("/Default.aspx?CatID=5").Click("lbAudioUpload").Change("rblAudioUploadSelectType", "AmazonS3Audio");
            Page done = amazon.Set("tbAmazonAudioURL", "https://lvg-bucket.s3.amazonaws.com/audio/night-song.mp3").Set("tbAmazonAudioTitle", "Night song").Click("btnAmazonUploadAudio");

            Assert.Equal("The Amazon S3 audio file was added to the gallery.", done.Text("lblAmazonAudioUploadMessage"));
            DataRow row = Row("Title = 'Night song'");
            Assert.Equal("/DesktopModules/LanraVexGallery/siteart/galleryVidIcon.png", row["MainThumbUrl"]);
            Assert.Equal(".mp3", row["FileExtension"]);

            Assert.Equal("The audio was not added: the link must end in .mp3.", amazon.Set("tbAmazonAudioURL", "https://lvg-bucket.s3.amazonaws.com/a.wav").Click("btnAmazonUploadAudio").Text("lblAmazonAudioUploadMessage"));
        }

        [Fact]
        public void AnAudioFileIsStoredWithItsTitleOptionsAndThumbnail()
        {
            // The folder is removed first, so the checks below see only what this test writes.
            if (Directory.Exists(site.Home + "LanraVexGallery/1/5"))
            {
                Directory.Delete(site.Home + "LanraVexGallery/1/5", true);
            }
            Page audio = site.Open("/Default.aspx?CatID=5").Click("lbAudioUpload").Change("rblAudioUploadSelectType", "Single");
            Page done = audio.Change("cbAudioUploadFilenameAsTitle", "on").Check("cbAudioUploadRemoveExtenzion").Check("cbAudioUploadTitleReplaceUnderscore")
                .Set("rblAudioUploadTitleOptions", "Upper").Attach("fuAudio", "rain_fall.mp3", Media).Click("btnUploadAudio");

            Assert.Equal("Your audio file was uploaded and added to the gallery.", done.Text("lblAudioUploadMessage"));
            DataRow row = Row("Title = 'RAIN FALL'");
            // Five digits precede the file name, so the URL is matched by pattern.
            Assert.Matches("^/Portals/0/LanraVexGallery/1/5/[0-9]{5}rain_fall.mp3$", (string)row["FileUrl"]);
            Assert.True(Exists((string)row["FileUrl"]));
            Assert.Equal("/DesktopModules/LanraVexGallery/PlayButton/play.png", row["MainThumbUrl"]);
            Assert.Equal((long)Media.Length, Convert.ToInt64(row["FileSize"]));

            // Posts from the form before the first upload. The uploaded cover keeps its own file
            // name.
            audio.Set("rblAudioUploadSelectThumbSource", "Uploaded").Attach("fuAudioUpload", "cover.jpg", Jpeg()).Set("tbAudioTitle", "Covered").Attach("fuAudio", "b.mp3", Media).Click("btnUploadAudio");
            Assert.Equal("/Portals/0/LanraVexGallery/1/5/cover.jpg", Row("Title = 'Covered'")["MainThumbUrl"]);

            // No file is attached, so nothing is added.
            Assert.StartsWith("No audio was added", audio.Click("btnUploadAudio").Text("lblAudioUploadMessage"));
        }
    }
}
