<%@ Page Language="C#" AutoEventWireup="true" Inherits="SyncDataToLIM_ChangeMemberGroup" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Change Member Group</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:DropDownList ID="ddlMemberGroup" runat="server" DataTextField="MemberGroupName" DataValueField="MemberGroupID" />
        <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
        <asp:Label ID="lbResult" runat="server" />
    </form>
</body>
</html>
