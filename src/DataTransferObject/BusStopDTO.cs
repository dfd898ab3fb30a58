/*
 * Holds one bus stop's id, name, coordinates and status as public fields. The id-only constructor
 * leaves the name null and the coordinates and status at 0.
 */
namespace BusMapProject.BUS.DataTransferObject
{
    /// <summary>
    /// One bus stop as DA reads and writes it.
    /// </summary>
    public class BusStopDTO
    {
        public string BusStopID;
        public string BusStopName;
        public float BusStopCoorX;
        public float BusStopCoorY;
        public int BusStopStatus;
        public BusStopDTO(string strID, string strName, float fCoorX, float fCoorY, int nStatus)
        {
            BusStopID = strID;
            BusStopName = strName;
            BusStopCoorX = fCoorX;
            BusStopCoorY = fCoorY;
            BusStopStatus = nStatus;
        }
        public BusStopDTO(string strID)
        {
            BusStopID = strID;
        }
    }
}
