// SQL Server stand-in for BusMapProject, not SQL Server itself: it speaks just enough of the TDS
// protocol for Mono's System.Data.SqlClient, keeps the tables in an in-memory SQLite database and
// answers each stored-procedure call by running that procedure's body from the schema file with
// the call's parameters bound. Usage: mono SqlServerStub.exe SCHEMA.sql DATA.sql PORT
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace BusMapProject.Stubs
{
    public class SqlServerStub
    {
        readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        readonly Dictionary<string, string> procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        TcpListener listener;

        // PRELOGIN reply: VERSION, ENCRYPTION (not supported), INSTOPT, THREADID and MARS.
        static readonly byte[] PreloginReply = { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2, 0, 0 };

        public static void Main(string[] args)
        {
            Start(args[0], args[1], int.Parse(args[2]));
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1," + args[2]);
            Thread.Sleep(Timeout.Infinite);
        }

        // Runs the schema's tables and the data file in SQLite, keeps the procedures' bodies, and
        // serves 127.0.0.1:port on background threads.
        public static SqlServerStub Start(string schemaFile, string dataFile, int port)
        {
            SqlServerStub stub = new SqlServerStub();
            stub.db.Open();
            foreach (string batch in Regex.Split(File.ReadAllText(schemaFile), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                // A procedure's body is later run by SQLite as it stands, so it must be SQL that
                // SQLite accepts; SQL Server compiles and runs T-SQL.
                Match m = Regex.Match(batch, @"CREATE\s+PROCEDURE\s+(\w+).*?\bAS\b(.*)", RegexOptions.Singleline | RegexOptions.IgnoreCase);
                if (m.Success) stub.procedures[m.Groups[1].Value] = m.Groups[2].Value;
                else if (batch.Trim().Length > 0) new SqliteCommand(batch, stub.db).ExecuteNonQuery();
            }
            new SqliteCommand(File.ReadAllText(dataFile), stub.db).ExecuteNonQuery();
            stub.listener = new TcpListener(IPAddress.Loopback, port);
            stub.listener.Start();
            new Thread(stub.Accept) { IsBackground = true }.Start();
            return stub;
        }

        void Accept()
        {
            while (true)
            {
                NetworkStream stream = listener.AcceptTcpClient().GetStream();
                new Thread(() => Serve(stream)) { IsBackground = true }.Start();
            }
        }

        // One connection: PRELOGIN, LOGIN7, then any number of RPC requests, until the client closes.
        void Serve(NetworkStream stream)
        {
            try
            {
                while (true)
                {
                    int type;
                    byte[] message = Receive(stream, out type);
                    // The login is accepted without checking its credentials, and any other
                    // message type, such as a plain SQL batch, gets no reply; SQL Server
                    // authenticates logins and answers batches.
                    if (type == 0x12) Send(stream, PreloginReply);
                    else if (type == 0x10) Send(stream, LoginReply());
                    else if (type == 0x03) Send(stream, Call(message));
                }
            }
            catch (IOException)
            {
                stream.Close();
            }
        }

        static byte[] Receive(Stream stream, out int type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                ReadFully(stream, header);
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                ReadFully(stream, data);
                message.Write(data, 0, data.Length);
            } while ((header[1] & 1) == 0);
            type = header[0];
            return message.ToArray();
        }

        static void ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0) throw new EndOfStreamException();
            }
        }

        // Sends a reply (type 0x04) in packets of at most 4096 bytes.
        static void Send(Stream stream, byte[] payload)
        {
            int pos = 0;
            for (byte id = 1; pos == 0 || pos < payload.Length; id++)
            {
                int n = Math.Min(4088, payload.Length - pos);
                byte[] packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(pos + n == payload.Length ? 1 : 0);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = id;
                Array.Copy(payload, pos, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                pos += n;
            }
        }

        static byte[] LoginReply()
        {
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            string name = "SqlServerStub";
            w.Write((byte)0xAD);
            w.Write((ushort)(10 + 2 * name.Length));
            w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
            BVarChar(w, name);
            w.Write(new byte[] { 1, 0, 0, 0 });
            // ENVCHANGE: the SQL collation.
            w.Write(new byte[] { 0xE3, 8, 0, 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
            Done(w, 0xFD, 0, 0);
            return m.ToArray();
        }

        // Runs the called procedure: its rows, every column as NVarChar, or the rows affected, or an error.
        byte[] Call(byte[] message)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(message));
            r.BaseStream.Position = r.ReadInt32();
            string name = Unicode(r, r.ReadUInt16());
            r.ReadUInt16();
            MemoryStream m = new MemoryStream();
            BinaryWriter w = new BinaryWriter(m);
            try
            {
                string body;
                if (!procedures.TryGetValue(name, out body)) throw new Exception("Could not find stored procedure '" + name + "'.");
                long rows = 0;
                lock (db)
                {
                    SqliteCommand command = new SqliteCommand(body, db);
                    while (r.BaseStream.Position < message.Length)
                    {
                        string parameter = Unicode(r, r.ReadByte());
                        r.ReadByte();
                        command.Parameters.AddWithValue(parameter, ReadValue(r));
                    }
                    // Only a body that starts with SELECT returns rows; SQL Server returns a
                    // result set from any statement in the procedure that produces one.
                    if (!body.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase)) rows = command.ExecuteNonQuery();
                    else using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        w.Write((byte)0x81);
                        w.Write((ushort)reader.FieldCount);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            w.Write(0);
                            w.Write((ushort)1);
                            // Every column is described as NVarChar and each value is sent as
                            // invariant-culture text, so a numeric column reaches the client as a
                            // string; SQL Server sends each column with its own type.
                            w.Write(new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
                            BVarChar(w, reader.GetName(i));
                        }
                        for (; reader.Read(); rows++)
                        {
                            w.Write((byte)0xD1);
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                if (reader.IsDBNull(i)) w.Write((ushort)0xFFFF);
                                else
                                {
                                    byte[] value = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                                    w.Write((ushort)value.Length);
                                    w.Write(value);
                                }
                            }
                        }
                    }
                }
                Done(w, 0xFE, 0x10, rows);
            }
            catch (Exception ex)
            {
                m = new MemoryStream();
                w = new BinaryWriter(m);
                w.Write((byte)0xAA);
                w.Write((ushort)(14 + 2 * ex.Message.Length + 2 * name.Length));
                // Every error carries the same fixed number, state and class, whatever went wrong;
                // SQL Server errors carry their own.
                w.Write(50000);
                w.Write(new byte[] { 1, 16 });
                w.Write((ushort)ex.Message.Length);
                w.Write(Encoding.Unicode.GetBytes(ex.Message));
                w.Write((byte)0);
                BVarChar(w, name);
                w.Write(1);
                Done(w, 0xFE, 0x02, 0);
            }
            return m.ToArray();
        }

        static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            if (type == 0xE7)
            {
                int max = r.ReadUInt16();
                r.ReadBytes(5);
                if (max != 0xFFFF)
                {
                    int n = r.ReadUInt16();
                    return n == 0xFFFF ? (object)DBNull.Value : Encoding.Unicode.GetString(r.ReadBytes(n));
                }
                if (r.ReadUInt64() == ulong.MaxValue) return DBNull.Value;
                MemoryStream text = new MemoryStream();
                for (int n = r.ReadInt32(); n > 0; n = r.ReadInt32()) text.Write(r.ReadBytes(n), 0, n);
                return Encoding.Unicode.GetString(text.ToArray());
            }
            r.ReadByte();
            int length = r.ReadByte();
            if (length == 0) return DBNull.Value;
            if (type == 0x6D) return length == 8 ? r.ReadDouble() : r.ReadSingle();
            if (type == 0x26) return length == 1 ? r.ReadByte() : length == 2 ? r.ReadInt16() : length == 4 ? r.ReadInt32() : r.ReadInt64();
            // Parameters of any type other than the three read above are refused here; SQL Server
            // accepts every parameter type.
            throw new NotSupportedException("Parameter type 0x" + type.ToString("X2") + " is not supported by the stand-in.");
        }

        static string Unicode(BinaryReader r, int characters)
        {
            return Encoding.Unicode.GetString(r.ReadBytes(2 * characters));
        }

        static void BVarChar(BinaryWriter w, string s)
        {
            w.Write((byte)s.Length);
            w.Write(Encoding.Unicode.GetBytes(s));
        }

        static void Done(BinaryWriter w, byte token, ushort status, long rows)
        {
            w.Write(token);
            w.Write(status);
            w.Write((ushort)0);
            w.Write(rows);
        }
    }
}
