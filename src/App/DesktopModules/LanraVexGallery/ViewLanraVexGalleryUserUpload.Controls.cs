using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke;
using DotNetNuke.Common;
using DotNetNuke.Common.Lists;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Security.Permissions;
using Newtonsoft.Json;
using DotNetNuke.Entities.Users;
using DotNetNuke.Entities.Icons;

namespace LanraVex.Modules.LanraVexGallery
{
	/// <summary>
	/// View of LanraVexGallery
	/// </summary>
	public partial class ViewLanraVexGalleryUserUpload : DotNetNuke.Entities.Modules.PortalModuleBase
	{
		#region Controls

		/// <summary>
		/// Each protected field here is bound at runtime to the server control in the markup whose
		/// ID matches its name, so renaming a field without renaming that ID leaves the field null.
		/// The fields must stay protected or public, because the page class built from the markup
		/// derives from this class and assigns them; a private field would never be set.
		/// </summary>
		protected Label lblManagmentSectionTitle;
		/// <summary>
		/// HtmlGenericControl fields bind only to elements marked runat="server". Setting Visible
		/// to false on such a wrapper drops it and all its children from the response, so client
		/// script that looks them up by id finds nothing.
		/// </summary>
		protected HtmlGenericControl liMainSectiontext;
		/// <summary>
		/// A LinkButton renders as a link that posts back through script, so it does nothing when
		/// script is off. The Button fields further down submit the form without script.
		/// </summary>
		protected LinkButton btnClose;
		protected Panel pnlMainTopNavigation;
		protected LinkButton lbImageUpload;
		protected LinkButton btnVideoFiles;
		protected LinkButton lbVideoUpload;
		protected LinkButton lbAudioUpload;
		protected Label lblAddImages;
		protected RadioButtonList rblImageUploadType;
		protected Label lblSingleImageTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblSingleImageUploadTitle;
		protected TextBox tbImageTitle;
		protected HtmlGenericControl SIUTitleTextBox;
		protected CheckBox cbSingleImageUploadFilenameAsTitle;
		protected HtmlGenericControl DivUseFilenameCB;
		protected CheckBox cbSingleImageUploadRemoveExtenzion;
		protected CheckBox cbSingleImageUploadTitleReplaceUnderscore;
		protected CheckBox cbSinbleImageUploadTitleReplaceMinus;
		protected RadioButtonList rblSingleImageUploadFilenameTitleOptions;
		protected HtmlGenericControl SIUTitleFeomFilename;
		protected CheckBox cbSingleImageUploadTitleUseMetadata;
		protected HtmlGenericControl DivUseExifMetada;
		protected CheckBoxList cblSingleImageUploadTitleUseMetadataOptions;
		protected HtmlGenericControl DivSIUseExifMetadata;
		protected DotNetNuke.UI.UserControls.LabelControl lblSingleImageUploadDescription;
		protected TextBox tbImageDescription;
		protected HtmlGenericControl DivSIDescriptionTextBox;
		protected CheckBox cbSingleImageUploadseExifMetadataDescription;
		protected HtmlGenericControl DivSIUseMetadataDescription;
		protected CheckBoxList cbSingleImageUploadseExifMetadataDescriptionOptions;
		protected HtmlGenericControl DivSIUseExifMetadataDescriptionOptions;
		protected DotNetNuke.UI.UserControls.LabelControl lblSingleUmageUploadUrl;
		protected TextBox tbSIImageUrl;
		protected DotNetNuke.UI.UserControls.LabelControl lblSingleImageUploadSelectFile;
		protected FileUpload fuImageUpload;
		protected Label lblSingleImageUploadMessage;
		protected Label lblFileName;
		/// <summary>
		/// A hidden field's Value comes back from the browser on each postback, so server code
		/// reads whatever the client posted, not what the server last wrote.
		/// </summary>
		protected HiddenField hfMainSelectedCategory;
		protected Label lblSelectedDataKey2;
		protected LinkButton btnSingleImageUpload;
		protected Panel pnlSingleImageUpload;
		protected Label lblMultimageUploadMainTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiImageUploadTitle;
		protected TextBox tbMultiImageTitle;
		protected HtmlGenericControl MIUTitleTextBox;
		protected CheckBox cbMultiImageUploadFilenameAsTitle;
		protected HtmlGenericControl MultiDivUseFilenameCB;
		protected CheckBox cbMultiImageUploadRemoveExtenzion;
		protected CheckBox cbMultiImageUploadTitleReplaceUnderscore;
		protected CheckBox cbMultiImageUploadTitleReplaceMinus;
		protected RadioButtonList rblMultiImageUploadFilenameTitleOptions;
		protected HtmlGenericControl MIUTitleFeomFilename;
		protected CheckBox cbMultiImageUploadTitleUseMetadata;
		protected HtmlGenericControl MultiDivUseExifMetada;
		protected CheckBoxList cblMultiImageUploadTitleUseMetadataOptions;
		protected HtmlGenericControl MultiDivSIUseExifMetadata;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiImageUploadDescription;
		protected TextBox tbMultiImageDescription;
		protected HtmlGenericControl DivMIDescriptionTextBox;
		protected CheckBox cbMultiImageUploadseExifMetadataDescription;
		protected HtmlGenericControl DivMIUseMetadataDescription;
		protected CheckBoxList cbMultiImageUploadseExifMetadataDescriptionOptions;
		protected HtmlGenericControl DivMIUseExifMetadataDescriptionOptions;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiUmageUploadUrl;
		protected TextBox tbMIImageUrl;
		protected Label lblMultiImageUploadMessage;
		protected Label lblFileName0;
		protected FileUpload GalfileInput;
		protected Panel pnlImageUploadUploadify;
		protected Label galleryFineUploaderSelectFiles;
		protected Label galleryFineUploaderStartUpload;
		protected Label galleryFineUploaderDragImagesHere;
		protected Panel pnlImageUploadfineUploader;
		protected Button btnSaveMultiImageUpload;
		protected Panel pnlMultiImageUpload;
		protected Panel pnlImageUpload;
		protected Label lblAddVideo;
		protected RadioButtonList rblVideoUploadTypeSelect;
		protected Label lblUploadToWistiaTopTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblWistiaUploadVideoTitle;
		protected TextBox tbWistiaVideoTitle;
		protected HtmlGenericControl divWistiaVideoTitle;
		protected CheckBox cbWistiaUploadFilenameAsTitle;
		protected CheckBox cbWistiaVideoUploadTitleRemoveExtenzion;
		protected CheckBox cbWistiaVideoUploadTitleReplaceUnderscore;
		protected CheckBox cbWistiaVideoUploadTitleReplaceMinus;
		protected RadioButtonList rblWistiaVideoUploadTitleOptions;
		protected HtmlGenericControl divWistiaFilenameAsTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblWistiaVideoUploadSubstitle;
		protected TextBox tbWistiaVideoUploadSubstitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblWistiaVideoUploadDescription;
		protected TextBox tbWistiaVideoDescription;
		protected DotNetNuke.UI.UserControls.LabelControl lblWistiaUploadWidth;
		protected TextBox tbWistiaVideoWidth;
		/// <summary>
		/// A CompareValidator lets an empty box pass and only checks text that is present. A blank
		/// width therefore gets through unless a RequiredFieldValidator also watches the same box.
		/// </summary>
		protected CompareValidator cvWistiaVideoUploadWidth;
		protected DotNetNuke.UI.UserControls.LabelControl lblWistiaVideoUploadHeight;
		protected TextBox tbWistiaVideoHeight;
		protected CompareValidator cvWistiaVideoUploadHeight;
		protected RadioButtonList rblWistiaVideoThumbnail;
		protected FileUpload fuWistiaUploadThumbnail;
		protected HtmlGenericControl divWistiaUploadThumbnail;
		protected DropDownList ddlWistiaVideoThumbSelect;
		protected HtmlGenericControl divWistiaStandardThumbnail;
		protected Label lblWistiaUploadMessage;
		protected Label lblWistiaSingleUploadMessage;
		protected FileUpload fuWistiaVideoFileInput;
		protected Button btnWistiaSingleUpload;
		protected Panel pnlWistiaUploadSingleVideo;
		protected Label galleryWistiaFineUploaderSelectFiles;
		protected Label galleryWistiaFineUploaderStartUpload;
		protected Label galleryWistiaFineUploaderDragImagesHere;
		protected HiddenField hfWistiaUploadedVideos;
		protected Panel pnlWistiaUploadfineUploader;
		protected Button btnSaveWistiaVideoUpload;
		protected Panel pnlWistiaVideoUpload;
		protected Label lblAmazonS3Title;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonUploadVideoURL;
		protected TextBox tbAmazonVideoURL;
		/// <summary>
		/// A validator inside a panel whose Visible is false always passes. Only the validators of
		/// the upload section currently shown can block a postback.
		/// </summary>
		protected RequiredFieldValidator rfvAmazonVideoURL;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonUploadVideoTitle;
		protected TextBox tbAmazonVideoTitle;
		protected HtmlGenericControl divAmazonVideoTitle;
		protected CheckBox cbAmazonUploadFilenameAsTitle;
		protected CheckBox cbAmazonVideoUploadTitleRemoveExtenzion;
		protected CheckBox cbAmazonVideoUploadTitleReplaceUnderscore;
		protected CheckBox cbAmazonVideoUploadTitleReplaceMinus;
		protected RadioButtonList rblAmazonVideoUploadTitleOptions;
		protected Panel pnlVUFilenameasTitle0;
		protected HtmlGenericControl divAmazonFilenameAsTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonVideoUploadDescription;
		protected TextBox tbAmazonVideoDescription;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonUploadWidth;
		protected TextBox tbAmazonVideoWidth;
		protected CompareValidator cvAmazonVideoUploadWidth;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonVideoUploadHeight;
		protected TextBox tbAmazonVideoHeight;
		protected CompareValidator cvAmazonVideoUploadHeight;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonVideoUploadThumbnail;
		protected RadioButtonList rblAmazonVideoThumbnailSelect;
		protected Label lblAmazonVideoUploadSelectStandardThumbnail;
		protected DropDownList ddlAmazobVideoThumbSelect;
		protected HtmlGenericControl divAmazonStandardImage;
		protected Label lblVideoUploadSelectThumbnailToUpload0;
		protected FileUpload fuAmazonThumbnail;
		protected HtmlGenericControl divAmazonUploadThumb;
		protected Label lblAmazonUploadMessage;
		protected LinkButton btnAmazonVideoUpload;
		protected Panel pnlAmazonS3VideoAupload;
		protected Label lblSingleVideoUploadTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblVideoUploadVideoTitle;
		protected TextBox tbFlashTitle;
		protected HtmlGenericControl divVideoTitle;
		protected CheckBox cbVideoUploadFilenameAsTitle;
		protected CheckBox cbVideoUploadTitleRemoveExtenzion;
		protected CheckBox cbVideoUploadTitleReplaceUnderscore;
		protected CheckBox cbVideoUploadTitleReplaceMinus;
		protected RadioButtonList rblVideoUploadTitleOptions;
		protected Panel pnlVUFilenameasTitle;
		protected HtmlGenericControl divVUFilenameAsTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblVideoUploadDescription;
		protected TextBox tbFlashDescription;
		protected DotNetNuke.UI.UserControls.LabelControl lblVideoUploadWidth;
		protected TextBox tbFlashWidth;
		protected CompareValidator cvVideoUploadWidth;
		protected DotNetNuke.UI.UserControls.LabelControl lblVideoUploadHeight;
		protected TextBox tbFlashHeight;
		protected CompareValidator cvVideoUploadheight;
		protected DotNetNuke.UI.UserControls.LabelControl lblVideoUploadThumbnail;
		protected RadioButtonList rblVideoThumbnailSelect;
		protected Label lblVideoUploadSelectStandardThumbnail;
		protected DropDownList ddlVUThumbSelect;
		protected HtmlGenericControl divVUStandardImage;
		protected Label lblVideoUploadSelectThumbnailToUpload;
		protected FileUpload fuFlashThumbnail;
		protected HtmlGenericControl divVUUploadThumb;
		protected DotNetNuke.UI.UserControls.LabelControl lblVideoUploadFileSelect;
		protected FileUpload fuSingleVideoUpload;
		protected Label lblSingleVideoUploadMessage;
		protected LinkButton btnVideoUpload;
		protected Panel pnlSingleVideoUpload;
		protected Label lblMultiVideoUploadTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiVideoUploadVideoTitle;
		protected TextBox tbMultiFlashTitle;
		protected HtmlGenericControl divMultiVideoTitle;
		protected CheckBox cbMultiVideoUploadFilenameAsTitle;
		protected CheckBox cbMultiVideoUploadTitleRemoveExtenzion;
		protected CheckBox cbMultiVideoUploadTitleReplaceUnderscore;
		protected CheckBox cbMultiVideoUploadTitleReplaceMinus;
		protected RadioButtonList rblMulitVideoUploadTitleOptionsList;
		protected Panel pnlMultiVUFilenameasTitle;
		protected HtmlGenericControl divMultiVUFilenameAsTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiVideoUploadDescription;
		protected TextBox tbMultiFlashDescription;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiVideoUploadWidth;
		protected TextBox tbMultiFlashWidth;
		protected CompareValidator cvMultiVideoUploadWidth;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiVideoUploadHeight;
		protected TextBox tbMultiFlashHeight;
		protected CompareValidator cvMultiVideoUploadheight;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiVideoUploadThumbnail;
		protected RadioButtonList rblMultiVideoThumbnailSelect;
		protected Label lblMultiVideoUploadSelectStandardThumbnail;
		protected DropDownList ddlMultiVUThumbSelect;
		protected HtmlGenericControl divMultiVUStandardImage;
		protected Label lblMultiVideoUploadSelectThumbnailToUpload;
		protected FileUpload fuMultiFlashThumbnail;
		protected HtmlGenericControl divMultiVUUploadThumb;
		protected Label lblMultiVideoUploadMessage;
		protected FileUpload MultiVideoFileInput;
		protected Panel pnlVideoUploadUploadify;
		protected Label galleryVideoFineUploaderSelectFiles;
		protected Label galleryVideoFineUploaderStartUpload;
		protected Label galleryVideoFineUploaderDragImagesHere;
		protected Panel pnlVideoUploadfineUploader;
		protected Button btnSaveMultiVideoUpload;
		protected Panel pnlMultiVideoUpload;
		protected Panel pnlVideoFiles;
		protected Label lblEmbedVideoTitle;
		protected RadioButtonList rblEmbedVideoSourceSelect;
		/// <summary>
		/// On a RadioButtonList this validator fails while no item is selected.
		/// </summary>
		protected RequiredFieldValidator rfvEmbedVideoSourceSelect;
		protected Label Label2;
		protected DotNetNuke.UI.UserControls.LabelControl lblEmbedVideoCode;
		protected RequiredFieldValidator rfvEmbedVideoCode;
		protected TextBox tbVideoEmbedCode;
		protected HtmlTableRow trEnterEmbedCodeRow;
		protected DotNetNuke.UI.UserControls.LabelControl lblEembedVideoUrl;
		protected TextBox tbEmbedVideoURL;
		protected RequiredFieldValidator rfvEmbedVideoURL;
		protected DotNetNuke.UI.UserControls.LabelControl lblEmbedVideoDimensions;
		protected Label lblEmbedVideoWidth;
		protected TextBox tbEmbedVideoWidth;
		/// <summary>
		/// The RequiredFieldValidator sits next to the CompareValidator because the
		/// CompareValidator alone would accept an empty width.
		/// </summary>
		protected RequiredFieldValidator rfvEmbedVideoWidth;
		protected CompareValidator cvEmbedVideoWidth;
		protected Label lblEmbedVideoHeight;
		protected TextBox tbEmbedVideoHeight;
		protected RequiredFieldValidator rfvEmbedVideoCode0;
		protected CompareValidator cvEmbedVideoHeight;
		protected HtmlTableRow trEmbedVideoDimensions;
		protected DotNetNuke.UI.UserControls.LabelControl lblEmbedVideoEnterTitle;
		protected TextBox tbFlashEmbedTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblEmbedVideoDescription;
		protected TextBox tbFlashEmbedDescription;
		protected RadioButtonList rblEmbedVideoThumbnail;
		protected FileUpload fuEmbedAddThumb;
		protected HtmlGenericControl divEVEFileUpload;
		protected DropDownList ddlVUEVSelectThumbnail;
		protected HtmlGenericControl divEVESelectThumb;
		protected Label lblEVUploadMessage;
		protected LinkButton btnAddEmbedVideo;
		protected Panel pnlFlashEmbeedFlasf;
		protected Panel pnlAddEmbededVideo;
		protected Label lblAddAudio;
		protected RadioButtonList rblAudioUploadSelectType;
		protected Label lblAmazonS3TopTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonUploadAudioURL;
		protected TextBox tbAmazonAudioURL;
		protected RequiredFieldValidator rfvAmazonAudioURL;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonUploadAudioTitle;
		protected TextBox tbAmazonAudioTitle;
		protected HtmlGenericControl divAmazonAudioTitle;
		protected CheckBox cbAmazonAudioUploadFilenameAsTitle;
		protected CheckBox cbAmazonAudioUploadTitleRemoveExtenzion;
		protected CheckBox cbAmazonAudioUploadTitleReplaceUnderscore;
		protected CheckBox cbAmazonAudioUploadTitleReplaceMinus;
		protected RadioButtonList rblAmazonAudioUploadTitleOptions;
		protected Panel pnlVUFilenameasTitle1;
		protected HtmlGenericControl divAmazonAudioFilenameAsTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonAudioUploadDescription;
		protected TextBox tbAmazonAudioDescription;
		protected DotNetNuke.UI.UserControls.LabelControl lblAmazonAudioUploadThumbnail;
		protected RadioButtonList rblAmazonAudioThumbnailSelect;
		protected Label lblAmazonAudioUploadSelectStandardThumbnail;
		protected DropDownList ddlAmazobAudioThumbSelect;
		protected HtmlGenericControl divAmazonAudioStandardImage;
		protected Label lblAudioUploadSelectThumbnailToUpload;
		protected FileUpload fuAmazonAudioThumbnail;
		protected HtmlGenericControl divAmazonAudioUploadThumb;
		protected Label lblAmazonAudioUploadMessage;
		protected LinkButton btnAmazonUploadAudio;
		protected Panel pnlAmazonS3AudioUpload;
		protected Label lblAudioUploadFile;
		protected DotNetNuke.UI.UserControls.LabelControl lblAudioUploadEnterTitle;
		protected TextBox tbAudioTitle;
		protected HtmlGenericControl divAUTitleTextBox;
		protected CheckBox cbAudioUploadFilenameAsTitle;
		protected CheckBox cbAudioUploadRemoveExtenzion;
		protected CheckBox cbAudioUploadTitleReplaceUnderscore;
		protected CheckBox cbAudioUploadTitleReplaceMinus;
		protected RadioButtonList rblAudioUploadTitleOptions;
		protected Panel pnlAUFilenameasTitle;
		protected HtmlGenericControl divAUFilenameAsTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblAudioUploadDescription;
		protected TextBox tbAudioDescription;
		protected DotNetNuke.UI.UserControls.LabelControl lblAudioUploadThumbnailSelect;
		protected RadioButtonList rblAudioUploadSelectThumbSource;
		protected DropDownList ddlAUSelectSTandThumb;
		protected HtmlGenericControl divAUSelectStantard;
		protected FileUpload fuAudioUpload;
		protected HtmlGenericControl divAUUploadThumb;
		protected DotNetNuke.UI.UserControls.LabelControl lblAudioUploadSelectFile;
		protected FileUpload fuAudio;
		protected Label lblAudioUploadMessage;
		protected LinkButton btnUploadAudio;
		protected Panel pnlSingleAudioUpload;
		protected Label lblMultiAudioUploadFile;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiAudioUploadEnterTitle;
		protected TextBox tbMultiAudioTitle;
		protected HtmlGenericControl divMultiAUTitleTextBox;
		protected CheckBox cbMultiAudioUploadFilenameAsTitle;
		protected CheckBox cbMultiAudioUploadRemoveExtenzion;
		protected CheckBox cbMultiAudioUploadTitleReplaceUnderscore;
		protected CheckBox cbMultiAudioUploadTitleReplaceMinus;
		protected RadioButtonList rblMultiAudioUploadTitleOptions;
		protected Panel pnlAUFilenameasTitle0;
		protected HtmlGenericControl divMultiAUFilenameAsTitle;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiAudioUploadDescription;
		protected TextBox tbMultiAudioDescription;
		protected DotNetNuke.UI.UserControls.LabelControl lblMultiAudioUploadThumbnailSelect;
		protected RadioButtonList rblMultiAudioUploadSelectThumbSource;
		protected DropDownList ddlMultiAUSelectSTandThumb;
		protected HtmlGenericControl divMultiAUSelectStantard;
		protected FileUpload fuMultiAudioUpload;
		protected HtmlGenericControl divMultiAUUploadThumb;
		protected Label lblMultiAudioUploadMessage;
		protected FileUpload MultiAudioFileInput;
		protected Panel pnlAudioUploadUploadify;
		protected Label galleryAudioFineUploaderSelectFiles;
		protected Label galleryAudioFineUploaderStartUpload;
		protected Label galleryAudioFineUploaderDragImagesHere;
		protected Panel pnlAudioUploadfineUploader;
		protected Button btnSaveMultiAudioUpload;
		protected Panel pnlMultiAudioUpload;
		protected Panel pnlAudioUpload;
		protected Panel pnlMediaUpload;
		protected HtmlGenericControl mainUpload;

