<%@ Control Language="C#" Inherits="BusMapProject.BUS.GUI.WC_UpdateMapUI" %>
<%@ Import Namespace="BusMapProject.BUS.BusinessLogic" %>
<ul>
<% for (int i = 0; i < BusStopBL.iBusStopByRouteIndex; i++) { %>
  <li><%= BusStopBL.arrBusStopByRouteName[i] %> (<%= BusStopBL.arrBusStopByRouteCoorX[i] %>, <%= BusStopBL.arrBusStopByRouteCoorY[i] %>)</li>
<% } %>
</ul>
<p><% for (int i = 0; i < BusStopBL.iAllBusStopIndex; i++) { %>(<%= BusStopBL.arrAllBusStopCoorX[i] %>, <%= BusStopBL.arrAllBusStopCoorY[i] %>) <% } %></p>
<p><%= BusStopBL.strThongTinDuongDi %></p>
