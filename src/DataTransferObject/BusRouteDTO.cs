using System.Collections.Generic;
namespace BusMapProject.BUS.DataTransferObject
{
    /// <summary>
    /// One bus route with the lines it runs over, in order.
    /// </summary>
    public class BusRouteDTO
    {
        public int nRouteID;
        public string strRouteName;
        public List<BUSLineDTO> line = new List<BUSLineDTO>();
        public BusRouteDTO(int nID, string strName)
        {
            nRouteID = nID;
            strRouteName = strName;
        }
        public BusRouteDTO(int nID)
        {
            nRouteID = nID;
        }
        public BusRouteDTO()
        {
        }
        /// <summary>
        /// Keeps the line with that id from Listline and records this route on it.
        /// </summary>
        public void addLine(int nLineID, int nRoute, List<BUSLineDTO> Listline)
        {
            foreach (BUSLineDTO l in Listline)
            {
                if (l.LineID == nLineID)
                {
                    line.Add(l);
                    l.addRoute(nRoute);
                    break;
                }
            }
        }
    }
}
