/*
 * Data access for the gallery, over ADO.NET. Every query goes through Command, which opens a new
 * connection for each call using the provider and connection string named SiteSqlServer, then
 * binds the name/value pairs as parameters. Execute, Scalar and Select run one command and dispose
 * both the command and its connection. Insert appends SQLite's last_insert_rowid() so the three
 * media insert methods can return the new row's id. ClearNewsAndRotatorCacheByPortal works on the
 * ASP.NET cache only, and LogException writes a row to LVG_ExceptionLog.
 */
namespace LanraVex.Modules.LanraVexGallery
{
    #region Using Statements

    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.Common;
    using System.Web;
    using DotNetNuke.Entities.Portals;

    #endregion

    /// <summary>
    /// The gallery's data layer: ADO.NET through the provider and connection string named SiteSqlServer in web.config
    /// (SQLite here); its tables come from LanraVexGallery.SqlDataProvider beside the module.
    /// </summary>
    public static class DataAcess
    {
        #region Connection

        private static DbCommand Command(string sql, params object[] nameValuePairs)
        {
            // A missing SiteSqlServer entry leaves setting null, so the next line throws
            // NullReferenceException.
            var setting = ConfigurationManager.ConnectionStrings["SiteSqlServer"];
            DbProviderFactory factory = DbProviderFactories.GetFactory(setting.ProviderName);
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = setting.ConnectionString;
            connection.Open();
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < nameValuePairs.Length; i += 2)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = (string)nameValuePairs[i];
                // A C# null becomes DBNull.Value, so an argument such as a null dateTaken or
                // subtitle is stored as SQL NULL.
                parameter.Value = nameValuePairs[i + 1] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        internal static int Execute(string sql, params object[] nameValuePairs)
        {
            using (DbCommand command = Command(sql, nameValuePairs))
            using (command.Connection)
            {
                return command.ExecuteNonQuery();
            }
        }

        internal static object Scalar(string sql, params object[] nameValuePairs)
        {
            using (DbCommand command = Command(sql, nameValuePairs))
            using (command.Connection)
            {
                // ExecuteScalar gives the first column of the first row. It returns null when
                // there are no rows and DBNull when that value is NULL.
                return command.ExecuteScalar();
            }
        }

        internal static DataSet Select(string sql, params object[] nameValuePairs)
        {
            using (DbCommand command = Command(sql, nameValuePairs))
            using (command.Connection)
            using (DbDataReader reader = command.ExecuteReader())
            {
                var ds = new DataSet();
                var table = new DataTable();
                // Load reads every row before the reader and connection are disposed, so the
                // DataSet works without a connection. The result always holds exactly one table,
                // at Tables[0].
                table.Load(reader);
                ds.Tables.Add(table);
                return ds;
            }
        }

        private static int Insert(string sql, params object[] nameValuePairs)
        {
            // Both statements run on the same new connection. The INSERT returns no rows, so the
            // scalar value comes from the SELECT, and no other insert can run on that connection
            // in between. For example, if the new row gets rowid 57, the method returns 57.
            return Convert.ToInt32(Scalar(sql + "; SELECT last_insert_rowid();", nameValuePairs));
        }

        #endregion

        #region Reads

        /// <summary>The thumbnail sizes set up for a gallery, columns in the order the upload code reads them.</summary>
        public static DataSet GetThumbs(int galleryId)
        {
            // The column order is fixed and matches how the upload code reads these columns. Rows
            // come in ThumbId order.
            return Select("SELECT ThumbId, GalleryId, Name, Width, Height, SecondWidth, SecondHeight, AppliesTo, CropVertical, SmartCrop, PortalId, Quality, Folder, InColor FROM LVG_Thumbs WHERE GalleryId = @GalleryId ORDER BY ThumbId", "@GalleryId", galleryId);
        }

        /// <summary>The category that holds a gallery of the portal; -1 when there is none.</summary>
        public static int SelectCategoryId(int portalId, int galleryId)
        {
            object id = Scalar("SELECT CategoryId FROM LVG_Galleries WHERE PortalId = @PortalId AND GalleryId = @GalleryId", "@PortalId", portalId, "@GalleryId", galleryId);
            // With no matching gallery, Scalar returns null and the method gives -1. A NULL
            // CategoryId comes back as DBNull, and Convert.ToInt32 throws InvalidCastException on
            // it.
            return id == null ? -1 : Convert.ToInt32(id);
        }

        /// <summary>The galleries of a category, gallery id first.</summary>
        public static DataSet GetCatGalleries(int categoryId)
        {
            return Select("SELECT GalleryId, Name FROM LVG_Galleries WHERE CategoryId = @CategoryId ORDER BY GalleryId", "@CategoryId", categoryId);
        }