		#endregion

		/// <summary>
		/// This is null until some code assigns it, as reference fields default to null.
		/// </summary>
		public string DirToSave;

		/// <summary>
		/// Both are zero until assigned, as int fields default to zero.
		/// </summary>
		private int ThumbWidth;
		private int ThumbHeight;

		#region Profile and application property

		/// <summary>
		/// The new modifier hides the base member instead of overriding it. Code that holds this
		/// control through a base-class reference reaches the base Profile, not this one. The cast
		/// throws InvalidCastException when Context.Profile is some other profile type, and it
		/// yields null when Context.Profile is null.
		/// </summary>
		protected new DefaultProfile Profile
		{
			get
			{
				return (DefaultProfile) this.Context.Profile;
			}

		}

		/// <summary>
		/// This also hides the base member rather than overriding it. The cast throws
		/// InvalidCastException whenever the running application instance is not an
		/// ASP.global_asax.
		/// </summary>
		protected new ASP.global_asax ApplicationInstance
		{
			get
			{
				return (ASP.global_asax) this.Context.ApplicationInstance;
			}

		}

		#endregion

		#region vars etc

		protected string CSSFile;
		
		protected string MyFlashPath;
		/// <summary>
		/// These fields live on the control instance, and ASP.NET creates a new instance for every
		/// request. Their values are lost on postback unless they are kept elsewhere, for example
		/// in view state.
		/// </summary>
		public int SomeCounter;
		public bool procitano;
		protected string resourcefile;
		/// <summary>
		/// The string fields are null until assigned, so writing one into the page before it is set
		/// outputs nothing.
		/// </summary>
		public string jQuery;
		public string startUpload;
		public string ClearQueue;
		public string SelectImages;
		public string SelectVideos;
		/// <summary>
		/// This is false until assigned.
		/// </summary>
		public bool useHtmlUpload;
		#endregion

	}

}
