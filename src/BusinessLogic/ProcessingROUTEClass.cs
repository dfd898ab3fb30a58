/*
 * Business-layer entry for bus routes; the route list comes from a fresh DA object's
 * LoadAllBusRoute call.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using BusMapProject.BUS.DataTransferObject;
using BusMapProject.BUS.DataAccess;

namespace BusMapProject.BUS.BusinessLogic
{
    public class ProcessingROUTEClass
    {
        public List<BusRouteDTO> Search(string strRoutename)
        {
            return new List<BusRouteDTO>();
        }
        public static List<BusRouteDTO> LoadRouteList()
        {
            // A new DA, and so a new SqlConnection, is made on each call, so no connection state
            // carries over between calls.
            DA da = new DA();
            return da.LoadAllBusRoute();
        }
        public BusRouteDTO LoadRouteDetail(int ID)
        {
            return new BusRouteDTO();
        }
        public bool addRoute(BusRouteDTO route)
        {
            return false;
        }
        public void changeStatus()
        {

        }
        public bool editRoute(BusRouteDTO route)
        {
            return false;
        }
    }
    
}
