using System.Collections.Generic;
namespace BusMapProject.BUS.DataTransferObject
{
    /// <summary>
    /// One found trip: its legs in order, the route of each leg and its text.
    /// </summary>
    public class ResultDTO
    {
        public List<BUSLineDTO> line = new List<BUSLineDTO>();
        public List<int> routeid = new List<int>();
        public int nodes;
        public int change;
        public string print;
        public double getLength()
        {
            double nTotal = 0;
            foreach (BUSLineDTO l in line)
            {
                nTotal += l.nLength;
            }
            return nTotal;
        }
    }
}
