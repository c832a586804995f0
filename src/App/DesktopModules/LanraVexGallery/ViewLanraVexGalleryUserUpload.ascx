<%@ Control Language="C#" AutoEventWireup="true" Inherits="LanraVex.Modules.LanraVexGallery.ViewLanraVexGalleryUserUpload" %>
<%@ Register TagPrefix="dnn" Namespace="DotNetNuke.UI.UserControls" Assembly="DotNetNuke" %>
<%@ Import Namespace="LanraVex.Modules.LanraVexGallery" %>
<div id="mainUpload" runat="server" class="lvgUserUpload">
    <asp:HiddenField ID="hfMainSelectedCategory" runat="server" />
    <asp:Label ID="lblSelectedDataKey2" runat="server" Style="display: none" />
    <asp:Label ID="lblFileName" runat="server" Style="display: none" />
    <asp:Label ID="lblFileName0" runat="server" Style="display: none" />
    <ul class="lvgSections">
        <li id="liMainSectiontext" runat="server"><asp:Label ID="lblManagmentSectionTitle" runat="server" Text="Add media to the gallery" /></li>
        <li><asp:LinkButton ID="btnClose" runat="server" Text="Close" CausesValidation="false" OnClick="btnCloseMM_Click" /></li>
    </ul>
    <asp:Panel ID="pnlMediaUpload" runat="server">
        <asp:Panel ID="pnlMainTopNavigation" runat="server" CssClass="lvgTopNavigation">
            <asp:LinkButton ID="lbImageUpload" runat="server" Text="Images" Visible="false" CausesValidation="false" OnClick="lbImageUpload_Click" />
            <asp:LinkButton ID="btnVideoFiles" runat="server" Text="Video files" Visible="false" CausesValidation="false" OnClick="btnVideoFiles_Click" />
            <asp:LinkButton ID="lbVideoUpload" runat="server" Text="Embedded video" Visible="false" CausesValidation="false" OnClick="lbVideoUpload_Click" />
            <asp:LinkButton ID="lbAudioUpload" runat="server" Text="Audio" Visible="false" CausesValidation="false" OnClick="lbAudioUpload_Click" />
        </asp:Panel>

        <%-- Images --%>
        <asp:Panel ID="pnlImageUpload" runat="server" Visible="false">
            <h2><asp:Label ID="lblAddImages" runat="server" Text="Add images" /></h2>
            <asp:RadioButtonList ID="rblImageUploadType" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rblUpload_SelectedIndexChanged">
                <asp:ListItem Value="Single" Text="One image" />
                <asp:ListItem Value="Multi" Text="Many images" />
            </asp:RadioButtonList>
            <asp:Panel ID="pnlSingleImageUpload" runat="server">
                <h3><asp:Label ID="lblSingleImageTitle" runat="server" Text="One image" /></h3>
                <dnn:LabelControl ID="lblSingleImageUploadTitle" runat="server" Text="Title" />
                <div id="SIUTitleTextBox" runat="server"><asp:TextBox ID="tbImageTitle" runat="server" /></div>
                <div id="DivUseFilenameCB" runat="server"><asp:CheckBox ID="cbSingleImageUploadFilenameAsTitle" runat="server" Text="Use the file name as title" AutoPostBack="true" OnCheckedChanged="cbIUFilenameAsTitle_CheckedChanged" /></div>
                <div id="SIUTitleFeomFilename" runat="server" style="display: none">
                    <asp:CheckBox ID="cbSingleImageUploadRemoveExtenzion" runat="server" Text="Remove the extension" />
                    <asp:CheckBox ID="cbSingleImageUploadTitleReplaceUnderscore" runat="server" Text="Replace _ with a space" />
                    <asp:CheckBox ID="cbSinbleImageUploadTitleReplaceMinus" runat="server" Text="Replace - with a space" />
                    <asp:RadioButtonList ID="rblSingleImageUploadFilenameTitleOptions" runat="server">
                        <asp:ListItem Value="byWord" Text="ALL CAPITALS" />
                        <asp:ListItem Value="bySentenceButLowCase" Text="all small letters" />
                        <asp:ListItem Value="bySentencePlusCapitals" Text="Each Word Capitalised" />
                        <asp:ListItem Value="OnlyFisrtLetterCap" Text="First letter capitalised" />
                    </asp:RadioButtonList>
                </div>
                <div id="DivUseExifMetada" runat="server"><asp:CheckBox ID="cbSingleImageUploadTitleUseMetadata" runat="server" Text="Take the title from the image's metadata" AutoPostBack="true" OnCheckedChanged="cbSingleImageUploadTitleUseMetadata_CheckedChanged" /></div>
                <div id="DivSIUseExifMetadata" runat="server" style="display: none">
                    <asp:CheckBoxList ID="cblSingleImageUploadTitleUseMetadataOptions" runat="server">
                        <asp:ListItem Value="ImageDescription" Text="Description" />
                        <asp:ListItem Value="Artist" Text="Artist" />
                        <asp:ListItem Value="Copyright" Text="Copyright" />
                        <asp:ListItem Value="Make" Text="Camera make" />
                        <asp:ListItem Value="Model" Text="Camera model" />
                        <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                    </asp:CheckBoxList>
                </div>
                <dnn:LabelControl ID="lblSingleImageUploadDescription" runat="server" Text="Description" />
                <div id="DivSIDescriptionTextBox" runat="server"><asp:TextBox ID="tbImageDescription" runat="server" TextMode="MultiLine" /></div>
                <div id="DivSIUseMetadataDescription" runat="server"><asp:CheckBox ID="cbSingleImageUploadseExifMetadataDescription" runat="server" Text="Take the description from the image's metadata" AutoPostBack="true" OnCheckedChanged="cbSingleImageUploadseExifMetadataDescription_CheckedChanged" /></div>
                <div id="DivSIUseExifMetadataDescriptionOptions" runat="server" style="display: none">
                    <asp:CheckBoxList ID="cbSingleImageUploadseExifMetadataDescriptionOptions" runat="server">
                        <asp:ListItem Value="ImageDescription" Text="Description" />
                        <asp:ListItem Value="Artist" Text="Artist" />
                        <asp:ListItem Value="Copyright" Text="Copyright" />
                        <asp:ListItem Value="Make" Text="Camera make" />
                        <asp:ListItem Value="Model" Text="Camera model" />
                        <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                    </asp:CheckBoxList>
                </div>
                <dnn:LabelControl ID="lblSingleUmageUploadUrl" runat="server" Text="Link" />
                <asp:TextBox ID="tbSIImageUrl" runat="server" />
                <dnn:LabelControl ID="lblSingleImageUploadSelectFile" runat="server" Text="Image file" />
                <asp:FileUpload ID="fuImageUpload" runat="server" />
                <asp:Label ID="lblSingleImageUploadMessage" runat="server" />
                <asp:LinkButton ID="btnSingleImageUpload" runat="server" Text="Upload image" ValidationGroup="SingleImage" OnClick="btnUploadImage_Click" />
            </asp:Panel>
            <asp:Panel ID="pnlMultiImageUpload" runat="server" Visible="false">
                <h3><asp:Label ID="lblMultimageUploadMainTitle" runat="server" Text="Many images" /></h3>
                <dnn:LabelControl ID="lblMultiImageUploadTitle" runat="server" Text="Title" />
                <div id="MIUTitleTextBox" runat="server"><asp:TextBox ID="tbMultiImageTitle" runat="server" /></div>
                <div id="MultiDivUseFilenameCB" runat="server"><asp:CheckBox ID="cbMultiImageUploadFilenameAsTitle" runat="server" Text="Use the file name as title" AutoPostBack="true" OnCheckedChanged="cbMultiImageUploadFilenameAsTitle_CheckedChanged" /></div>
                <div id="MIUTitleFeomFilename" runat="server" style="display: none">
                    <asp:CheckBox ID="cbMultiImageUploadRemoveExtenzion" runat="server" Text="Remove the extension" />
                    <asp:CheckBox ID="cbMultiImageUploadTitleReplaceUnderscore" runat="server" Text="Replace _ with a space" />
                    <asp:CheckBox ID="cbMultiImageUploadTitleReplaceMinus" runat="server" Text="Replace - with a space" />
                    <asp:RadioButtonList ID="rblMultiImageUploadFilenameTitleOptions" runat="server">
                        <asp:ListItem Value="ToUpper" Text="ALL CAPITALS" />
                        <asp:ListItem Value="ToLower" Text="all small letters" />
                        <asp:ListItem Value="ToTitle" Text="Each Word Capitalised" />
                        <asp:ListItem Value="FirstLetterCap" Text="First letter capitalised" />
                    </asp:RadioButtonList>
                </div>
                <div id="MultiDivUseExifMetada" runat="server"><asp:CheckBox ID="cbMultiImageUploadTitleUseMetadata" runat="server" Text="Take the title from the image's metadata" AutoPostBack="true" OnCheckedChanged="cbMultiImageUploadTitleUseMetadata_CheckedChanged" /></div>
                <div id="MultiDivSIUseExifMetadata" runat="server" style="display: none">
                    <asp:CheckBoxList ID="cblMultiImageUploadTitleUseMetadataOptions" runat="server">
                        <asp:ListItem Value="ImageDescription" Text="Description" />
                        <asp:ListItem Value="Artist" Text="Artist" />
                        <asp:ListItem Value="Copyright" Text="Copyright" />
                        <asp:ListItem Value="Make" Text="Camera make" />
                        <asp:ListItem Value="Model" Text="Camera model" />
                        <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                    </asp:CheckBoxList>
                </div>
                <dnn:LabelControl ID="lblMultiImageUploadDescription" runat="server" Text="Description" />
                <div id="DivMIDescriptionTextBox" runat="server"><asp:TextBox ID="tbMultiImageDescription" runat="server" TextMode="MultiLine" /></div>
                <div id="DivMIUseMetadataDescription" runat="server"><asp:CheckBox ID="cbMultiImageUploadseExifMetadataDescription" runat="server" Text="Take the description from the image's metadata" AutoPostBack="true" OnCheckedChanged="cbMultiImageUploadseExifMetadataDescription_CheckedChanged" /></div>
                <div id="DivMIUseExifMetadataDescriptionOptions" runat="server" style="display: none">
                    <asp:CheckBoxList ID="cbMultiImageUploadseExifMetadataDescriptionOptions" runat="server">
                        <asp:ListItem Value="ImageDescription" Text="Description" />
                        <asp:ListItem Value="Artist" Text="Artist" />
                        <asp:ListItem Value="Copyright" Text="Copyright" />
                        <asp:ListItem Value="Make" Text="Camera make" />
                        <asp:ListItem Value="Model" Text="Camera model" />
                        <asp:ListItem Value="DateTimeOriginal" Text="Date taken" />
                    </asp:CheckBoxList>
                </div>
                <dnn:LabelControl ID="lblMultiUmageUploadUrl" runat="server" Text="Link" />
                <asp:TextBox ID="tbMIImageUrl" runat="server" />
                <asp:Label ID="lblMultiImageUploadMessage" runat="server" />
                <asp:Panel ID="pnlImageUploadUploadify" runat="server">
                    <asp:FileUpload ID="GalfileInput" runat="server" AllowMultiple="true" />
                </asp:Panel>
                <asp:Panel ID="pnlImageUploadfineUploader" runat="server" Visible="false">
                    <div class="lvgFineUploader" data-select="<%= SelectImages %>" data-endpoint="<%= ControlPath %>UserUploadHandler.ashx?moduleId=<%= ModuleId %>&amp;media=image">
                        <asp:Label ID="galleryFineUploaderSelectFiles" runat="server" Text="Select images" />
                        <asp:Label ID="galleryFineUploaderStartUpload" runat="server" Text="Start the upload" />
                        <asp:Label ID="galleryFineUploaderDragImagesHere" runat="server" Text="Drop images here" />
                    </div>
                </asp:Panel>
                <asp:Button ID="btnSaveMultiImageUpload" runat="server" Text="Save the uploaded images" CausesValidation="false" OnClick="MultiImageUpload" />
            </asp:Panel>
        </asp:Panel>

        <%-- Video files --%>
        <asp:Panel ID="pnlVideoFiles" runat="server" Visible="false">
            <h2><asp:Label ID="lblAddVideo" runat="server" Text="Add videos" /></h2>
            <asp:RadioButtonList ID="rblVideoUploadTypeSelect" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rblVideoUpload_SelectedIndexChanged">
                <asp:ListItem Value="SingleVideoUpload" Text="One video" Selected="True" />
                <asp:ListItem Value="MultiVideoUpload" Text="Many videos" />
                <asp:ListItem Value="AmazonS3" Text="Amazon S3 link" />
                <asp:ListItem Value="Wistia" Text="Wistia" />
            </asp:RadioButtonList>

            <asp:Panel ID="pnlWistiaVideoUpload" runat="server" Visible="false">
                <h3><asp:Label ID="lblUploadToWistiaTopTitle" runat="server" Text="Upload to Wistia" /></h3>
                <dnn:LabelControl ID="lblWistiaUploadVideoTitle" runat="server" Text="Title" />
                <div id="divWistiaVideoTitle" runat="server"><asp:TextBox ID="tbWistiaVideoTitle" runat="server" /></div>
                <asp:CheckBox ID="cbWistiaUploadFilenameAsTitle" runat="server" Text="Use the file name as title" />
                <div id="divWistiaFilenameAsTitle" runat="server">
                    <asp:CheckBox ID="cbWistiaVideoUploadTitleRemoveExtenzion" runat="server" Text="Remove the extension" />
                    <asp:CheckBox ID="cbWistiaVideoUploadTitleReplaceUnderscore" runat="server" Text="Replace _ with a space" />
                    <asp:CheckBox ID="cbWistiaVideoUploadTitleReplaceMinus" runat="server" Text="Replace - with a space" />
                    <asp:RadioButtonList ID="rblWistiaVideoUploadTitleOptions" runat="server">
                        <asp:ListItem Value="AllUpperCase" Text="ALL CAPITALS" />
                        <asp:ListItem Value="AllLowerCase" Text="all small letters" />
                        <asp:ListItem Value="FirstLetterOfWord" Text="Each Word Capitalised" />
                        <asp:ListItem Value="FirstLetterOfSentence" Text="First letter capitalised" />
                    </asp:RadioButtonList>
                </div>
                <dnn:LabelControl ID="lblWistiaVideoUploadSubstitle" runat="server" Text="Subtitle" />
                <asp:TextBox ID="tbWistiaVideoUploadSubstitle" runat="server" />
                <dnn:LabelControl ID="lblWistiaVideoUploadDescription" runat="server" Text="Description" />
                <asp:TextBox ID="tbWistiaVideoDescription" runat="server" TextMode="MultiLine" />
                <dnn:LabelControl ID="lblWistiaUploadWidth" runat="server" Text="Width" />
                <asp:TextBox ID="tbWistiaVideoWidth" runat="server" Text="640" />
                <asp:CompareValidator ID="cvWistiaVideoUploadWidth" runat="server" ControlToValidate="tbWistiaVideoWidth" Operator="DataTypeCheck" Type="Integer" ValidationGroup="Wistia" ErrorMessage="The width is a whole number." />
                <dnn:LabelControl ID="lblWistiaVideoUploadHeight" runat="server" Text="Height" />
                <asp:TextBox ID="tbWistiaVideoHeight" runat="server" Text="360" />
                <asp:CompareValidator ID="cvWistiaVideoUploadHeight" runat="server" ControlToValidate="tbWistiaVideoHeight" Operator="DataTypeCheck" Type="Integer" ValidationGroup="Wistia" ErrorMessage="The height is a whole number." />
                <asp:RadioButtonList ID="rblWistiaVideoThumbnail" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblWistiaVideoThumbnail_SelectedIndexChanged">
                    <asp:ListItem Value="Auto" Text="Wistia's thumbnail" Selected="True" />
                    <asp:ListItem Value="Standard" Text="A standard thumbnail" />
                    <asp:ListItem Value="Upload" Text="Upload a thumbnail" />
                </asp:RadioButtonList>
                <div id="divWistiaUploadThumbnail" runat="server"><asp:FileUpload ID="fuWistiaUploadThumbnail" runat="server" /></div>
                <div id="divWistiaStandardThumbnail" runat="server"><asp:DropDownList ID="ddlWistiaVideoThumbSelect" runat="server" OnLoad="ddlWistiaVideoThumbSelect_Load" /></div>
                <asp:Label ID="lblWistiaUploadMessage" runat="server" />
                <asp:Label ID="lblWistiaSingleUploadMessage" runat="server" />
                <asp:Panel ID="pnlWistiaUploadSingleVideo" runat="server">
                    <asp:FileUpload ID="fuWistiaVideoFileInput" runat="server" />
                    <asp:Button ID="btnWistiaSingleUpload" runat="server" Text="Upload to Wistia" ValidationGroup="Wistia" OnClick="btnWistiaSingleUpload_Click" />
                </asp:Panel>
                <asp:Panel ID="pnlWistiaUploadfineUploader" runat="server" Visible="false">
                    <div class="lvgFineUploader" data-select="<%= SelectVideos %>" data-endpoint="<%= new PortalSettingsController().LoadSettings(PortalId).WistiaUploadUrl %>"
                        data-key="<%= new PortalSettingsController().LoadSettings(PortalId).WistiaAPIKey %>" data-answers="<%= hfWistiaUploadedVideos.ClientID %>">
                        <asp:Label ID="galleryWistiaFineUploaderSelectFiles" runat="server" Text="Select videos" />
                        <asp:Label ID="galleryWistiaFineUploaderStartUpload" runat="server" Text="Start the upload" />
                        <asp:Label ID="galleryWistiaFineUploaderDragImagesHere" runat="server" Text="Drop videos here" />
                    </div>
                    <asp:HiddenField ID="hfWistiaUploadedVideos" runat="server" />
                </asp:Panel>
                <asp:Button ID="btnSaveWistiaVideoUpload" runat="server" Text="Save the Wistia videos" ValidationGroup="Wistia" OnClick="WistiaMultiVideoUpload" />
            </asp:Panel>

            <asp:Panel ID="pnlAmazonS3VideoAupload" runat="server" Visible="false">
                <h3><asp:Label ID="lblAmazonS3Title" runat="server" Text="Amazon S3 video link" /></h3>
                <dnn:LabelControl ID="lblAmazonUploadVideoURL" runat="server" Text="Video URL" />
                <asp:TextBox ID="tbAmazonVideoURL" runat="server" />
                <asp:RequiredFieldValidator ID="rfvAmazonVideoURL" runat="server" ControlToValidate="tbAmazonVideoURL" ValidationGroup="AmazonVideo" ErrorMessage="Enter the video's URL." />
                <dnn:LabelControl ID="lblAmazonUploadVideoTitle" runat="server" Text="Title" />
                <div id="divAmazonVideoTitle" runat="server"><asp:TextBox ID="tbAmazonVideoTitle" runat="server" /></div>
                <asp:CheckBox ID="cbAmazonUploadFilenameAsTitle" runat="server" Text="Use the file name as title" AutoPostBack="true" OnCheckedChanged="cbAmazonUploadFilenameAsTitle_CheckedChanged" />
                <div id="divAmazonFilenameAsTitle" runat="server" style="display: none">
                    <asp:Panel ID="pnlVUFilenameasTitle0" runat="server">
                        <asp:CheckBox ID="cbAmazonVideoUploadTitleRemoveExtenzion" runat="server" Text="Remove the extension" />
                        <asp:CheckBox ID="cbAmazonVideoUploadTitleReplaceUnderscore" runat="server" Text="Replace _ with a space" />
                        <asp:CheckBox ID="cbAmazonVideoUploadTitleReplaceMinus" runat="server" Text="Replace - with a space" />
                        <asp:RadioButtonList ID="rblAmazonVideoUploadTitleOptions" runat="server">
                            <asp:ListItem Value="0" Text="ALL CAPITALS" />
                            <asp:ListItem Value="1" Text="all small letters" />
                            <asp:ListItem Value="2" Text="Each Word Capitalised" />
                            <asp:ListItem Value="3" Text="First letter capitalised" />
                        </asp:RadioButtonList>
                    </asp:Panel>
                </div>
                <dnn:LabelControl ID="lblAmazonVideoUploadDescription" runat="server" Text="Description" />
                <asp:TextBox ID="tbAmazonVideoDescription" runat="server" TextMode="MultiLine" />
                <dnn:LabelControl ID="lblAmazonUploadWidth" runat="server" Text="Width" />
                <asp:TextBox ID="tbAmazonVideoWidth" runat="server" />
                <asp:CompareValidator ID="cvAmazonVideoUploadWidth" runat="server" ControlToValidate="tbAmazonVideoWidth" Operator="DataTypeCheck" Type="Integer" ValidationGroup="AmazonVideo" ErrorMessage="The width is a whole number." />
                <dnn:LabelControl ID="lblAmazonVideoUploadHeight" runat="server" Text="Height" />
                <asp:TextBox ID="tbAmazonVideoHeight" runat="server" />
                <asp:CompareValidator ID="cvAmazonVideoUploadHeight" runat="server" ControlToValidate="tbAmazonVideoHeight" Operator="DataTypeCheck" Type="Integer" ValidationGroup="AmazonVideo" ErrorMessage="The height is a whole number." />
                <dnn:LabelControl ID="lblAmazonVideoUploadThumbnail" runat="server" Text="Thumbnail" />
                <asp:RadioButtonList ID="rblAmazonVideoThumbnailSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblAmazonVideoThumbnailSelect_SelectedIndexChanged">
                    <asp:ListItem Value="Standard" Text="A standard thumbnail" Selected="True" />
                    <asp:ListItem Value="Upload" Text="Upload a thumbnail" />
                </asp:RadioButtonList>
                <div id="divAmazonStandardImage" runat="server">
                    <asp:Label ID="lblAmazonVideoUploadSelectStandardThumbnail" runat="server" Text="Standard thumbnail" />
                    <asp:DropDownList ID="ddlAmazobVideoThumbSelect" runat="server" OnLoad="ddlAmazobVideoThumbSelect_Load" />
                </div>
                <div id="divAmazonUploadThumb" runat="server" style="display: none">
                    <asp:Label ID="lblVideoUploadSelectThumbnailToUpload0" runat="server" Text="Thumbnail to upload" />
                    <asp:FileUpload ID="fuAmazonThumbnail" runat="server" />
                </div>
                <asp:Label ID="lblAmazonUploadMessage" runat="server" />
                <asp:LinkButton ID="btnAmazonVideoUpload" runat="server" Text="Add the video" ValidationGroup="AmazonVideo" OnClick="btnAmazonVideoUpload_Click" />
            </asp:Panel>

            <asp:Panel ID="pnlSingleVideoUpload" runat="server">
                <h3><asp:Label ID="lblSingleVideoUploadTitle" runat="server" Text="One video" /></h3>
                <dnn:LabelControl ID="lblVideoUploadVideoTitle" runat="server" Text="Title" />
                <div id="divVideoTitle" runat="server"><asp:TextBox ID="tbFlashTitle" runat="server" /></div>
                <asp:CheckBox ID="cbVideoUploadFilenameAsTitle" runat="server" Text="Use the file name as title" AutoPostBack="true" OnCheckedChanged="cbvUFilenameAsTitle_CheckedChanged" />
                <div id="divVUFilenameAsTitle" runat="server">
                    <asp:Panel ID="pnlVUFilenameasTitle" runat="server">
                        <asp:CheckBox ID="cbVideoUploadTitleRemoveExtenzion" runat="server" Text="Remove the extension" />
                        <asp:CheckBox ID="cbVideoUploadTitleReplaceUnderscore" runat="server" Text="Replace _ with a space" />
                        <asp:CheckBox ID="cbVideoUploadTitleReplaceMinus" runat="server" Text="Replace - with a space" />
                        <asp:RadioButtonList ID="rblVideoUploadTitleOptions" runat="server">
                            <asp:ListItem Value="0" Text="ALL CAPITALS" />
                            <asp:ListItem Value="1" Text="all small letters" />
                            <asp:ListItem Value="2" Text="Each Word Capitalised" />
                            <asp:ListItem Value="3" Text="First letter capitalised" />
                        </asp:RadioButtonList>
                    </asp:Panel>
                </div>
                <dnn:LabelControl ID="lblVideoUploadDescription" runat="server" Text="Description" />
                <asp:TextBox ID="tbFlashDescription" runat="server" TextMode="MultiLine" />
                <dnn:LabelControl ID="lblVideoUploadWidth" runat="server" Text="Width" />
                <asp:TextBox ID="tbFlashWidth" runat="server" />
                <asp:CompareValidator ID="cvVideoUploadWidth" runat="server" ControlToValidate="tbFlashWidth" Operator="DataTypeCheck" Type="Integer" ValidationGroup="SingleVideo" ErrorMessage="The width is a whole number." />
                <dnn:LabelControl ID="lblVideoUploadHeight" runat="server" Text="Height" />
                <asp:TextBox ID="tbFlashHeight" runat="server" />
                <asp:CompareValidator ID="cvVideoUploadheight" runat="server" ControlToValidate="tbFlashHeight" Operator="DataTypeCheck" Type="Integer" ValidationGroup="SingleVideo" ErrorMessage="The height is a whole number." />
                <dnn:LabelControl ID="lblVideoUploadThumbnail" runat="server" Text="Thumbnail" />
                <asp:RadioButtonList ID="rblVideoThumbnailSelect" runat="server" OnLoad="rblFlashThumbnail_Load">
                    <asp:ListItem Value="0" Text="A standard thumbnail" Selected="True" />
                    <asp:ListItem Value="1" Text="Upload a thumbnail" />
                </asp:RadioButtonList>
                <div id="divVUStandardImage" runat="server">
                    <asp:Label ID="lblVideoUploadSelectStandardThumbnail" runat="server" Text="Standard thumbnail" />
                    <asp:DropDownList ID="ddlVUThumbSelect" runat="server" OnLoad="dllVUThumbSelect_Load" />
                </div>
                <div id="divVUUploadThumb" runat="server">
                    <asp:Label ID="lblVideoUploadSelectThumbnailToUpload" runat="server" Text="Thumbnail to upload" />
                    <asp:FileUpload ID="fuFlashThumbnail" runat="server" />
                </div>
                <dnn:LabelControl ID="lblVideoUploadFileSelect" runat="server" Text="Video file" />
                <asp:FileUpload ID="fuSingleVideoUpload" runat="server" />
                <asp:Label ID="lblSingleVideoUploadMessage" runat="server" />
                <asp:LinkButton ID="btnVideoUpload" runat="server" Text="Upload video" ValidationGroup="SingleVideo" OnClick="btnVideoUpload_Click" />
            </asp:Panel>

            <asp:Panel ID="pnlMultiVideoUpload" runat="server" Visible="false">
                <h3><asp:Label ID="lblMultiVideoUploadTitle" runat="server" Text="Many videos" /></h3>
                <dnn:LabelControl ID="lblMultiVideoUploadVideoTitle" runat="server" Text="Title" />
                <div id="divMultiVideoTitle" runat="server"><asp:TextBox ID="tbMultiFlashTitle" runat="server" /></div>
                <asp:CheckBox ID="cbMultiVideoUploadFilenameAsTitle" runat="server" Text="Use the file name as title" AutoPostBack="true" OnCheckedChanged="cbMultiVideoUploadFilenameAsTitle_CheckedChanged" />
                <div id="divMultiVUFilenameAsTitle" runat="server" style="display: none">
                    <asp:Panel ID="pnlMultiVUFilenameasTitle" runat="server">
                        <asp:CheckBox ID="cbMultiVideoUploadTitleRemoveExtenzion" runat="server" Text="Remove the extension" />
                        <asp:CheckBox ID="cbMultiVideoUploadTitleReplaceUnderscore" runat="server" Text="Replace _ with a space" />
                        <asp:CheckBox ID="cbMultiVideoUploadTitleReplaceMinus" runat="server" Text="Replace - with a space" />
                        <asp:RadioButtonList ID="rblMulitVideoUploadTitleOptionsList" runat="server">
                            <asp:ListItem Value="toupper" Text="ALL CAPITALS" />
                            <asp:ListItem Value="tolower" Text="all small letters" />
                            <asp:ListItem Value="totitle" Text="Each Word Capitalised" />
                            <asp:ListItem Value="tofirstcharupper" Text="First letter capitalised" />
                        </asp:RadioButtonList>
                    </asp:Panel>
                </div>
                <dnn:LabelControl ID="lblMultiVideoUploadDescription" runat="server" Text="Description" />
                <asp:TextBox ID="tbMultiFlashDescription" runat="server" TextMode="MultiLine" />
                <dnn:LabelControl ID="lblMultiVideoUploadWidth" runat="server" Text="Width" />
                <asp:TextBox ID="tbMultiFlashWidth" runat="server" />
                <asp:CompareValidator ID="cvMultiVideoUploadWidth" runat="server" ControlToValidate="tbMultiFlashWidth" Operator="DataTypeCheck" Type="Integer" ValidationGroup="MultiVideo" ErrorMessage="The width is a whole number." />
                <dnn:LabelControl ID="lblMultiVideoUploadHeight" runat="server" Text="Height" />
                <asp:TextBox ID="tbMultiFlashHeight" runat="server" />
                <asp:CompareValidator ID="cvMultiVideoUploadheight" runat="server" ControlToValidate="tbMultiFlashHeight" Operator="DataTypeCheck" Type="Integer" ValidationGroup="MultiVideo" ErrorMessage="The height is a whole number." />
                <dnn:LabelControl ID="lblMultiVideoUploadThumbnail" runat="server" Text="Thumbnail" />
                <asp:RadioButtonList ID="rblMultiVideoThumbnailSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblMultiVideoThumbnailSelect_SelectedIndexChanged">
                    <asp:ListItem Value="Select" Text="A standard thumbnail" Selected="True" />
                    <asp:ListItem Value="Upload" Text="Upload a thumbnail" />
                </asp:RadioButtonList>
                <div id="divMultiVUStandardImage" runat="server">
                    <asp:Label ID="lblMultiVideoUploadSelectStandardThumbnail" runat="server" Text="Standard thumbnail" />
                    <asp:DropDownList ID="ddlMultiVUThumbSelect" runat="server" OnLoad="ddlMultiVUThumbSelect_Load" />
                </div>
                <div id="divMultiVUUploadThumb" runat="server" style="display: none">
                    <asp:Label ID="lblMultiVideoUploadSelectThumbnailToUpload" runat="server" Text="Thumbnail to upload" />
                    <asp:FileUpload ID="fuMultiFlashThumbnail" runat="server" />
                </div>
                <asp:Label ID="lblMultiVideoUploadMessage" runat="server" />
                <asp:Panel ID="pnlVideoUploadUploadify" runat="server">
                    <asp:FileUpload ID="MultiVideoFileInput" runat="server" AllowMultiple="true" />
                </asp:Panel>
                <asp:Panel ID="pnlVideoUploadfineUploader" runat="server" Visible="false">
                    <div class="lvgFineUploader" data-select="<%= SelectVideos %>" data-endpoint="<%= ControlPath %>UserUploadHandler.ashx?moduleId=<%= ModuleId %>&amp;media=video">
                        <asp:Label ID="galleryVideoFineUploaderSelectFiles" runat="server" Text="Select videos" />
                        <asp:Label ID="galleryVideoFineUploaderStartUpload" runat="server" Text="Start the upload" />
                        <asp:Label ID="galleryVideoFineUploaderDragImagesHere" runat="server" Text="Drop videos here" />
                    </div>
                </asp:Panel>
                <asp:Button ID="btnSaveMultiVideoUpload" runat="server" Text="Save the uploaded videos" ValidationGroup="MultiVideo" OnClick="MultiVideoUpload" />
            </asp:Panel>
        </asp:Panel>

        <%-- Embedded video --%>
        <asp:Panel ID="pnlAddEmbededVideo" runat="server" Visible="false">
            <asp:Panel ID="pnlFlashEmbeedFlasf" runat="server">
                <h2><asp:Label ID="lblEmbedVideoTitle" runat="server" Text="Add an embedded video" /></h2>
                <asp:RadioButtonList ID="rblEmbedVideoSourceSelect" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rblEmbedVideoSourceSelect_SelectedIndexChanged">
                    <asp:ListItem Value="Youtube video" Text="YouTube" />
                    <asp:ListItem Value="Vimeo Video" Text="Vimeo" />
                    <asp:ListItem Value="Interview" Text="Interview" />
                    <asp:ListItem Value="Other" Text="Other" />
                </asp:RadioButtonList>
                <asp:RequiredFieldValidator ID="rfvEmbedVideoSourceSelect" runat="server" ControlToValidate="rblEmbedVideoSourceSelect" ValidationGroup="Embed" ErrorMessage="Choose where the video is." />
                <asp:Label ID="Label2" runat="server" Text="Paste the embed code, or the video's address for YouTube and Vimeo." />
                <table>
                    <tr id="trEnterEmbedCodeRow" runat="server">
                        <td><dnn:LabelControl ID="lblEmbedVideoCode" runat="server" Text="Embed code" /></td>
                        <td>
                            <asp:RequiredFieldValidator ID="rfvEmbedVideoCode" runat="server" ControlToValidate="tbVideoEmbedCode" ValidationGroup="Embed" ErrorMessage="Paste the embed code." />
                            <asp:TextBox ID="tbVideoEmbedCode" runat="server" TextMode="MultiLine" />
                        </td>
                    </tr>
                    <tr id="trEmbedVideoDimensions" runat="server">
                        <td><dnn:LabelControl ID="lblEembedVideoUrl" runat="server" Text="Video address" /></td>
                        <td>
                            <asp:TextBox ID="tbEmbedVideoURL" runat="server" />
                            <asp:RequiredFieldValidator ID="rfvEmbedVideoURL" runat="server" ControlToValidate="tbEmbedVideoURL" ValidationGroup="Embed" ErrorMessage="Enter the video's address." />
                            <dnn:LabelControl ID="lblEmbedVideoDimensions" runat="server" Text="Size" />
                            <asp:Label ID="lblEmbedVideoWidth" runat="server" Text="Width" />
                            <asp:TextBox ID="tbEmbedVideoWidth" runat="server" Text="560" />
                            <asp:RequiredFieldValidator ID="rfvEmbedVideoWidth" runat="server" ControlToValidate="tbEmbedVideoWidth" ValidationGroup="Embed" ErrorMessage="Enter the width." />
                            <asp:CompareValidator ID="cvEmbedVideoWidth" runat="server" ControlToValidate="tbEmbedVideoWidth" Operator="DataTypeCheck" Type="Integer" ValidationGroup="Embed" ErrorMessage="The width is a whole number." />
                            <asp:Label ID="lblEmbedVideoHeight" runat="server" Text="Height" />
                            <asp:TextBox ID="tbEmbedVideoHeight" runat="server" Text="315" />
                            <asp:RequiredFieldValidator ID="rfvEmbedVideoCode0" runat="server" ControlToValidate="tbEmbedVideoHeight" ValidationGroup="Embed" ErrorMessage="Enter the height." />
                            <asp:CompareValidator ID="cvEmbedVideoHeight" runat="server" ControlToValidate="tbEmbedVideoHeight" Operator="DataTypeCheck" Type="Integer" ValidationGroup="Embed" ErrorMessage="The height is a whole number." />
                        </td>
                    </tr>
                </table>
                <dnn:LabelControl ID="lblEmbedVideoEnterTitle" runat="server" Text="Title" />
                <asp:TextBox ID="tbFlashEmbedTitle" runat="server" />
                <dnn:LabelControl ID="lblEmbedVideoDescription" runat="server" Text="Description" />
                <asp:TextBox ID="tbFlashEmbedDescription" runat="server" TextMode="MultiLine" />
                <asp:RadioButtonList ID="rblEmbedVideoThumbnail" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblEmbedVideoThumbnail_SelectedIndexChanged">
                    <asp:ListItem Value="useYoutubeThumb" Text="The provider's thumbnail" />
                    <asp:ListItem Value="useDownloadImage" Text="A standard thumbnail" Selected="True" />
                    <asp:ListItem Value="useCustomImage" Text="Upload a thumbnail" />
                </asp:RadioButtonList>
                <div id="divEVEFileUpload" runat="server" style="display: none"><asp:FileUpload ID="fuEmbedAddThumb" runat="server" /></div>
                <div id="divEVESelectThumb" runat="server"><asp:DropDownList ID="ddlVUEVSelectThumbnail" runat="server" OnLoad="ddlVUEVSelectThumbnail_Load" /></div>
                <asp:Label ID="lblEVUploadMessage" runat="server" />
                <asp:LinkButton ID="btnAddEmbedVideo" runat="server" Text="Add the video" ValidationGroup="Embed" OnClick="btnAddEmbedFlash_Click" />
            </asp:Panel>
        </asp:Panel>

        <%-- Audio --%>
        <asp:Panel ID="pnlAudioUpload" runat="server" Visible="false">
            <h2><asp:Label ID="lblAddAudio" runat="server" Text="Add audio" /></h2>
            <asp:RadioButtonList ID="rblAudioUploadSelectType" runat="server" AutoPostBack="true" RepeatDirection="Horizontal" OnSelectedIndexChanged="rblSelectAudioUpload_SelectedIndexChanged">
                <asp:ListItem Value="Single" Text="One file" />
                <asp:ListItem Value="Multi" Text="Many files" Selected="True" />
                <asp:ListItem Value="AmazonS3Audio" Text="Amazon S3 link" />
            </asp:RadioButtonList>

            <asp:Panel ID="pnlAmazonS3AudioUpload" runat="server" Visible="false">
                <h3><asp:Label ID="lblAmazonS3TopTitle" runat="server" Text="Amazon S3 audio link" /></h3>
                <dnn:LabelControl ID="lblAmazonUploadAudioURL" runat="server" Text="Audio URL" />
                <asp:TextBox ID="tbAmazonAudioURL" runat="server" />
                <asp:RequiredFieldValidator ID="rfvAmazonAudioURL" runat="server" ControlToValidate="tbAmazonAudioURL" ValidationGroup="AmazonAudio" ErrorMessage="Enter the audio file's URL." />
                <dnn:LabelControl ID="lblAmazonUploadAudioTitle" runat="server" Text="Title" />
                <div id="divAmazonAudioTitle" runat="server"><asp:TextBox ID="tbAmazonAudioTitle" runat="server" /></div>
                <asp:CheckBox ID="cbAmazonAudioUploadFilenameAsTitle" runat="server" Text="Use the file name as title" AutoPostBack="true" OnCheckedChanged="cbAmazonAudioUploadFilenameAsTitle_CheckedChanged" />
                <div id="divAmazonAudioFilenameAsTitle" runat="server" style="display: none">
                    <asp:Panel ID="pnlVUFilenameasTitle1" runat="server">
                        <asp:CheckBox ID="cbAmazonAudioUploadTitleRemoveExtenzion" runat="server" Text="Remove the extension" />
                        <asp:CheckBox ID="cbAmazonAudioUploadTitleReplaceUnderscore" runat="server" Text="Replace _ with a space" />
                        <asp:CheckBox ID="cbAmazonAudioUploadTitleReplaceMinus" runat="server" Text="Replace - with a space" />
                        <asp:RadioButtonList ID="rblAmazonAudioUploadTitleOptions" runat="server">
                            <asp:ListItem Value="Up" Text="ALL CAPITALS" />
                            <asp:ListItem Value="Low" Text="all small letters" />
                            <asp:ListItem Value="Title" Text="Each Word Capitalised" />
                            <asp:ListItem Value="FCap" Text="First letter capitalised" />
                        </asp:RadioButtonList>
                    </asp:Panel>
                </div>
                <dnn:LabelControl ID="lblAmazonAudioUploadDescription" runat="server" Text="Description" />
                <asp:TextBox ID="tbAmazonAudioDescription" runat="server" TextMode="MultiLine" />
                <dnn:LabelControl ID="lblAmazonAudioUploadThumbnail" runat="server" Text="Thumbnail" />
                <asp:RadioButtonList ID="rblAmazonAudioThumbnailSelect" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblVideoThumbnailSelect_SelectedIndexChanged">
                    <asp:ListItem Value="Standard" Text="A standard thumbnail" Selected="True" />
                    <asp:ListItem Value="Upload" Text="Upload a thumbnail" />
                </asp:RadioButtonList>
                <div id="divAmazonAudioStandardImage" runat="server">
                    <asp:Label ID="lblAmazonAudioUploadSelectStandardThumbnail" runat="server" Text="Standard thumbnail" />
                    <asp:DropDownList ID="ddlAmazobAudioThumbSelect" runat="server" OnLoad="ddlAmazobAudioThumbSelect_Load" />
                </div>
                <div id="divAmazonAudioUploadThumb" runat="server" style="display: none">
                    <asp:Label ID="lblAudioUploadSelectThumbnailToUpload" runat="server" Text="Thumbnail to upload" />
                    <asp:FileUpload ID="fuAmazonAudioThumbnail" runat="server" />
                </div>
                <asp:Label ID="lblAmazonAudioUploadMessage" runat="server" />
                <asp:LinkButton ID="btnAmazonUploadAudio" runat="server" Text="Add the audio" ValidationGroup="AmazonAudio" OnClick="btnAmazonUploadAudio_Click" />
            </asp:Panel>

            <asp:Panel ID="pnlSingleAudioUpload" runat="server" Visible="false">
                <h3><asp:Label ID="lblAudioUploadFile" runat="server" Text="One audio file" /></h3>
                <dnn:LabelControl ID="lblAudioUploadEnterTitle" runat="server" Text="Title" />
                <div id="divAUTitleTextBox" runat="server"><asp:TextBox ID="tbAudioTitle" runat="server" /></div>
                <asp:CheckBox ID="cbAudioUploadFilenameAsTitle" runat="server" Text="Use the file name as title" AutoPostBack="true" OnCheckedChanged="cbAudioUploadFilenameAsTitle_CheckedChanged" />
                <div id="divAUFilenameAsTitle" runat="server" style="display: none">
                    <asp:Panel ID="pnlAUFilenameasTitle" runat="server">
                        <asp:CheckBox ID="cbAudioUploadRemoveExtenzion" runat="server" Text="Remove the extension" />
                        <asp:CheckBox ID="cbAudioUploadTitleReplaceUnderscore" runat="server" Text="Replace _ with a space" />
                        <asp:CheckBox ID="cbAudioUploadTitleReplaceMinus" runat="server" Text="Replace - with a space" />
                        <asp:RadioButtonList ID="rblAudioUploadTitleOptions" runat="server">
                            <asp:ListItem Value="Upper" Text="ALL CAPITALS" />
                            <asp:ListItem Value="Lower" Text="all small letters" />
                            <asp:ListItem Value="Title" Text="Each Word Capitalised" />
                            <asp:ListItem Value="FirstCap" Text="First letter capitalised" />
                        </asp:RadioButtonList>
                    </asp:Panel>
                </div>
                <dnn:LabelControl ID="lblAudioUploadDescription" runat="server" Text="Description" />
                <asp:TextBox ID="tbAudioDescription" runat="server" TextMode="MultiLine" />
                <dnn:LabelControl ID="lblAudioUploadThumbnailSelect" runat="server" Text="Thumbnail" />
                <asp:RadioButtonList ID="rblAudioUploadSelectThumbSource" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblAudioUploadSelectThumbSource_SelectedIndexChanged">
                    <asp:ListItem Value="Standard" Text="A standard thumbnail" Selected="True" />
                    <asp:ListItem Value="Uploaded" Text="Upload a thumbnail" />
                </asp:RadioButtonList>
                <div id="divAUSelectStantard" runat="server"><asp:DropDownList ID="ddlAUSelectSTandThumb" runat="server" OnLoad="ddlAUSelectSTandThumb_Load" /></div>
                <div id="divAUUploadThumb" runat="server" style="display: none"><asp:FileUpload ID="fuAudioUpload" runat="server" /></div>
                <dnn:LabelControl ID="lblAudioUploadSelectFile" runat="server" Text="MP3 file" />
                <asp:FileUpload ID="fuAudio" runat="server" />
                <asp:Label ID="lblAudioUploadMessage" runat="server" />
                <asp:LinkButton ID="btnUploadAudio" runat="server" Text="Upload audio" ValidationGroup="SingleAudio" OnClick="btnUploadAudio_Click" />
            </asp:Panel>

            <asp:Panel ID="pnlMultiAudioUpload" runat="server" Visible="false">
                <h3><asp:Label ID="lblMultiAudioUploadFile" runat="server" Text="Many audio files" /></h3>
                <dnn:LabelControl ID="lblMultiAudioUploadEnterTitle" runat="server" Text="Title" />
                <div id="divMultiAUTitleTextBox" runat="server"><asp:TextBox ID="tbMultiAudioTitle" runat="server" /></div>
                <asp:CheckBox ID="cbMultiAudioUploadFilenameAsTitle" runat="server" Text="Use the file name as title" AutoPostBack="true" OnCheckedChanged="cbMultiAudioUploadFilenameAsTitle_CheckedChanged" />
                <div id="divMultiAUFilenameAsTitle" runat="server" style="display: none">
                    <asp:Panel ID="pnlAUFilenameasTitle0" runat="server">
                        <asp:CheckBox ID="cbMultiAudioUploadRemoveExtenzion" runat="server" Text="Remove the extension" />
                        <asp:CheckBox ID="cbMultiAudioUploadTitleReplaceUnderscore" runat="server" Text="Replace _ with a space" />
                        <asp:CheckBox ID="cbMultiAudioUploadTitleReplaceMinus" runat="server" Text="Replace - with a space" />
                        <asp:RadioButtonList ID="rblMultiAudioUploadTitleOptions" runat="server">
                            <asp:ListItem Value="Upper" Text="ALL CAPITALS" />
                            <asp:ListItem Value="Lower" Text="all small letters" />
                            <asp:ListItem Value="Title" Text="Each Word Capitalised" />
                            <asp:ListItem Value="FirstCap" Text="First letter capitalised" />
                        </asp:RadioButtonList>
                    </asp:Panel>
                </div>
                <dnn:LabelControl ID="lblMultiAudioUploadDescription" runat="server" Text="Description" />
                <asp:TextBox ID="tbMultiAudioDescription" runat="server" TextMode="MultiLine" />
                <dnn:LabelControl ID="lblMultiAudioUploadThumbnailSelect" runat="server" Text="Thumbnail" />
                <asp:RadioButtonList ID="rblMultiAudioUploadSelectThumbSource" runat="server" AutoPostBack="true" OnSelectedIndexChanged="rblMultiAudioUploadSelectThumbSource_SelectedIndexChanged">
                    <asp:ListItem Value="Standard" Text="A standard thumbnail" Selected="True" />
                    <asp:ListItem Value="Uploaded" Text="Upload a thumbnail" />
                </asp:RadioButtonList>
                <div id="divMultiAUSelectStantard" runat="server"><asp:DropDownList ID="ddlMultiAUSelectSTandThumb" runat="server" OnLoad="ddlMultiAUSelectSTandThumb_Load" /></div>
                <div id="divMultiAUUploadThumb" runat="server" style="display: none"><asp:FileUpload ID="fuMultiAudioUpload" runat="server" /></div>
                <asp:Label ID="lblMultiAudioUploadMessage" runat="server" />
                <asp:Panel ID="pnlAudioUploadUploadify" runat="server">
                    <asp:FileUpload ID="MultiAudioFileInput" runat="server" AllowMultiple="true" />
                </asp:Panel>
                <asp:Panel ID="pnlAudioUploadfineUploader" runat="server" Visible="false">
                    <div class="lvgFineUploader" data-select="<%= SelectVideos %>" data-endpoint="<%= ControlPath %>UserUploadHandler.ashx?moduleId=<%= ModuleId %>&amp;media=audio">
                        <asp:Label ID="galleryAudioFineUploaderSelectFiles" runat="server" Text="Select audio files" />
                        <asp:Label ID="galleryAudioFineUploaderStartUpload" runat="server" Text="Start the upload" />
                        <asp:Label ID="galleryAudioFineUploaderDragImagesHere" runat="server" Text="Drop audio files here" />
                    </div>
                </asp:Panel>
                <asp:Button ID="btnSaveMultiAudioUpload" runat="server" Text="Save the uploaded audio files" CausesValidation="false" OnClick="MultiAudioUpload" />
            </asp:Panel>
        </asp:Panel>
    </asp:Panel>
