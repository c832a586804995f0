namespace LanraVex.Modules.LanraVexGallery.StringTable
{
    using System.Collections.Generic;

    /// <summary>
    /// The module's string table: the texts the Wistia, close and upload-type code reads by number.
    /// </summary>
    public static class StringTable
    {
        /// <summary>
        /// Keys are the fixed ids callers pass, not positions. Some texts sit under more than one
        /// key (2394 and 2502, 2388 and 2586), so check every key before changing a text.
        /// </summary>
        private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
        {
            { 1358, "False" },
            { 2388, "." },
            { 2394, "LanraVexGallery/" },
            { 2434, "/" },
            { 2440, ".jpg" },
            { 2502, "LanraVexGallery/" },
            { 2542, "/" },
            { 2548, "&" },
            { 2586, "." },
            { 2592, "_" },
            { 2598, " " },
            { 2604, "-" },
            { 2610, "AllUpperCase" },
            { 2638, "AllLowerCase" },
            { 2666, "FirstLetterOfWord" },
            { 2704, "en-US" },
            { 2718, "FirstLetterOfSentence" },
            { 2788, "success" },
            { 3034, "NoThumbnailFile.Text" },
            { 3384, "Standard" },
            { 3404, "html5gallery/images/thumbs/" },
            { 3422, "Upload" },
            { 3818, "px;height:" },
            { 5704, "Wistia Upload" },
            { 5734, "WistiaUploadSuccess.Text" },
            { 5990, "Auto" },
            { 6648, "Wistia:" },
            { 6666, "<iframe src=\"//fast.wistia.net/embed/iframe/" },
            { 6758, "\" allowtransparency=\"true\" frameborder=\"0\" height=\"" },
            { 6864, "\" width=\"" },
            { 6892, "\" style=\"width:" },
            { 7144, "px\"></iframe>" },
            { 7170, "https://fast.wistia.net/embed/iframe/" },
            { 7246, "CatID" },
            { 7264, "CatID=" },
            { 7284, "ItemID" },
            { 7300, "ItemID=" },
            { 7318, "Single" },
            { 7334, "Multi" },
            { 7348, "MultiVideoUpload" },
            { 7384, "AmazonS3" },
            { 7404, "SingleVideoUpload" },
            { 7442, "Wistia" },
            { 7458, "AmazonS3Audio" }
        };

        public static string GetString(int id)
        {
            // The indexer throws KeyNotFoundException for an id that is not listed. There is no
            // fallback text, so every id a caller uses must have an entry here.
            return Strings[id];
        }
    }
}
