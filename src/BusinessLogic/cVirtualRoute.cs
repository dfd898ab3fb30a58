/*
 * Holds a begin stop and an end stop together with the X and Y coordinate of each, all kept as
 * strings. The constructor sets all six at once, and each property reads or replaces one field
 * without parsing or checking it.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace BusMapProject.BUS.BusinessLogic
{
    public class cVirtualRoute
    {
        // Bien private
        string strBusStop_Begin;
        string strBusStop_End;
        string strBusStop_Begin_CoorX;
        string strBusStop_Begin_CoorY;
        string strBusStop_End_CoorX;
        string strBusStop_End_CoorY;

        //Bien public
        public string BusStop_Begin
        {
            get { return strBusStop_Begin; }
            set { strBusStop_Begin = value; }
        }

        public string BusStop_End
        {
            get { return strBusStop_End; }
            set { strBusStop_End = value; }
        }

        public string BusStop_Begin_CoorX
        {
            get { return strBusStop_Begin_CoorX; }
            set { strBusStop_Begin_CoorX = value; }
        }

        public string BusStop_Begin_CoorY
        {
            get { return strBusStop_Begin_CoorY; }
            set { strBusStop_Begin_CoorY = value; }
        }

        public string BusStop_End_CoorX
        {
            get { return strBusStop_End_CoorX; }
            set { strBusStop_End_CoorX = value; }
        }

        public string BusStop_End_CoorY
        {
            get { return strBusStop_End_CoorY; }
            set { strBusStop_End_CoorY = value; }
        }

        //Phuong thuc
        public cVirtualRoute(string _strBusStop_Begin, string _strBusStop_End, string _strBusStop_Begin_CoorX, string _strBusStop_Begin_CoorY, string _strBusStop_End_CoorX, string _strBusStop_End_CoorY)
        {
            // Arguments arrive in the order begin, end, begin X, begin Y, end X, end Y. Since
            // every one is a string, passing them in another order still compiles but stores
            // values under the wrong fields.
            strBusStop_Begin = _strBusStop_Begin;
            strBusStop_End = _strBusStop_End;
            strBusStop_Begin_CoorX = _strBusStop_Begin_CoorX;
            strBusStop_Begin_CoorY = _strBusStop_Begin_CoorY;
            strBusStop_End_CoorX = _strBusStop_End_CoorX;
            strBusStop_End_CoorY = _strBusStop_End_CoorY;
        }
    }
}