</div>
<script type="text/template" id="lvgUploaderTemplate">
    <div class="qq-uploader-selector qq-uploader">
        <div class="qq-upload-drop-area-selector qq-upload-drop-area" qq-hide-dropzone><span class="qq-upload-drop-area-text-selector"></span></div>
        <div class="qq-upload-button-selector qq-upload-button"><div class="lvgSelectCaption"></div></div>
        <ul class="qq-upload-list-selector qq-upload-list">
            <li>
                <span class="qq-upload-file-selector qq-upload-file"></span>
                <span class="qq-upload-size-selector qq-upload-size"></span>
                <span class="qq-upload-status-text-selector qq-upload-status-text"></span>
                <div class="qq-progress-bar-container-selector"><div class="qq-progress-bar-selector qq-progress-bar"></div></div>
                <span class="qq-upload-spinner-selector qq-upload-spinner"></span>
                <button type="button" class="qq-upload-cancel-selector qq-upload-cancel">&times;</button>
            </li>
        </ul>
    </div>
</script>
<script type="text/javascript">
    jQuery(function ($) {
        <%= jQuery %>each($('.lvgFineUploader'), function () {
            var box = $(this), area = $('<div/>').appendTo(box), key = box.data('key'), answers = [];
            area.fineUploader({
                template: 'lvgUploaderTemplate',
                autoUpload: false,
                request: key ? { endpoint: box.data('endpoint'), inputName: 'file', params: { api_password: key } } : { endpoint: box.data('endpoint') },
                cors: { expected: !!key },
                callbacks: {
                    onComplete: function (id, name, response) {
                        if (key && response && response.hashed_id) {
                            response.filename = name;
                            answers.push(response);
                            $('#' + box.data('answers')).val(JSON.stringify(answers));
                        }
                    }
                }
            });
            area.find('.lvgSelectCaption').text(box.data('select'));
            $('<button type="button" class="lvgStartUpload"/>').text('<%= HttpUtility.JavaScriptStringEncode(startUpload) %>').appendTo(box)
                .click(function () { area.fineUploader('uploadStoredFiles'); });
            $('<button type="button" class="lvgClearQueue"/>').text('<%= HttpUtility.JavaScriptStringEncode(ClearQueue) %>').appendTo(box)
                .click(function () { area.fineUploader('reset'); answers = []; $('#' + box.data('answers')).val(''); });
        });
    });
</script>
