/*
 * Checks BusStopBL, ProcessingROUTEClass, DA and the DTOs against the sample data served by
 * SqlServerStub, plus one test against the running site. The static constructor starts the server
 * once on port 14331 before any test runs, loading BusMap.sql and sample-data.sql from the test
 * output folder. The tests share that one in-memory database as well as BusStopBL's static state,
 * so rows inserted by one test stay for the others.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using BusMapProject.BUS.BusinessLogic;
using BusMapProject.BUS.DataAccess;
using BusMapProject.BUS.DataTransferObject;
using BusMapProject.Stubs;
using Xunit;

namespace BusMapProject.Tests
{
    // One class, so the tests run one at a time over BusStopBL's shared lists.
    public class BusMapTests
    {
        string strMessageLog = "";

        static BusMapTests()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            SqlServerStub.Start(Path.Combine(dir, "BusMap.sql"), Path.Combine(dir, "sample-data.sql"), 14331);
        }

        [Fact]
        public void AllStops()
        {
            BusStopBL.LoadAllBusStopBL(ref strMessageLog);
            // Every row of the table must reach the arrays. The check is at least six rather than
            // exactly six because NewStopIsListedWithStatus1 may already have added BS99.
            Assert.Equal(BusStopBL.loadBusStopListBL().Rows.Count, BusStopBL.iAllBusStopIndex);
            Assert.True(BusStopBL.iAllBusStopIndex >= 6);
            Assert.Equal("10.7725", BusStopBL.arrAllBusStopCoorX[0]);
            Assert.Equal("106.698", BusStopBL.arrAllBusStopCoorY[0]);
        }

        [Fact]
        public void RouteStopsAndText()
        {
            BusStopBL.LoadBusStopByRouteIDBL(ref strMessageLog, "2");
            Assert.Equal(new object[] { "BS02", "BS04", "BS05", "BS06" }, BusStopBL.arrBusStopByRouteID.ToArray());
            Assert.Equal(4, BusStopBL.iBusStopByRouteIndex);
            // Each name is stored as HTML, with the id in bold, a line break, then the stop name.
            Assert.Equal("<b>BS04</b><br>Bảo tàng Tôn Đức Thắng", BusStopBL.arrBusStopByRouteName[1]);
            Assert.Equal("10.7756", BusStopBL.arrBusStopByRouteCoorX[1]);
            Assert.StartsWith("<br>- BS02 ở Nhà hát Thành phố<br>- BS04 ở Bảo tàng Tôn Đức Thắng<br>", BusStopBL.strThongTinDuongDi);
        }

        // The sample trip boards route 1, walks, boards route 2 and gets off.
        [Fact]
        public void StoredTripDirections()
        {
            BusStopBL.LoadBusStopByBusStopBegin_EndBL(ref strMessageLog, "BS01", "BS06");
            // Six stops: BS01 and BS02 on route 1, then the walk to BS03, then BS04, BS05 and BS06
            // on route 2.
            Assert.Equal(6, BusStopBL.iBusStopByRouteIndex);
            Assert.Equal("Lên <b>tuyến số 1 </b>ở BS01 tại Chợ Bến Thành. Xe buýt sẽ đi qua các trạm theo thứ tự sau"
                + "<br>- BS02 tại Nhà hát Thành phố<b> và xuống tại tuyến số 1</b><br><b>Đi bộ đến </b>BS03 tại Bến Bạch Đằng."
                + " Xe buýt sẽ đi qua các trạm theo thứ tự sau để lên <b>tuyến số 2</b><br>- BS04 tại Bảo tàng Tôn Đức Thắng"
                + "<br>- BS05 tại Thảo Cầm Viên<br>- BS06 tại Cầu Thị Nghè và xuống <b>tuyến số 2</b>", BusStopBL.strThongTinDuongDi);
        }

        [Fact]
        public void TripTextWithoutTripOrDatabase()
        {
            // The sample data has no trip from BS02 to BS06, so the no-result text comes back and
            // no stops are loaded. strMessageLog stays empty because nothing failed.
            BusStopBL.LoadBusStopByBusStopBegin_EndBL(ref strMessageLog, "BS02", "BS06");
            Assert.Equal("Không có kết quả nào phù hợp.", BusStopBL.strThongTinDuongDi);
            Assert.Equal(0, BusStopBL.iBusStopByRouteIndex);
            Assert.Equal("", strMessageLog);

            string strConnection = config.ConnectionString;
            // Nothing listens on loopback port 1, so the connection fails within the two-second
            // timeout and BusStopDA's error path runs.
            config.ConnectionString = "Data Source=127.0.0.1,1;User ID=busmap;Password=busmap;Connect Timeout=2";
            try
            {
                BusStopBL.LoadBusStopByBusStopBegin_EndBL(ref strMessageLog, "BS01", "BS06");
            }
            finally
            {
                // config.ConnectionString is static, so without this restore every later test
                // would point at the dead port.
                config.ConnectionString = strConnection;
            }
            // A connection failure gives different text from the no-result case, and strMessageLog
            // holds the exception message.
            Assert.Equal("Không thể kết nối đến cơ sở dữ liệu.", BusStopBL.strThongTinDuongDi);
            Assert.NotEqual("", strMessageLog);
        }

        [Fact]
        public void StopsByPartOfName()
        {
            BusStopBL.ViewBusStopDetailByNameBL(ref strMessageLog, "Thành");
            // The %Thành% LIKE matches both Chợ Bến Thành and Nhà hát Thành phố, but not a stop
            // such as BS99.
            Assert.Equal(new object[] { "BS01", "BS02" }, BusStopBL.arrBusStopByRouteID.ToArray());
            Assert.Equal(2, BusStopBL.iBusStopByRouteIndex);
            Assert.Equal("106.7031", BusStopBL.arrBusStopByRouteCoorY[1]);
        }

        [Fact]
        public void RouteList()
        {
            List<BusRouteDTO> list = ProcessingROUTEClass.LoadRouteList();
            Assert.Equal(3, list.Count);
            Assert.Equal(2, list[1].nRouteID);
            Assert.Equal("Nhà hát Thành phố - Thị Nghè", list[1].strRouteName);
        }

        [Fact]
        public void NewStopIsListedWithStatus1()
        {
            DA da = new DA();
            // Status 0 is passed in, but 1 is read back.
            da.InsertBusStop(new BusStopDTO("BS99", "Bến xe Miền Đông", 10.5f, 106.25f, 0));
            BusStopDTO stop = da.LoadAllBusStop().Find(s => s.BusStopID == "BS99");
            Assert.Equal("Bến xe Miền Đông", stop.BusStopName);
            // 10.5 and 106.25 are exact in binary floating point, so the exact comparison holds
            // after the round trip through text.
            Assert.Equal(10.5f, stop.BusStopCoorX);
            Assert.Equal(106.25f, stop.BusStopCoorY);
            Assert.Equal(1, stop.BusStopStatus);
        }

        // Saves a trip that changes from route 1 to route 2 at BS02, then reads its directions back.
        [Fact]
        public void SavedTripIsReadBack()
        {
            DA da = new DA();
            List<BUSLineDTO> lines = new List<BUSLineDTO>();
            da.LoadLineAll(lines);
            ResultDTO result = new ResultDTO();
            foreach (int id in new[] { 1, 6, 4 }) result.line.Add(lines.Find(l => l.LineID == id));
            result.routeid.AddRange(new[] { 1, 2, 2 });
            result.nodes = 4;
            result.change = 2;
            result.print = "BS01 - BS05";
            da.InsertResult(result, 2, 1);
            da.InsertResultDetail(result, 2);

            BusStopBL.LoadBusStopByBusStopBegin_EndBL(ref strMessageLog, "BS01", "BS05");
            Assert.Equal("Lên <b>tuyến số 1 </b>ở BS01 tại Chợ Bến Thành. Xe buýt sẽ đi qua các trạm theo thứ tự sau"
                + " và xuống tại <b>tuyến số 1</b><br>Sau đó, lên <b>tuyến số 2 tại</b>BS02 tại Nhà hát Thành phố."
                + " Xe buýt sẽ đi qua các trạm theo thứ tự sau<br>- BS04 tại Bảo tàng Tôn Đức Thắng"
                + "<br>- BS05 tại Thảo Cầm Viên và xuống <b>tuyến số 2</b>", BusStopBL.strThongTinDuongDi);
        }

        [Fact]
        public void NetworkLinesKnowTheirRoutes()
        {
            DA da = new DA();
            List<BusStopDTO> nodes = new List<BusStopDTO>();
            List<BUSLineDTO> lines = new List<BUSLineDTO>();
            List<BusRouteDTO> routes = new List<BusRouteDTO>();
            da.LoadNodeAll(nodes);
            da.LoadLineAll(lines);
            da.LoadBusRouteAll(routes, lines);
            Assert.Equal("BS01", nodes[0].BusStopID);
            Assert.Equal(6, lines.Count);
            Assert.Equal("BS04", lines[5].targetNode);
            Assert.Equal(0.4, lines[5].nLength);
            // Route 2 keeps its lines in the order 6, 4, 5, not sorted by id.
            Assert.Equal(new[] { 6, 4, 5 }, routes[1].line.ConvertAll(l => l.LineID));
            Assert.Equal(new[] { 1 }, lines[1].nRoute);
            Assert.Equal(new[] { 2 }, lines[3].nRoute);
            Assert.Equal(new[] { 3 }, lines[2].nRoute);
        }

        [Fact]
        public void RouteThatListsALineTwiceIsRecordedOnce()
        {
            List<BUSLineDTO> lines = new List<BUSLineDTO> { new BUSLineDTO(7, "BS01", "BS02", 1) };
            BusRouteDTO route = new BusRouteDTO(4);
            // Each call adds the line to route.line again, but the line records route 4 only once,
            // so addRoute skips a route it already holds.
            route.addLine(7, 4, lines);
            route.addLine(7, 4, lines);
            Assert.Equal(new[] { 4 }, lines[0].nRoute);
        }

        // Needs the site that start.sh runs.
        [Fact]
        public void StartPageShowsStopsAndRoutes()
        {
            WebClient client = new WebClient { Encoding = Encoding.UTF8 };
            string page = client.DownloadString("http://127.0.0.1:8080/");
            Assert.Contains("(10.7725, 106.698)", page);
            Assert.Contains("<option value=\"2\">", page);

            // Route 2 shown to one visitor is not shown to the next.
            NameValueCollection form = new NameValueCollection { { "ddlRoute", "2" }, { "btnRoute", "Xem trạm" } };
            // The hidden view-state and event-validation values from the GET are posted back so
            // that ASP.NET accepts the form as a btnRoute click with route 2 selected.
            foreach (string name in new[] { "__VIEWSTATE", "__EVENTVALIDATION" })
                form.Add(name, Regex.Match(page, "id=\"" + name + "\" value=\"([^\"]*)\"").Groups[1].Value);
            Assert.Contains("<li><b>BS04</b>", Encoding.UTF8.GetString(client.UploadValues("http://127.0.0.1:8080/", form)));
            // A fresh GET runs Page_Load, which resets iBusStopByRouteIndex to 0, so no stop list
            // items appear.
            Assert.DoesNotContain("<li>", client.DownloadString("http://127.0.0.1:8080/"));
        }
    }
}
