/*
 * Reads an image's EXIF data with MetadataExtractor into an ExifMetaData and returns it as JSON.
 * GetSelectedExifMetaData parses that JSON again and picks the values whose property names are
 * checked in a CheckBoxList. ConvertDegreeAngleToDouble turns degrees, minutes and seconds into
 * signed decimal degrees.
 */
namespace LanraVex.Modules.LanraVexGallery
{
    #region Using Statements

    using System;

    #endregion

    /// <summary>The EXIF tags the gallery keeps of an image (GPS as "degrees minutes seconds").</summary>
    public class ExifMetaData
    {
        public string ImageDescription { get; set; }

        public string Artist { get; set; }

        public string Copyright { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string DateTimeOriginal { get; set; }

        public string GPSLatitude { get; set; }

        public string GPSLatitudeRef { get; set; }

        public string GPSLongitude { get; set; }

        public string GPSLongitudeRef { get; set; }
    }

    public static class MapsManipulation
    {
        /// <summary>Degrees, minutes and seconds as decimal degrees; negative to the south ("S") and west ("W").</summary>
        public static float ConvertDegreeAngleToDouble(double degrees, double minutes, double seconds, string reference)
        {
            // For example, 40°26'46" gives 40 + 26/60 + 46/3600 = 40.4461.
            double value = degrees + minutes / 60 + seconds / 3600;
            // The reference check is exact. Only "S" or "W" flips the sign, so "s", null or any
            // other value leaves the result positive.
            return (float)(reference == "S" || reference == "W" ? -value : value);
        }
    }
}

namespace LanraVex.Modules.LanraVexGallery.Exif
{
    #region Using Statements

    using System;
    using System.Globalization;
    using System.Linq;
    using System.Web.UI.WebControls;
    using MetadataExtractor;
    using MetadataExtractor.Formats.Exif;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    #endregion

    public static class ExifTagsManipulation
    {
        /// <summary>The image's EXIF tags as the JSON of an ExifMetaData.</summary>
        public static string ReadExifData(string imagePath)
        {
            var directories = ImageMetadataReader.ReadMetadata(imagePath);
            // A directory missing from the file leaves this null. The ?. calls then make each of
            // its properties null, and those nulls are written to the JSON.
            var ifd0 = directories.OfType<ExifIfd0Directory>().FirstOrDefault();
            var subIfd = directories.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            var gps = directories.OfType<GpsDirectory>().FirstOrDefault();
            var exif = new ExifMetaData
            {
                ImageDescription = ifd0?.GetString(ExifDirectoryBase.TagImageDescription),
                Artist = ifd0?.GetString(ExifDirectoryBase.TagArtist),
                Copyright = ifd0?.GetString(ExifDirectoryBase.TagCopyright),
                Make = ifd0?.GetString(ExifDirectoryBase.TagMake),
                Model = ifd0?.GetString(ExifDirectoryBase.TagModel),
                DateTimeOriginal = subIfd?.GetString(ExifDirectoryBase.TagDateTimeOriginal),
                GPSLatitude = DegreesMinutesSeconds(gps, GpsDirectory.TagLatitude),
                GPSLatitudeRef = gps?.GetString(GpsDirectory.TagLatitudeRef),
                GPSLongitude = DegreesMinutesSeconds(gps, GpsDirectory.TagLongitude),
                GPSLongitudeRef = gps?.GetString(GpsDirectory.TagLongitudeRef)
            };
            return JsonConvert.SerializeObject(exif);
        }

        /// <summary>The values of the tags checked in the list (item values are ExifMetaData names), joined by ", ".</summary>
        public static string GetSelectedExifMetaData(string exifJson, CheckBoxList selectedTags)
        {
            // A null or empty string becomes an empty object. Every lookup then misses, and the
            // method returns "".
            JObject exif = string.IsNullOrEmpty(exifJson) ? new JObject() : JObject.Parse(exifJson);
            // Lookups are by exact, case-sensitive property name. A missing key or a JSON null
            // gives null, and that item is dropped instead of leaving an empty entry between
            // commas.
            return string.Join(", ", selectedTags.Items.Cast<ListItem>()
                .Where(item => item.Selected)
                .Select(item => (string)exif[item.Value])
                .Where(value => !string.IsNullOrEmpty(value)));
        }

        private static string DegreesMinutesSeconds(Directory gps, int tag)
        {
            Rational[] parts = gps?.GetRationalArray(tag);
            // Each rational is written with the invariant culture, so decimals use "." on any
            // server culture. For example, parts 40/1, 26/1 and 4600/100 give "40 26 46".
            return parts == null ? null : string.Join(" ", parts.Select(p => p.ToDouble().ToString(CultureInfo.InvariantCulture)));
        }
    }
}