        /// <summary>The media types (Image, Video, Audio, MultiMedia) a role may upload in a module.</summary>
        public static DataSet SelectUploadRolePremissions(int moduleId, string roleName)
        {
            // A role with no upload rows gets a DataSet whose single table is empty.
            return Select("SELECT MediaType FROM LVG_UploadPermissions WHERE ModuleId = @ModuleId AND RoleName = @RoleName", "@ModuleId", moduleId, "@RoleName", roleName);
        }

        #endregion

        #region Inserts and updates

        /// <summary>Adds an image; returns its media id.</summary>
        public static int InsertImage(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description,
            string fileUrl, string mainThumbUrl, string mediaType, string thumbnailUrl, string previewUrl, string embedCode, string fileExtension,
            string linkUrl, string waitsForApproval, string thumbList, string subtitle, DateTime? dateTaken, long fileSize, string exifData,
            float latitude, float longitude, string mediaInfo)
        {
            // Created is always set to the current UTC time here, never by the caller. A null
            // dateTaken stores NULL.
            return Insert("INSERT INTO LVG_Media (PortalId, ModuleId, UserId, GalleryId, CategoryId, Title, Description, FileUrl, MainThumbUrl, MediaType, ThumbnailUrl, PreviewUrl, EmbedCode, FileExtension, LinkUrl, WaitsForApproval, ThumbList, Subtitle, DateTaken, FileSize, ExifData, Latitude, Longitude, MediaInfo, Created) " +
                "VALUES (@PortalId, @ModuleId, @UserId, @GalleryId, @CategoryId, @Title, @Description, @FileUrl, @MainThumbUrl, @MediaType, @ThumbnailUrl, @PreviewUrl, @EmbedCode, @FileExtension, @LinkUrl, @WaitsForApproval, @ThumbList, @Subtitle, @DateTaken, @FileSize, @ExifData, @Latitude, @Longitude, @MediaInfo, @Created)",
                "@PortalId", portalId, "@ModuleId", moduleId, "@UserId", userId, "@GalleryId", galleryId, "@CategoryId", categoryId, "@Title", title,
                "@Description", description, "@FileUrl", fileUrl, "@MainThumbUrl", mainThumbUrl, "@MediaType", mediaType, "@ThumbnailUrl", thumbnailUrl,
                "@PreviewUrl", previewUrl, "@EmbedCode", embedCode, "@FileExtension", fileExtension, "@LinkUrl", linkUrl, "@WaitsForApproval", waitsForApproval,
                "@ThumbList", thumbList, "@Subtitle", subtitle, "@DateTaken", dateTaken, "@FileSize", fileSize, "@ExifData", exifData,
                "@Latitude", latitude, "@Longitude", longitude, "@MediaInfo", mediaInfo, "@Created", DateTime.UtcNow);
        }

        /// <summary>Adds a video or audio file (or link); returns its media id.</summary>
        public static int InsertVideoAudioMediaDataIntoGallery(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title,
            string description, string fileUrl, string mainThumbUrl, string mediaType, string mediaInfo, string thumbnailUrl, string hd,
            string fileExtension, string waitsForApproval, string subtitle, long fileSize, string linkUrl)
        {
            // Image-only columns such as ExifData, Latitude and PreviewUrl are not set, so they
            // keep whatever defaults the table defines.
            return Insert("INSERT INTO LVG_Media (PortalId, ModuleId, UserId, GalleryId, CategoryId, Title, Description, FileUrl, MainThumbUrl, MediaType, MediaInfo, ThumbnailUrl, HD, FileExtension, WaitsForApproval, Subtitle, FileSize, LinkUrl, Created) " +
                "VALUES (@PortalId, @ModuleId, @UserId, @GalleryId, @CategoryId, @Title, @Description, @FileUrl, @MainThumbUrl, @MediaType, @MediaInfo, @ThumbnailUrl, @HD, @FileExtension, @WaitsForApproval, @Subtitle, @FileSize, @LinkUrl, @Created)",
                "@PortalId", portalId, "@ModuleId", moduleId, "@UserId", userId, "@GalleryId", galleryId, "@CategoryId", categoryId, "@Title", title,
                "@Description", description, "@FileUrl", fileUrl, "@MainThumbUrl", mainThumbUrl, "@MediaType", mediaType, "@MediaInfo", mediaInfo,
                "@ThumbnailUrl", thumbnailUrl, "@HD", hd, "@FileExtension", fileExtension, "@WaitsForApproval", waitsForApproval, "@Subtitle", subtitle,
                "@FileSize", fileSize, "@LinkUrl", linkUrl, "@Created", DateTime.UtcNow);
        }

