<%@ Page Language="C#" Inherits="DotNetNuke.Framework.CDefault" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>LanraVexGallery</title>
    <meta name="viewport" content="width=device-width" />
</head>
<body>
    <form id="Form" runat="server" enctype="multipart/form-data">
    </form>
</body>
</html>
