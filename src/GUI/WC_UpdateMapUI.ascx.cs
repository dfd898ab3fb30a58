/*
 * User control whose Page_Load handler does nothing.
 */
using System;
using System.Web.UI;

namespace BusMapProject.BUS.GUI
{
    public class WC_UpdateMapUI : UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
