/*
 * Turns bus-stop rows from BusStopDA into static parallel lists of coordinates, labels and IDs,
 * plus an HTML directions string that the page layer reads. Each route loader first clears the
 * route lists and their counter and then fills them from one query. As a result, only the last
 * call's results remain, and every caller sees that same data. LoadAllBusStopBL fills a separate
 * pair of coordinate lists and keeps its table for loadBusStopListBL. The i-th entry of each list
 * in a group describes the same stop.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using BusMapProject.BUS.DataAccess;


namespace BusMapProject.BUS.BusinessLogic
{
    /// <summary>
    /// Summary description for BusStopBL
    /// </summary>
    /// 

    public class BusStopBL
    {

        /// <summary>
        /// These lists are static, so one copy is shared by every request and user of the
        /// application: a request holds objLock from filling them to showing them.
        /// </summary>
        public static readonly object objLock = new object();
        /// <summary>
        /// Number of entries in arrAllBusStopCoorX after the last LoadAllBusStopBL; 0 until that
        /// method has run.
        /// </summary>
        public static int iAllBusStopIndex = 0;
        public static ArrayList arrAllBusStopCoorX = new ArrayList();
        public static ArrayList arrAllBusStopCoorY = new ArrayList();

        /// <summary>
        /// Number of stops in the route lists after the last load; stays 0 when a route query
        /// returns null or no rows.
        /// </summary>
        public static int iBusStopByRouteIndex = 0;
        public static ArrayList arrBusStopByRouteCoorX = new ArrayList();
        public static ArrayList arrBusStopByRouteCoorY = new ArrayList();
        public static ArrayList arrBusStopByRouteName = new ArrayList();
        public static ArrayList arrBusStopByRouteID = new ArrayList();
        public static string strThongTinDuongDi = "";

        /// <summary>
        /// Last table from LoadAllBusStopBL; null until that method has run, so loadBusStopListBL
        /// returns null before it.
        /// </summary>
        static DataTable dtbAllBusStop;
        
        public static void LoadAllBusStopBL(ref string strMessageLog)
        {
            arrAllBusStopCoorX.Clear();
            arrAllBusStopCoorY.Clear();
            iAllBusStopIndex = 0;
            dtbAllBusStop = BusStopDA.LoadAllBusStopDA(ref strMessageLog);
            foreach (DataRow rowTam in dtbAllBusStop.Rows)
            {
                // Hoanh do
                arrAllBusStopCoorX.Add(rowTam[2].ToString());
                // Tung do
                arrAllBusStopCoorY.Add(rowTam[3].ToString());
            }
            // Set after the loop from the list length, so an empty table gives 0.
            iAllBusStopIndex = arrAllBusStopCoorX.Count;
        }

        public static DataTable loadBusStopListBL()
        {
            return dtbAllBusStop;
        }

        /// <summary>
        /// Column 0 becomes the ID and the bold label heading, column 1 the label's second line,
        /// and columns 3 and 4 the coordinates. Each row also adds one bullet to
        /// strThongTinDuongDi.
        /// </summary>
        public static void LoadBusStopByRouteIDBL(ref string strMessageLog, string strBusRouteID)
        {
            arrBusStopByRouteCoorX.Clear();
            arrBusStopByRouteCoorY.Clear();
            arrBusStopByRouteName.Clear();
            arrBusStopByRouteID.Clear();
            iBusStopByRouteIndex = 0;
            strThongTinDuongDi = "";
            DataTable dataTableTam = BusStopDA.LoadBusStopByRouteIDDA(ref strMessageLog, strBusRouteID);
        
            if (dataTableTam != null && dataTableTam.Rows.Count > 0)
            {
                foreach (DataRow rowTam in dataTableTam.Rows)
                {
                    arrBusStopByRouteCoorX.Add(rowTam[3].ToString());
                    arrBusStopByRouteCoorY.Add(rowTam[4].ToString());
                    arrBusStopByRouteName.Add("<b>" + rowTam[0].ToString() + "</b><br>" + rowTam[1].ToString());
                    arrBusStopByRouteID.Add(rowTam[0].ToString());
                    strThongTinDuongDi += "<br>- " + rowTam[0] + " ở " + rowTam[1];
                }
                iBusStopByRouteIndex = arrBusStopByRouteCoorX.Count;
            }
        }

        /// <summary>
        /// Column 8 is read as each row's route number and column 6 is compared with "2"; a change
        /// in column 8 starts a new phrase. Trace with rows A and B on route 5 and C on route 7. A
        /// opens the boarding phrase for route 5 and completes it with its own stop text, and B
        /// adds a bullet. C closes route 5 and opens the phrase for route 7, and the end adds the
        /// final phrase for route 7.
        /// </summary>
        public static void LoadBusStopByBusStopBegin_EndBL(ref string strMessageLog, string strBusStopBegin, string strBusStopEnd)
        {
            arrBusStopByRouteCoorX.Clear();
            arrBusStopByRouteCoorY.Clear();
            arrBusStopByRouteName.Clear();
            arrBusStopByRouteID.Clear();
            iBusStopByRouteIndex = 0;
            strThongTinDuongDi = "";
            // bFinishPhrase marks that the row just after a boarding or walking phrase finishes that
            // sentence instead of starting a bullet.
            Boolean bFinishPhrase = false;
            // Route number of the previous row. It starts at 0, so the first row counts as a
            // change unless its column 8 is 0.
            int iRouteTam = 0;
            // Column 6 of the previous row as text; it decides which phrase joins the next route
            // change.
            string routeIDBefore = "";
            DataTable dataTableTam = BusStopDA.LoadBusStopDetailByBuStopBegin_EndDA(ref strMessageLog, strBusStopBegin, strBusStopEnd);
            if (dataTableTam != null)
            {
                if (dataTableTam.Rows.Count > 0)
                {
                    foreach (DataRow rowTam in dataTableTam.Rows)
                    {
                        arrBusStopByRouteCoorX.Add(rowTam[3].ToString());
                        arrBusStopByRouteCoorY.Add(rowTam[4].ToString());
                        if (iRouteTam != int.Parse(rowTam[8].ToString()))
                        {
                            // When column 6 is "2" on a route change, the else branch closes the
                            // previous route and adds the walking phrase instead of a boarding
                            // one.
                            if (rowTam[6].ToString() != "2")
                            {
                                if (iRouteTam == 0)
                                {
                                    strThongTinDuongDi += "Lên <b>tuyến số " + rowTam[8] + " </b>ở ";
                                    bFinishPhrase = true;
                                }
                                else if (routeIDBefore != "2")
                                {
                                    strThongTinDuongDi += " và xuống tại <b>tuyến số " + iRouteTam + "</b>";
                                    strThongTinDuongDi += "<br>Sau đó, lên <b>tuyến số " + rowTam[8] + " tại</b>";
                                    bFinishPhrase = true;
                                }
                                else if (routeIDBefore == "2")
                                {
                                    // No flag is set here, so this same row then adds an ordinary
                                    // bullet line.
                                    strThongTinDuongDi += " để lên <b>tuyến số " + rowTam[8] + "</b>";
                                }
                            }
                            else
                            {

                                strThongTinDuongDi += "<b> và xuống tại tuyến số " + iRouteTam + "</b>";
                                strThongTinDuongDi += "<br><b>Đi bộ đến </b>";
                                bFinishPhrase = true;
                            }
                        }

                        // The flag is tested after the route-change check in the same iteration,
                        // so the row that opened a phrase also completes it with its own stop
                        // text.
                        if (bFinishPhrase == false)
                        {
                            strThongTinDuongDi += "<br>- " + rowTam[0] + " tại " + rowTam[1];
                        }
                        else
                        {
                            bFinishPhrase = false;
                            strThongTinDuongDi += rowTam[0] + " tại " + rowTam[1] + ". Xe buýt sẽ đi qua các trạm theo thứ tự sau";
                        }
                        routeIDBefore = rowTam[6].ToString();
                        iRouteTam = int.Parse(rowTam[8].ToString());
                        arrBusStopByRouteID.Add(rowTam[0].ToString());
                        arrBusStopByRouteName.Add("<b>" + rowTam[0].ToString() + "</b><br>" + rowTam[1].ToString());
                    }
                    strThongTinDuongDi += " và xuống <b>tuyến số " + iRouteTam + "</b>";
                    iBusStopByRouteIndex = arrBusStopByRouteCoorX.Count;
                }
                else
                {
                    // Replaces the directions text with a no-match message; the lists stay empty
                    // and the counter stays 0.
                    strThongTinDuongDi = "Không có kết quả nào phù hợp.";
                }
            }
            else
            {
                // A null table is reported through a database-connection message rather than an
                // exception.
                strThongTinDuongDi = "Không thể kết nối đến cơ sở dữ liệu.";
            }
        }

        /// <summary>
        /// Here coordinates come from columns 2 and 3 rather than 3 and 4. Unlike the other route
        /// loaders, strThongTinDuongDi keeps whatever the previous call left in it.
        /// </summary>
        public static void ViewBusStopDetailByNameBL(ref string strMessageLog, string strAddress)
        {
            arrBusStopByRouteCoorX.Clear();
            arrBusStopByRouteCoorY.Clear();
            arrBusStopByRouteName.Clear();
            arrBusStopByRouteID.Clear();
            iBusStopByRouteIndex = 0;
            DataTable dataTableTam = BusStopDA.ViewBusStopDetailByNameDA(ref strMessageLog,strAddress);
            foreach (DataRow rowTam in dataTableTam.Rows)
            {
                arrBusStopByRouteName.Add("<b>" + rowTam[0].ToString() + "</b><br>" + rowTam[1].ToString());
                arrBusStopByRouteCoorX.Add(rowTam[2].ToString());
                arrBusStopByRouteCoorY.Add(rowTam[3].ToString());
                arrBusStopByRouteID.Add(rowTam[0].ToString());
                
            }
            iBusStopByRouteIndex = dataTableTam.Rows.Count;
            
        }
    }
}
