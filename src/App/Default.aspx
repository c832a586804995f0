<%@ Page Language="C#" Inherits="DotNetNuke.Framework.CDefault" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>LanraVexGallery</title>
    <meta name="viewport" content="width=device-width" />
    <%-- DNN puts its jQuery on every page before the modules' scripts --%>
    <script type="text/javascript" src="/Resources/Shared/Scripts/jquery/jquery.js"></script>
</head>
<body>
    <form id="Form" runat="server" enctype="multipart/form-data">
    </form>
</body>
</html>
