/*
 * Runs the bus-stop stored procedures and hands back their rows as a DataTable. Each public loader
 * names one procedure and its name and value pairs, then passes them to LoadTable. LoadTable
 * builds a new connection from config.ConnectionString for that one call, binds every parameter as
 * NVarChar and fills the table.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace BusMapProject.BUS.DataAccess
{
    /// <summary>
    /// Loaders for BusStopBL; on a failed call each returns null and puts the error into strMessageLog.
    /// </summary>
    public class BusStopDA
    {
        public static DataTable LoadAllBusStopDA(ref string strMessageLog)
        {
            return LoadTable(ref strMessageLog, "SP_VIEWLISTBUSSTOPALL");
        }

        public static DataTable LoadBusStopByRouteIDDA(ref string strMessageLog, string strBusRouteID)
        {
            return LoadTable(ref strMessageLog, "SP_VIEWLISTBUSSTOPBYROUTE", "@BR_ID", strBusRouteID);
        }

        public static DataTable LoadBusStopDetailByBuStopBegin_EndDA(ref string strMessageLog, string strBusStopBegin, string strBusStopEnd)
        {
            return LoadTable(ref strMessageLog, "SP_VIEWBUSSTOPDETAILBYBEGIN_END", "@BS_BEGIN", strBusStopBegin, "@BS_END", strBusStopEnd);
        }

        public static DataTable ViewBusStopDetailByNameDA(ref string strMessageLog, string strAddress)
        {
            // The wildcards make the procedure's LIKE match any stop whose name holds the text.
            return LoadTable(ref strMessageLog, "SP_VIEWBUSSTOPDETAILBYNAME", "@BS_NAME", "%" + strAddress + "%");
        }

        // arrParameter holds pairs of parameter name and value.
        static DataTable LoadTable(ref string strMessageLog, string strProcedure, params string[] arrParameter)
        {
            DataTable dt = new DataTable();
            try
            {
                using (SqlConnection conn = new SqlConnection(config.ConnectionString))
                {
                    SqlCommand command = new SqlCommand(strProcedure, conn);
                    command.CommandType = CommandType.StoredProcedure;
                    // With no parameters, as from LoadAllBusStopDA, the loop is skipped.
                    for (int i = 0; i < arrParameter.Length; i += 2)
                    {
                        command.Parameters.Add(arrParameter[i], SqlDbType.NVarChar).Value = arrParameter[i + 1];
                    }
                    // Fill opens the closed connection and closes it again. A procedure that finds
                    // nothing gives an empty table, not null.
                    new SqlDataAdapter(command).Fill(dt);
                }
            }
            catch (Exception ex)
            {
                // strMessageLog is written only here, so after a successful call it still holds
                // whatever text the caller passed in.
                strMessageLog = ex.Message;
                return null;
            }
            return dt;
        }
    }
}
