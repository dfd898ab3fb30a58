/*
 * Describes one line from sourceNode to targetNode, with its length and the route numbers that use
 * it. addRoute keeps nRoute free of duplicates with a linear scan.
 */
using System.Collections.Generic;
namespace BusMapProject.BUS.DataTransferObject
{
    public class BUSLineDTO
    {
        public int LineID;
        public string sourceNode;
        public string targetNode;
        public double nLength;
        public int nLong;
        public List<int> nRoute=new List<int>();
        public BUSLineDTO(int nID,string source, string target,double nL)
        {
            sourceNode = source;
            targetNode = target;
            nLength = nL;
            LineID = nID;
        }
        public BUSLineDTO(int nID)
        {
            LineID = nID; //Load route
        }
        public BUSLineDTO(int nID, string source)
        {
            sourceNode = source; LineID = nID; //Load route
        }
        public void addRoute(int route)
        {
            bool coincidence = false;
            foreach (int r in nRoute)
            {
                if (route == r) { coincidence = true; break; }
            }
            if (!coincidence) nRoute.Add(route);
        }
        public string printR()
        {
            string t="";
            foreach(int r in nRoute)
            {
                // Numbers are joined with no separator, so routes 1 and 12 print as "112", the
                // same as routes 11 and 2.
                t+=r.ToString();
            }

            return t;
        }
    }
}
