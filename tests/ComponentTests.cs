namespace LanraVexGallery.Tests
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Web.UI.WebControls;
    using LanraVex.Modules.LanraVexGallery;
    using LanraVex.Modules.LanraVexGallery.Exif;
    using Newtonsoft.Json;
    using Xunit;

    public class ImageCreationTests : IDisposable
    {
        /// <summary>
        /// Each test gets a fresh folder, which Dispose removes. It ends in "/" because the image
        /// code joins paths by plain concatenation.
        /// </summary>
        private readonly string home = Path.Combine(Path.GetTempPath(), "lvg-images-" + Guid.NewGuid().ToString("N")) + "/";

        /// <summary>
        /// The top half is red and the bottom half blue, so a crop test can tell which part was
        /// kept. height - height / 2 also fills the last row of an odd height.
        /// </summary>
        private string Picture(string name, int width, int height)
        {
            Directory.CreateDirectory(home);
            string path = home + name;
            using (var bitmap = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.Red);
                    g.FillRectangle(Brushes.Blue, 0, height / 2, width, height - height / 2);
                }
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Maps a returned URL back to disk by cutting off the "/Portals/0/" prefix the tests pass
        /// as the portal URL.
        /// </summary>
        private Size SizeOf(string url)
        {
            using (var image = new Bitmap(home + url.Substring("/Portals/0/".Length)))
            {
                return image.Size;
            }
        }

        [Fact]
        public void ThumbnailsFitCoverAndCropToTheirSettings()
        {
            string wide = Picture("wide.png", 320, 240);
            string tall = Picture("tall.png", 100, 300);

            // A fitted thumb keeps its aspect: 320x240 into 100x100 gives 100x75.
            string fitted = ImageCreation.GenerateViewerThumb(home, "/Portals/0/", wide, 1, "image", 100, 100, "", 0, false, 95);
            Assert.Equal("/Portals/0/LanraVexGallery/Thumbs/1/wide.png", fitted);
            Assert.Equal(new Size(100, 75), SizeOf(fitted));

            // The square crop fills the box exactly, whatever the source aspect.
            Assert.Equal(new Size(120, 120), SizeOf(ImageCreation.SmartResizeAndCrop(home, "/Portals/0/", wide, 2, "square", 120, 120, "", 0, false, 95)));
            Assert.Equal(new Size(60, 40), SizeOf(ImageCreation.GenerateViewerThumbSSTN(home, "/Portals/0/", wide, 2, "square", 60, 40, true, 0, false, 95)));

            // 100x300 scaled to width 50 is 50x150, and the top 60 rows are kept. Row 55 is still
            // in the red half, which ends at row 75.
            string cropped = ImageCreation.CropVerticalImage(home, "/Portals/0/", tall, 3, "image", 50, 60, "", 0, false, 95);
            Assert.Equal(new Size(50, 60), SizeOf(cropped));
            using (var image = new Bitmap(home + cropped.Substring("/Portals/0/".Length)))
            {
                Assert.True(image.GetPixel(25, 55).R > 200, "the top of a tall picture is kept");
            }
            // A wide picture scales to 50x37.5, which comes out as 38. That is shorter than the 60
            // box, so nothing is cropped.
            Assert.Equal(new Size(50, 38), SizeOf(ImageCreation.CropVerticalImage(home, "/Portals/0/", wide, 4, "image", 50, 60, "", 0, false, 95)));

            Assert.Equal("Vertical", ImageCreation.CheckForVertical(tall));
            Assert.Equal("Horizontal", ImageCreation.CheckForVertical(wide));
        }

        [Fact]
        public void GreyThumbnailsLoseTheirColour()
        {
            string wide = Picture("colour.png", 80, 60);
            // The returned URL points at the file the test reads back to check its colour.
            string grey = ImageCreation.SmartResizeAndCropGrayScale(home, "/Portals/0/", wide, 5, "image", 40, 40, "");
            using (var image = new Bitmap(home + grey.Substring("/Portals/0/".Length)))
            {
                // Pixel (20, 5) lies in the red half, where any colour left would show as unequal
                // channels.
                Color pixel = image.GetPixel(20, 5);
                Assert.Equal(pixel.R, pixel.G);
                Assert.Equal(pixel.G, pixel.B);
            }
        }

        [Fact]
        public void MainImageIsThumbedAndShrunkInItsGalleryFolder()
        {
            Directory.CreateDirectory(home + "LanraVexGallery/1/5");
            File.Copy(Picture("big.png", 400, 300), home + "LanraVexGallery/1/5/big.png");

            // Thumbs go into a thumbs subfolder of the gallery folder. 400x300 into 150x150 gives
            // 150x112.
            string thumb = ImageCreation.GenerateMainThumb(home, "/Portals/0/", "big.png", 1, 5, 150, 150);
            Assert.Equal("/Portals/0/LanraVexGallery/1/5/thumbs/big.png", thumb);
            Assert.Equal(new Size(150, 112), SizeOf(thumb));

            // The resized copy sits beside the original with "_EG_Resize" added to its name. A
            // missing source gives the text "UploadError" rather than an exception.
            string resized = ImageCreation.ResizeMainImage(home, "/Portals/0/", "big.png", 1, 5, 200, 200);
            Assert.Equal("/Portals/0/LanraVexGallery/1/5/big_EG_Resize.png", resized);
            Assert.Equal(new Size(200, 150), SizeOf(resized));
            Assert.Equal("UploadError", ImageCreation.ResizeMainImage(home, "/Portals/0/", "missing.png", 1, 5, 200, 200));
        }

        public void Dispose()
        {
            if (Directory.Exists(home))
            {
                Directory.Delete(home, true);
            }
        }
    }

    public class ExifTests
    {
        [Fact]
        public void ExifTagsAndGpsAreReadAsBothImageHandlersSplitThem()
        {
            // The photo is read from the data folder beside the test binaries.
            string json = ExifTagsManipulation.ReadExifData(Repo.Data("gps_photo.jpg"));
            var exif = JsonConvert.DeserializeObject<ExifMetaData>(json);

            Assert.Equal("Harbour at dusk", exif.ImageDescription);
            Assert.Equal("Ana Lopez", exif.Artist);
            Assert.Equal("S", exif.GPSLatitudeRef);
            // Latitude holds three numbers. The lines below split them on spaces alone and parse
            // each one.
            Assert.Equal(3, exif.GPSLatitude.Split(" ,".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Length);
            string[] lat = exif.GPSLatitude.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            string[] lon = exif.GPSLongitude.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            float latitude = MapsManipulation.ConvertDegreeAngleToDouble(double.Parse(lat[0]), double.Parse(lat[1]), double.Parse(lat[2]), exif.GPSLatitudeRef);
            float longitude = MapsManipulation.ConvertDegreeAngleToDouble(double.Parse(lon[0]), double.Parse(lon[1]), double.Parse(lon[2]), exif.GPSLongitudeRef);
            // Ref "S" makes the latitude negative. The result is a float, so only 4 decimals are
            // compared.
            Assert.Equal(-52.52014, latitude, 4);
            Assert.Equal(13.41, longitude, 4);
        }

        [Fact]
        public void SelectedTagsAreJoinedAndEmptyOnesLeftOut()
        {
            string json = ExifTagsManipulation.ReadExifData(Repo.Data("gps_photo.jpg"));
            var list = new CheckBoxList();
            list.Items.Add(new ListItem("Artist", "Artist") { Selected = true });
            list.Items.Add(new ListItem("Copyright", "Copyright") { Selected = true });
            list.Items.Add(new ListItem("Make", "Make"));
            list.Items.Add(new ListItem("Model", "Model") { Selected = true });

            Assert.Equal("Ana Lopez, EOS 5D", ExifTagsManipulation.GetSelectedExifMetaData(json, list));
            // Empty JSON gives an empty string, not an exception.
            Assert.Equal("", ExifTagsManipulation.GetSelectedExifMetaData("", list));
        }
    }

    public class DataAcessTests
    {
        /// <summary>
        /// Runs before every test. It drops the database file, then loads the schema before the
        /// example data, so rows one test inserts never reach another.
        /// </summary>
        public DataAcessTests()
        {
            File.Delete("lvg-tests.db");
            DataAcess.Execute(File.ReadAllText(Path.Combine(Repo.Root, "src/App/DesktopModules/LanraVexGallery/LanraVexGallery.SqlDataProvider")));
            DataAcess.Execute(File.ReadAllText(Path.Combine(Repo.Root, "src/App/App_Data/Example.SqlDataProvider")));
        }

        [Fact]
        public void ThumbSettingsAreReadByPlaceAndPortalColumn()
        {
            // Columns are read by position, so changing the select's column order breaks these
            // checks.
            DataRow row = DataAcess.GetThumbs(5).Tables[0].Rows[1];

            Assert.Equal(2, int.Parse(row.ItemArray[0].ToString()));
            Assert.Equal("square", row.ItemArray[2].ToString());
            Assert.Equal(120, int.Parse(row.ItemArray[3].ToString()));
            Assert.Equal(60, int.Parse(row.ItemArray[5].ToString()));
            Assert.False((bool)row.ItemArray[8]);
            Assert.True((bool)row.ItemArray[9]);
            Assert.Equal("True", row.ItemArray[13].ToString());
            Assert.Equal(0, Convert.ToInt32(row["PortalId"]));
            // An id with no settings gives an empty table, not null.
            Assert.Empty(DataAcess.GetThumbs(6).Tables[0].Rows);
        }

        [Fact]
        public void GalleriesCategoriesAndRolePermissionsAreFound()
        {
            Assert.Equal(1, DataAcess.SelectCategoryId(0, 5));
            // No category is -1.
            Assert.Equal(-1, DataAcess.SelectCategoryId(1, 5));
            Assert.Equal(new[] { "5", "6" }, DataAcess.GetCatGalleries(1).Tables[0].Rows.Cast<DataRow>().Select(r => r.ItemArray[0].ToString()));
            Assert.Equal(new[] { "Image" }, DataAcess.SelectUploadRolePremissions(400, "Registered Users").Tables[0].Rows.Cast<DataRow>().Select(r => r.ItemArray[0].ToString()));
            Assert.Empty(DataAcess.SelectUploadRolePremissions(401, "Registered Users").Tables[0].Rows);
        }

        [Fact]
        public void EachInsertReturnsTheNewRowsId()
        {
            int image = DataAcess.InsertImage(0, 400, 2, 5, 1, "Title", "Text", "/a.jpg", "/t.jpg", "SingleUpload", "", "", "", ".jpg", "", "False", "", "", null, 10, "{}", 1.5f, -2.5f, "");
            int audio = DataAcess.InsertVideoAudioMediaDataIntoGallery(0, 400, 2, 5, 1, "Song", "", "/s.mp3", "/t.png", "", "/s.mp3", "", "", ".mp3", "True", "", 20, "");
            int embed = DataAcess.InsertEmbed(0, 400, 2, 5, 1, "Clip", "", "<iframe></iframe>", "/t.jpg", "0", "https://vimeo.com/1", "t.jpg", "Vimeo Video", "False", "");

            // Each insert returns the new row's id, so three inserts in a row give consecutive
            // ids.
            Assert.Equal(new[] { image + 1, image + 2 }, new[] { audio, embed });
            DataRow row = DataAcess.Select("SELECT Title, WaitsForApproval, FileSize, Latitude FROM LVG_Media WHERE MediaId = @Id", "@Id", audio).Tables[0].Rows[0];
            Assert.Equal("Song", row["Title"]);
            Assert.Equal("True", row["WaitsForApproval"]);
            Assert.Equal(20L, Convert.ToInt64(row["FileSize"]));
        }
    }
}
