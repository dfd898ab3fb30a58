using System.Configuration;

namespace BusMapProject.BUS.DataAccess
{
    /// <summary>
    /// The connection string named BusMap in Web.config (app.config in the tests).
    /// </summary>
    public class config
    {
        public static string ConnectionString = ConfigurationManager.ConnectionStrings["BusMap"].ConnectionString;
    }
}
