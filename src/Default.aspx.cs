/*
 * Drives the start page. On the first load it has BusStopBL load every stop and fills the route
 * list. Each button passes its input to a BusStopBL loader, which fills BusStopBL's static lists
 * and text. Any error text the loaders put in strMessageLog is copied to lblMessageLog just before
 * rendering, after the click handlers have run.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using BusMapProject.BUS.BusinessLogic;
using BusMapProject.BUS.DataTransferObject;

namespace BusMapProject.BUS.GUI
{
    /// <summary>
    /// Start page: sets BusStopBL loading and hosts WC_UpdateMapUI, which shows what it loaded.
    /// </summary>
    public class _Default : Page
    {
        protected DropDownList ddlRoute;
        protected TextBox txtBusStopBegin;
        protected TextBox txtBusStopEnd;
        protected TextBox txtAddress;
        protected Label lblMessageLog;
        /// <summary>
        /// ASP.NET builds a new page object for each request, so a message never carries over to
        /// the next request.
        /// </summary>
        string strMessageLog = "";

        // One request at a time fills and shows BusStopBL's shared lists.
        public override void ProcessRequest(HttpContext context)
        {
            lock (BusStopBL.objLock)
            {
                base.ProcessRequest(context);
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Shows no stops or text that an earlier request loaded.
            BusStopBL.iBusStopByRouteIndex = 0;
            BusStopBL.strThongTinDuongDi = "";
            if (!IsPostBack)
            {
                BusStopBL.LoadAllBusStopBL(ref strMessageLog);
                foreach (BusRouteDTO route in ProcessingROUTEClass.LoadRouteList())
                {
                    ddlRoute.Items.Add(new ListItem(route.strRouteName, route.nRouteID.ToString()));
                }
            }
        }

        protected void btnRoute_Click(object sender, EventArgs e)
        {
            BusStopBL.LoadBusStopByRouteIDBL(ref strMessageLog, ddlRoute.SelectedValue);
        }

        protected void btnTrip_Click(object sender, EventArgs e)
        {
            BusStopBL.LoadBusStopByBusStopBegin_EndBL(ref strMessageLog, txtBusStopBegin.Text, txtBusStopEnd.Text);
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            BusStopBL.ViewBusStopDetailByNameBL(ref strMessageLog, txtAddress.Text);
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            // PreRender follows the postback event handlers, so this shows the message from this
            // request's click, or nothing if the call succeeded.
            lblMessageLog.Text = strMessageLog;
        }
    }
}
