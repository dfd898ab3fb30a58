<%@ Page Language="C#" Inherits="BusMapProject.BUS.GUI._Default" %>
<%@ Register TagPrefix="uc" TagName="UpdateMapUI" Src="~/GUI/WC_UpdateMapUI.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>BusMap</title></head>
<body>
<form runat="server">
<p>Tuyến: <asp:DropDownList ID="ddlRoute" runat="server" /> <asp:Button ID="btnRoute" runat="server" Text="Xem trạm" OnClick="btnRoute_Click" /></p>
<p>Từ trạm: <asp:TextBox ID="txtBusStopBegin" runat="server" /> đến trạm: <asp:TextBox ID="txtBusStopEnd" runat="server" />
<asp:Button ID="btnTrip" runat="server" Text="Tìm đường" OnClick="btnTrip_Click" /></p>
<p>Tên trạm: <asp:TextBox ID="txtAddress" runat="server" /> <asp:Button ID="btnSearch" runat="server" Text="Tìm trạm" OnClick="btnSearch_Click" /></p>
<p><asp:Label ID="lblMessageLog" runat="server" /></p>
<uc:UpdateMapUI runat="server" />
</form>
</body>
</html>
