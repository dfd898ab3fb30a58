/*
 * Runs the stored procedures behind bus stops, routes, lines and search results. It turns their
 * rows into DTO lists or sends DTO values as parameters. Each instance owns one SqlConnection,
 * which every method opens and then closes in finally so that a failed command does not leave it
 * open. All methods share the command and adapter fields and replace them on each call. The
 * loaders either append to lists the caller passes in or build new lists from column positions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BusMapProject.BUS.DataTransferObject;

namespace BusMapProject.BUS.DataAccess
{
    class DA
    {
        /// <summary>
        /// strCon is static, so it is set before any instance field initializer runs, even though
        /// it is declared below.
        /// </summary>
        SqlConnection conn = new SqlConnection(strCon);
        SqlCommand command;
        SqlDataAdapter adapter;
        private static string strCon = config.ConnectionString;
        public void InsertBusStop(BusStopDTO bs)
        {
            command = new SqlCommand("SP_INSERTBUSSTOP", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@BS_ID", SqlDbType.NVarChar).Value = bs.BusStopID;
            command.Parameters.Add("@BS_NAME",SqlDbType.NVarChar).Value=bs.BusStopName;
            command.Parameters.Add("@COORDINATE_X",SqlDbType.Float).Value=bs.BusStopCoorX;
            command.Parameters.Add("@COORDINATE_Y",SqlDbType.Float).Value=bs.BusStopCoorY;
            // Every inserted stop gets status 1, whatever the DTO holds.
            command.Parameters.Add("@BS_STATUS", SqlDbType.TinyInt).Value = 1;
            
            // Open sits outside try, so if it throws there is nothing to close.
            conn.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }

        //Dung khi tim duong
        public void InsertResult(ResultDTO result,int id,int indicate)
        {
            command = new SqlCommand("SP_INSERTRESULT", conn);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.Add("@RE_ID", SqlDbType.Int).Value = id;
            // Start and end come from the first line's source and the last line's target, so an
            // empty result.line throws before the database is reached.
            command.Parameters.Add("@BS_STARTED", SqlDbType.NVarChar).Value = result.line[0].sourceNode;
            command.Parameters.Add("@BS_END", SqlDbType.NVarChar).Value =result.line[result.line.Count-1].targetNode;
            command.Parameters.Add("@TOTAL_DISTANCE", SqlDbType.Float).Value = result.getLength();
            command.Parameters.Add("@TOTAL_BS", SqlDbType.Int).Value =result.nodes;
            command.Parameters.Add("@TOTAL_ROUTE", SqlDbType.Int).Value =result.change;
            command.Parameters.Add("@TYPE_RESULT",SqlDbType.Int).Value=indicate;
            command.Parameters.Add("@RESULT_CONTENT", SqlDbType.NVarChar).Value = result.print;
            conn.Open();
            try
            {
                command.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }
        /// <summary>
        /// Writes one detail row per line, each in its own open, execute and close round. A failure
        /// stops the loop but leaves the earlier rows stored.
        /// </summary>
        public void InsertResultDetail(ResultDTO result,int id)
        {
            for(int i=0;i<result.line.Count;i++)
                {
                    Console.WriteLine(id+" "+result.line[i].LineID+" "+result.routeid[i]+" "+(i+1).ToString());
            }
            
            // result.routeid needs at least as many entries as result.line, since entry i is
            // paired with line i.
            for(int i=0;i<result.line.Count;i++)
            {
                command = new SqlCommand("SP_INSERTdetailRESULT", conn);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.Add("@RE_ID", SqlDbType.Int).Value = id;
                command.Parameters.Add("@LINE_ID", SqlDbType.Int).Value = result.line[i].LineID;
                command.Parameters.Add("@BR_ID", SqlDbType.Int).Value = result.routeid[i];
                // Order is 1-based: three lines are stored with orders 1, 2 and 3.
                command.Parameters.Add("@RE_ORDER",SqlDbType.Int).Value=i+1;
                // Opened and closed per row.
                conn.Open();
                try
                {
                    command.ExecuteNonQuery();
                }
                finally
                {
                    conn.Close();
                }
            }
            
        }
        public string LoadResultContent()
        {
            return "null";
        }
        public List<BUSLineDTO> LoadResultLine()
        {
            return new List<BUSLineDTO>();
        }
            
        public List<BusStopDTO> LoadAllBusStop()
        {
		
            List<BusStopDTO> list = new List<BusStopDTO>();

            DataTable dt = new DataTable();

            command = new SqlCommand("SP_VIEWLISTBUSSTOPALL", conn);
            command.CommandType = CommandType.StoredProcedure;
            adapter = new SqlDataAdapter(command);
            conn.Open();
            try
            {
                adapter.Fill(dt);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Columns 2 and 3 are parsed as float and column 4 as int, using the current
                    // culture. A parse error throws inside try, so the connection still closes.
                    BusStopDTO BS = new BusStopDTO(dt.Rows[i][0].ToString(), dt.Rows[i][1].ToString(),float.Parse(dt.Rows[i][2].ToString()), float.Parse(dt.Rows[i][3].ToString()), int.Parse(dt.Rows[i][4].ToString()));
                    list.Add(BS);
                }
            }
            finally
            {
                conn.Close();
            }
            return list;
        }

        public List<BusRouteDTO> LoadAllBusRoute()
        {
            List<BusRouteDTO> list = new List<BusRouteDTO>();

            DataTable dt = new DataTable();

            command = new SqlCommand("SP_VIEWLISTBUSROUTEALL", conn);
            command.CommandType = CommandType.StoredProcedure;
            adapter = new SqlDataAdapter(command);
            conn.Open();
            try
            {
                adapter.Fill(dt);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Only column 0, parsed as int, and column 3 reach the DTO.
                    BusRouteDTO BR = new BusRouteDTO(int.Parse(dt.Rows[i][0].ToString()),dt.Rows[i][3].ToString());
                    list.Add(BR);
                }
            }
            finally
            {
                conn.Close();
            }
            return list;
        }
        /// <summary>
        /// Reads all routes into Listroute with only their IDs, then reads route-line pairs. Each
        /// pair is handed, with Listline, to addLine on every route whose ID matches column 0. Both
        /// lists are appended to rather than cleared, so a second call duplicates entries.
        /// </summary>
        public void LoadBusRouteAll(List<BusRouteDTO> Listroute,List<BUSLineDTO> Listline)
        {
            DataTable dt1 = new DataTable();

            command = new SqlCommand("SP_VIEWLISTBUSROUTEALL", conn);
            command.CommandType = CommandType.StoredProcedure;
            adapter = new SqlDataAdapter(command);
            conn.Open();
            try
            {
                adapter.Fill(dt1);
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    BusRouteDTO BR = new BusRouteDTO(int.Parse(dt1.Rows[i][0].ToString()));
                    Listroute.Add(BR);
                }
            }
            finally
            {
                conn.Close();
            }
            DataTable dt2 = new DataTable();
            command = new SqlCommand("SP_VIEWLISTBUSROUTEdetailALL", conn);
            command.CommandType = CommandType.StoredProcedure;
            adapter = new SqlDataAdapter(command);
            conn.Open();
            try
            {
                adapter.Fill(dt2);
                for (int i = 0; i < dt2.Rows.Count; i++)
                {
                    // Each detail row scans every route, so the work grows with rows times routes;
                    // a duplicated route ID receives the line on each copy.
                    foreach(BusRouteDTO BR in Listroute) 
                    {
                        if(BR.nRouteID==int.Parse(dt2.Rows[i][0].ToString()))
                        {
                            BR.addLine(int.Parse(dt2.Rows[i][1].ToString()),int.Parse(dt2.Rows[i][0].ToString()),Listline);//them line ma route i di qua
                        }
                    }
                }
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Appends one BUSLineDTO per row to Listline without clearing it.
        /// </summary>
        public void LoadLineAll(List<BUSLineDTO> Listline)
        {
            DataTable dt = new DataTable();


            command = new SqlCommand("SP_Viewallline", conn);
            command.CommandType = CommandType.StoredProcedure;
            adapter = new SqlDataAdapter(command);
            conn.Open();
            try
            {
                adapter.Fill(dt);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Column 0 goes in as nID, columns 1 and 2 as the source and target text, and
                    // column 3 as the length parsed as a double.
                    BUSLineDTO BL = new BUSLineDTO( int.Parse(dt.Rows[i][0].ToString()),dt.Rows[i][1].ToString(),dt.Rows[i][2].ToString(),double.Parse(dt.Rows[i][3].ToString()));
                    Listline.Add(BL);
                }
            }
            finally
            {
                conn.Close();
            }
        }

        public void LoadNodeAll(List<BusStopDTO> Listnode)
        {
            DataTable dt = new DataTable();
            command = new SqlCommand("SP_VIEWLISTBUSSTOP", conn);
            command.CommandType = CommandType.StoredProcedure;
            conn.Open();
            try
            {
                // Rows are converted only after the connection closes, and only column 0 is passed
                // to BusStopDTO.
                adapter = new SqlDataAdapter(command);
                adapter.Fill(dt);
            }
            finally
            {
                conn.Close();
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                BusStopDTO BS = new BusStopDTO(dt.Rows[i][0].ToString());
                Listnode.Add(BS);
            }
          
        }
    }
}
