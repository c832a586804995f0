namespace LanraVex.Modules.LanraVexGallery
{
    #region Using Statements

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Web.Hosting;
    using DotNetNuke.Entities.Portals;

    #endregion

    /// <summary>
    /// Makes the gallery's images: the main thumb of an upload, the thumbnails set up for a gallery
    /// (fitted, vertically cropped, smart cropped, grey) and their second size.
    /// Gallery files live in {home}LanraVexGallery/{category}/{gallery}/, thumbnails in {home}LanraVexGallery/Thumbs/{thumb id}/.
    /// </summary>
    public static class ImageCreation
    {
        #region Main image

        /// <summary>Fits the uploaded gallery image into width x height in the gallery's thumbs folder; returns its URL.</summary>
        public static string GenerateMainThumb(string homeDirectoryMapPath, string homeDirectory, string fileName, ushort categoryId, int galleryId, int width, int height)
        {
            string folder = "LanraVexGallery/" + categoryId + "/" + galleryId + "/";
            using (var source = new Bitmap(homeDirectoryMapPath + folder + fileName))
            using (Bitmap thumb = Fit(source, width, height))
            {
                return Save(thumb, homeDirectoryMapPath, homeDirectory, folder + "thumbs/", fileName, 95);
            }
        }

        /// <summary>Shrinks the uploaded gallery image to at most maxWidth x maxHeight, saved beside it with "_EG_Resize";
        /// returns its URL, or "UploadError" when it could not be made.</summary>
        public static string ResizeMainImage(string homeDirectoryMapPath, string homeDirectory, string fileName, ushort categoryId, int galleryId, int maxWidth, int maxHeight)
        {
            string folder = "LanraVexGallery/" + categoryId + "/" + galleryId + "/";
            try
            {
                using (var source = new Bitmap(homeDirectoryMapPath + folder + fileName))
                using (Bitmap resized = Fit(source, maxWidth, maxHeight))
                {
                    // "photo.jpg" becomes "photo_EG_Resize.jpg". A name without a dot makes Insert
                    // throw, which is caught and returns "UploadError".
                    return Save(resized, homeDirectoryMapPath, homeDirectory, folder, fileName.Insert(fileName.LastIndexOf('.'), "_EG_Resize"), 95);
                }
            }
            catch (Exception)
            {
                return "UploadError";
            }
        }

        #endregion

        #region Thumbnails of one setting

        /// <summary>Fits the image into width x height, keeping its proportions; returns the thumbnail's URL.</summary>
        public static string GenerateViewerThumb(string homeDirectoryMapPath, string homeDirectory, string sourcePath, int thumbId, string thumbName, int width, int height, string saveAsFileName, int portalId, bool saveAsDnnFile, int quality)
        {
            using (var source = new Bitmap(sourcePath))
            using (Bitmap thumb = Fit(source, width, height))
            {
                return Save(thumb, homeDirectoryMapPath, homeDirectory, ThumbFolder(thumbId), FileName(sourcePath, saveAsFileName), quality);
            }
        }

        /// <summary>Scales a tall image to the thumbnail's width and keeps its top part, width x height; a wide one is fitted.</summary>
        public static string CropVerticalImage(string homeDirectoryMapPath, string homeDirectory, string sourcePath, int thumbId, string thumbName, int width, int height, string saveAsFileName, int portalId, bool saveAsDnnFile, int quality)
        {
            using (var source = new Bitmap(sourcePath))
            {
                Bitmap thumb;
                if (source.Height > source.Width)
                {
                    // A tall image is scaled to exactly width, enlarging it if it is narrower, and
                    // drawn from the top, so the bottom is cut. For example, 600x1000 at width 150
                    // gives a scaled height of 250, shown as 150 x min(height, 250).
                    int scaledHeight = Math.Max(1, (int)Math.Round((double)source.Height * width / source.Width));
                    thumb = Draw(source, width, Math.Min(height, scaledHeight), new Rectangle(0, 0, width, scaledHeight), false);
                }
                else
                {
                    thumb = Fit(source, width, height);
                }
                using (thumb)
                {
                    return Save(thumb, homeDirectoryMapPath, homeDirectory, ThumbFolder(thumbId), FileName(sourcePath, saveAsFileName), quality);
                }
            }
        }

        /// <summary>Scales the image to cover width x height and cuts the centre out: exactly width x height.</summary>
        public static string SmartResizeAndCrop(string homeDirectoryMapPath, string homeDirectory, string sourcePath, int thumbId, string thumbName, int width, int height, string saveAsFileName, int portalId, bool saveAsDnnFile, int quality)
        {
            using (var source = new Bitmap(sourcePath))
            using (Bitmap thumb = Cover(source, width, height, false))
            {
                return Save(thumb, homeDirectoryMapPath, homeDirectory, ThumbFolder(thumbId), FileName(sourcePath, saveAsFileName), quality);
            }
        }

        /// <summary>As SmartResizeAndCrop, in shades of grey, at the quality given (95 if none).</summary>
        public static string SmartResizeAndCropGrayScale(string homeDirectoryMapPath, string homeDirectory, string sourcePath, int thumbId, string thumbName, int width, int height, string saveAsFileName, int quality = 95)
        {
            using (var source = new Bitmap(sourcePath))
            using (Bitmap thumb = Cover(source, width, height, true))
            {
                return Save(thumb, homeDirectoryMapPath, homeDirectory, ThumbFolder(thumbId), FileName(sourcePath, saveAsFileName), quality);
            }
        }

        /// <summary>The second size of a thumbnail setting (fitted, or cut to size when crop is set), in its "second" folder.</summary>
        public static string GenerateViewerThumbSSTN(string homeDirectoryMapPath, string homeDirectory, string sourcePath, int thumbId, string thumbName, int secondWidth, int secondHeight, bool crop, int portalId, bool saveAsDnnFile, int quality)
        {
            using (var source = new Bitmap(sourcePath))
            using (Bitmap thumb = crop ? Cover(source, secondWidth, secondHeight, false) : Fit(source, secondWidth, secondHeight))
            {
                // The second size always keeps the source file name, in a "second" subfolder of
                // the thumb's folder.
                return Save(thumb, homeDirectoryMapPath, homeDirectory, ThumbFolder(thumbId) + "second/", Path.GetFileName(sourcePath), quality);
            }
        }

        /// <summary>"Vertical" for an image taller than wide, else "Horizontal".</summary>
        public static string CheckForVertical(string sourcePath)
        {
            using (var source = new Bitmap(sourcePath))
            {
                return source.Height > source.Width ? "Vertical" : "Horizontal";
            }
        }

        #endregion

        #region All thumbnails of a media

        /// <summary>
        /// Makes every thumbnail set up for the gallery from the media's image (a URL of the site) and stores them on the
        /// media row: the list of all first sizes, the first setting's thumbnail and its second size (also returned).
        /// </summary>
        public static void GenerateAllThumbsForImage(int portalId, string controlPath, int galleryId, int mediaId, string imageUrl, out string thumbList, out string thumbnailUrl, out string previewUrl)
        {
            PortalInfo portal = new PortalController().GetPortal(portalId);
            string homeDirectoryMapPath = portal.HomeDirectoryMapPath;
            // Trimming the slash keeps a root application ("/") from producing a double slash at
            // the start of the URL.
            string homeDirectory = HostingEnvironment.ApplicationVirtualPath.TrimEnd('/') + "/" + portal.HomeDirectory + "/";
            string sourcePath = HostingEnvironment.MapPath(imageUrl);
            var thumbs = new List<string>();
            thumbnailUrl = "";
            previewUrl = "";
            foreach (DataRow row in DataAcess.GetThumbs(galleryId).Tables[0].Rows)
            {
                int thumbId = Convert.ToInt32(row["ThumbId"]);
                string name = (string)row["Name"];
                int width = Convert.ToInt32(row["Width"]);
                int height = Convert.ToInt32(row["Height"]);
                string thumb;
                // SmartCrop takes precedence over CropVertical, and InColor only matters for smart
                // crops. The second size is always fitted, never cropped.
                if ((bool)row["SmartCrop"])
                {
                    thumb = (bool)row["InColor"]
                        ? SmartResizeAndCrop(homeDirectoryMapPath, homeDirectory, sourcePath, thumbId, name, width, height, "", portalId, false, Convert.ToInt32(row["Quality"]))
                        : SmartResizeAndCropGrayScale(homeDirectoryMapPath, homeDirectory, sourcePath, thumbId, name, width, height, "", Convert.ToInt32(row["Quality"]));
                }
                else if ((bool)row["CropVertical"])
                {
                    thumb = CropVerticalImage(homeDirectoryMapPath, homeDirectory, sourcePath, thumbId, name, width, height, "", portalId, false, Convert.ToInt32(row["Quality"]));
                }
                else
                {
                    thumb = GenerateViewerThumb(homeDirectoryMapPath, homeDirectory, sourcePath, thumbId, name, width, height, "", portalId, false, Convert.ToInt32(row["Quality"]));
                }
                string second = GenerateViewerThumbSSTN(homeDirectoryMapPath, homeDirectory, sourcePath, thumbId, name, Convert.ToInt32(row["SecondWidth"]), Convert.ToInt32(row["SecondHeight"]), false, portalId, false, Convert.ToInt32(row["Quality"]));
                // The first row from GetThumbs supplies thumbnailUrl and previewUrl, so row order
                // decides them. With no rows, empty values are still stored.
                if (thumbs.Count == 0)
                {
                    thumbnailUrl = thumb;
                    previewUrl = second;
                }
                thumbs.Add(thumb);
            }
            thumbList = string.Join(",", thumbs);
            // An exception in any row ends the method before this update, leaving files already
            // written but the media row unchanged.
            DataAcess.UpdateMediaThumbs(mediaId, thumbList, thumbnailUrl, previewUrl);
        }

        #endregion

        #region Drawing

        private static string ThumbFolder(int thumbId)
        {
            return "LanraVexGallery/Thumbs/" + thumbId + "/";
        }

        private static string FileName(string sourcePath, string saveAsFileName)
        {
            // A save-as name gets the source's extension: "a" with "x.png" gives "a.png".
            return string.IsNullOrEmpty(saveAsFileName) ? Path.GetFileName(sourcePath) : saveAsFileName + Path.GetExtension(sourcePath);
        }

        private static Bitmap Fit(Image source, int width, int height)
        {
            // Fit never enlarges, because the scale is capped at 1. For example, 1000x600 into
            // 150x150 gives a scale of 0.15 and a 150x90 result. Math.Max keeps each side at least
            // 1 pixel for extreme ratios.
            double scale = Math.Min(1.0, Math.Min((double)width / source.Width, (double)height / source.Height));
            int w = Math.Max(1, (int)Math.Round(source.Width * scale));
            int h = Math.Max(1, (int)Math.Round(source.Height * scale));
            return Draw(source, w, h, new Rectangle(0, 0, w, h), false);
        }

        private static Bitmap Cover(Image source, int width, int height, bool grayScale)
        {
            // Cover scales until both sides reach the box, then centres the overflow off the
            // canvas. For example, 1000x600 into 150x150 gives a scale of 0.25 and a 250x150 image
            // drawn at x = -50, keeping the middle 150 columns. Math.Max stops rounding from
            // leaving a gap.
            double scale = Math.Max((double)width / source.Width, (double)height / source.Height);
            int w = Math.Max(width, (int)Math.Round(source.Width * scale));
            int h = Math.Max(height, (int)Math.Round(source.Height * scale));
            return Draw(source, width, height, new Rectangle((width - w) / 2, (height - h) / 2, w, h), grayScale);
        }

        private static Bitmap Draw(Image source, int width, int height, Rectangle target, bool grayScale)
        {
            var result = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(result))
            using (var attributes = new ImageAttributes())
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                if (grayScale)
                {
                    // Each output channel becomes 0.3R + 0.59G + 0.11B, and alpha passes through
                    // unchanged.
                    attributes.SetColorMatrix(new ColorMatrix(new[]
                    {
                        new[] { .3f, .3f, .3f, 0, 0 },
                        new[] { .59f, .59f, .59f, 0, 0 },
                        new[] { .11f, .11f, .11f, 0, 0 },
                        new float[] { 0, 0, 0, 1, 0 },
                        new float[] { 0, 0, 0, 0, 1 }
                    }));
                }
                g.DrawImage(source, target, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
            }
            return result;
        }

        private static string Save(Bitmap image, string homeDirectoryMapPath, string homeDirectory, string folder, string fileName, int quality)
        {
            // The folder is created before saving, since a new thumb id or gallery has no folder
            // yet.
            Directory.CreateDirectory(homeDirectoryMapPath + folder);
            string path = homeDirectoryMapPath + folder + fileName;
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            // The extension alone decides the format. Only PNG, GIF and BMP keep their own format
            // and ignore quality. Any other extension, or none, is written as JPEG at the given
            // quality.
            if (extension == ".png" || extension == ".gif" || extension == ".bmp")
            {
                image.Save(path, extension == ".png" ? ImageFormat.Png : extension == ".gif" ? ImageFormat.Gif : ImageFormat.Bmp);
            }
            else
            {
                var parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
                image.Save(path, ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid), parameters);
            }
            return homeDirectory + folder + fileName;
        }

        #endregion
    }
}