        /// <summary>Adds an embedded video; returns its media id.</summary>
        public static int InsertEmbed(int portalId, int moduleId, int userId, int galleryId, int categoryId, string title, string description,
            string embedCode, string mainThumbUrl, string mediaType, string linkUrl, string thumbnailUrl, string embedType, string waitsForApproval,
            string subtitle)
        {
            // Only embed fields are written. FileUrl, FileSize and FileExtension are left to the
            // table's defaults.
            return Insert("INSERT INTO LVG_Media (PortalId, ModuleId, UserId, GalleryId, CategoryId, Title, Description, EmbedCode, MainThumbUrl, MediaType, LinkUrl, ThumbnailUrl, EmbedType, WaitsForApproval, Subtitle, Created) " +
                "VALUES (@PortalId, @ModuleId, @UserId, @GalleryId, @CategoryId, @Title, @Description, @EmbedCode, @MainThumbUrl, @MediaType, @LinkUrl, @ThumbnailUrl, @EmbedType, @WaitsForApproval, @Subtitle, @Created)",
                "@PortalId", portalId, "@ModuleId", moduleId, "@UserId", userId, "@GalleryId", galleryId, "@CategoryId", categoryId, "@Title", title,
                "@Description", description, "@EmbedCode", embedCode, "@MainThumbUrl", mainThumbUrl, "@MediaType", mediaType, "@LinkUrl", linkUrl,
                "@ThumbnailUrl", thumbnailUrl, "@EmbedType", embedType, "@WaitsForApproval", waitsForApproval, "@Subtitle", subtitle, "@Created", DateTime.UtcNow);
        }

        /// <summary>Stores the thumbnails made for a media row.</summary>
        internal static void UpdateMediaThumbs(int mediaId, string thumbList, string thumbnailUrl, string previewUrl)
        {
            // If mediaId matches no row, nothing changes and no error is raised.
            Execute("UPDATE LVG_Media SET ThumbList = @ThumbList, ThumbnailUrl = @ThumbnailUrl, PreviewUrl = @PreviewUrl WHERE MediaId = @MediaId",
                "@ThumbList", thumbList, "@ThumbnailUrl", thumbnailUrl, "@PreviewUrl", previewUrl, "@MediaId", mediaId);
        }

        public static void UpdateGalleryLastModified(int galleryId, DateTime lastModified)
        {
            // lastModified is stored as given, with no conversion to UTC, unlike the Created
            // values above.
            Execute("UPDATE LVG_Galleries SET LastModified = @LastModified WHERE GalleryId = @GalleryId", "@LastModified", lastModified, "@GalleryId", galleryId);
        }

        /// <summary>Marks the rotators that show a gallery for a refresh.</summary>
        public static void UpdateRotatorGalleryIntegration(int galleryId)
        {
            // The flag is set to 1 on every rotator row for the gallery, whatever its previous
            // value.
            Execute("UPDATE LVG_RotatorGalleries SET NeedsRefresh = 1 WHERE GalleryId = @GalleryId", "@GalleryId", galleryId);
        }

        #endregion

        #region Cache and log

        /// <summary>Drops the cached news and rotator lists of a portal, so new media show at once.</summary>
        public static void ClearNewsAndRotatorCacheByPortal(int portalId)
        {
            // Matching keys are gathered first and removed only after the loop. This keeps the
            // cache unchanged while it is being enumerated.
            var keys = new System.Collections.Generic.List<string>();
            foreach (System.Collections.DictionaryEntry entry in HttpRuntime.Cache)
            {
                string key = (string)entry.Key;
                // The trailing "_" keeps portals apart. For portal 1 the prefix is
                // "LanraVexGalleryNews_1_", which does not match a key for portal 12 such as
                // "LanraVexGalleryNews_12_5".
                if (key.StartsWith("LanraVexGalleryNews_" + portalId + "_") || key.StartsWith("LanraVexGalleryRotator_" + portalId + "_"))
                {
                    keys.Add(key);
                }
            }
            keys.ForEach(k => HttpRuntime.Cache.Remove(k));
        }

        public static void LogException(Exception ex, string place, int userId, PortalSettings portalSettings)
        {
            // ex.ToString() stores the type, message, stack trace and inner exceptions. A null
            // portalSettings throws NullReferenceException before anything is logged.
            Execute("INSERT INTO LVG_ExceptionLog (PortalId, UserId, Place, Message, Details, Logged) VALUES (@PortalId, @UserId, @Place, @Message, @Details, @Logged)",
                "@PortalId", portalSettings.PortalId, "@UserId", userId, "@Place", place, "@Message", ex.Message, "@Details", ex.ToString(), "@Logged", DateTime.UtcNow);
        }

        #endregion
    }
}
