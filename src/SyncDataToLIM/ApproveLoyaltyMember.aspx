<%@ Page Language="C#" AutoEventWireup="true" Inherits="SyncDataToLIM_ApproveLoyaltyMember" EnableEventValidation="false" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>Approve Loyalty Member Data</title>
    <script type="text/javascript">
        function UpdateSingleRow(id, name) {
            if (confirm('Send ' + name + ' ?')) __doPostBack('MyServerSideFunction', id);
        }
        function ClearSingleRow(id, name) {
            if (confirm('Clear ' + name + ' ?')) __doPostBack('MyClearFunction', id);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <div><asp:Label ID="Label1" runat="server" Font-Bold="true" /></div>
        <h2><asp:Label ID="lbHeader" runat="server" /></h2>
        <table>
            <tr>
                <td><asp:Label ID="lbTypeFilter" runat="server" /></td>
                <td><asp:RadioButtonList ID="radioListType" runat="server" RepeatDirection="Horizontal" />
                    <asp:TextBox ID="txtFilter" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lbAuthenStatus" runat="server" /></td>
                <td><asp:DropDownList ID="ddlAuthenStatus" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="Label2" runat="server" Text="วันที่เพิ่มข้อมูล" /></td>
                <td><asp:TextBox ID="txtInsertDate" runat="server" />
                    <asp:ImageButton ID="ImgBtnInsert" runat="server" ImageUrl="~/images/calendar.svg" AlternateText="Calendar" />
                    <ajaxToolkit:CalendarExtender ID="CalendarInsert" runat="server" TargetControlID="txtInsertDate" PopupButtonID="ImgBtnInsert" Format="yyyy-MM-dd" /></td>
            </tr>
        </table>
        <asp:Button ID="Button1" runat="server" OnClick="Button1_Click" />
        <p><asp:Label ID="lbTableHeader" runat="server" /></p>
        <asp:GridView ID="GridRedeem" runat="server" AutoGenerateColumns="False" AllowPaging="True" PageSize="30" AllowSorting="True"
            OnPageIndexChanging="GridRedeem_PageIndexChanging" OnRowDataBound="GridRedeem_RowDataBound" OnSorting="GridRedeem_Sorting">
            <Columns>
                <asp:BoundField DataField="MemberID" HeaderText="MemberID" SortExpression="MemberID" />
                <asp:BoundField DataField="MemberCode" SortExpression="MemberCode" />
                <asp:BoundField DataField="MemberGroupName" SortExpression="MemberGroupName" />
                <asp:BoundField DataField="MemberFirstName" SortExpression="MemberFirstName" />
                <asp:BoundField DataField="MemberLastName" SortExpression="MemberLastName" />
                <asp:BoundField DataField="MemberEmail" HeaderText="E-mail" SortExpression="MemberEmail" />
                <asp:BoundField DataField="InsertDateTime" SortExpression="InsertDateTime" DataFormatString="{0:yyyy-MM-dd HH:mm}" />
                <asp:BoundField DataField="AuthenStatus" SortExpression="AuthenStatus" />
                <asp:TemplateField HeaderText="Approve"><ItemTemplate><asp:RadioButton ID="rdApprove" runat="server" GroupName="rdStatus" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Cancel"><ItemTemplate><asp:RadioButton ID="rdCancel" runat="server" GroupName="rdStatus" /></ItemTemplate></asp:TemplateField>
                <asp:TemplateField HeaderText="Send" />
                <asp:TemplateField HeaderText="Clear" />
            </Columns>
        </asp:GridView>
        <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate></ContentTemplate></asp:UpdatePanel>
        <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
        <script type="text/javascript"><%= script %></script>
    </form>
</body>
</html>
