// A stand-in for SQL Server (see Program.cs): one client connection, spoken to in the part of TDS
// 7.4 that a login and a plain SQL batch need. Encryption is not supported, and the SSPI data of
// a login is taken as it comes.
using System;
using System.IO;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    internal class TdsSession
    {
        private const byte PacketSqlBatch = 0x01;
        private const byte PacketReply = 0x04;
        private const byte PacketLogin7 = 0x10;
        private const byte PacketPrelogin = 0x12;
        private const byte StatusEndOfMessage = 0x01;
        private const int HeaderSize = 8;
        private const int ReplyPacketSize = 4096;
        /// <summary>
        /// Every session reports the same SPID in its packet headers, unlike SQL Server, which
        /// gives each connection its own.
        /// </summary>
        private const ushort Spid = 51;

        private const byte TokenColumnMetadata = 0x81;
        private const byte TokenError = 0xAA;
        private const byte TokenLoginAck = 0xAD;
        private const byte TokenRow = 0xD1;
        private const byte TokenEnvChange = 0xE3;
        private const byte TokenDone = 0xFD;

        private const ushort DoneFinal = 0x00;
        private const ushort DoneError = 0x02;
        private const ushort DoneCount = 0x10;
        private const ushort CommandSelect = 0xC1;

        private const byte TypeGuid = 0x24;
        private const byte TypeIntN = 0x26;
        private const byte TypeNVarChar = 0xE7;
        private const ushort NVarCharMaxBytes = 8000;
        /// <summary>
        /// Latin1_General, case-insensitive, accent-sensitive, code page 1252.
        /// </summary>
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly Stream _stream;
        private readonly Instance _instance;
        private SqlDatabase _database;

        public TdsSession(Stream stream, Instance instance)
        {
            _stream = stream;
            _instance = instance;
        }

        /// <summary>
        /// Answers the client's messages until it closes the connection.
        /// </summary>
        public void Run()
        {
            byte type;
            byte[] message;
            while (ReadMessage(out type, out message))
            {
                // Packets of any other type, such as RPC requests and attention signals, get no
                // reply here, whereas SQL Server answers them.
                switch (type)
                {
                    case PacketPrelogin:
                        Send(Prelogin());
                        break;
                    case PacketLogin7:
                        Send(Login(message));
                        break;
                    case PacketSqlBatch:
                        Send(Batch(message));
                        break;
                }
            }
        }

        #region Messages

        /// <summary>
        /// VERSION 11.0, and ENCRYPTION 2: not supported.
        /// </summary>
        private static byte[] Prelogin()
        {
            return new byte[]
            {
                0x00, 0x00, 0x0B, 0x00, 0x06,
                0x01, 0x00, 0x11, 0x00, 0x01,
                0xFF,
                0x0B, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x02
            };
        }

        /// <summary>
        /// The user name and password in the LOGIN7 message are never checked here, whereas SQL
        /// Server refuses a login whose credentials fail.
        /// </summary>
        private byte[] Login(byte[] message)
        {
            // LOGIN7's fixed part holds the database name's offset and length at bytes 68 and 70.
            int offset = message[68] | (message[69] << 8);
            int length = message[70] | (message[71] << 8);
            string name = length > 0 ? Encoding.Unicode.GetString(message, offset, length * 2) : "master";

            var reply = new BinaryWriter(new MemoryStream());
            SqlDatabase database;
            if (!_instance.Databases.TryGetValue(name, out database))
            {
                Error(reply, 4060, 11, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", name));
                Done(reply, DoneError, 0, 0);
                return ToArray(reply);
            }
            _database = database;

            WithLength(reply, TokenEnvChange, body =>
            {
                body.Write((byte)1);
                BVarChar(body, name);
                BVarChar(body, "master");
            });
            WithLength(reply, TokenLoginAck, body =>
            {
                body.Write((byte)1);
                body.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarChar(body, "SQL Server stand-in");
                body.Write(new byte[] { 11, 0, 0, 0 });
            });
            Done(reply, DoneFinal, 0, 0);
            return ToArray(reply);
        }

        private byte[] Batch(byte[] message)
        {
            // ALL_HEADERS comes first and starts with its own total length; the SQL text follows.
            int headers = BitConverter.ToInt32(message, 0);
            string sql = Encoding.Unicode.GetString(message, headers, message.Length - headers);

            var reply = new BinaryWriter(new MemoryStream());
            QueryResult result;
            try
            {
                // Only the batch's first result set reaches the client, since Query reads a single
                // one; SQL Server sends a result set for each statement that returns rows.
                result = _database.Query(sql);
            }
            catch (SqliteException ex)
            {
                // Every SQLite failure is reported as error 50000 at severity 16 with SQLite's own
                // text, whereas SQL Server sends its own error number and message for each fault.
                Error(reply, 50000, 16, ex.Message);
                Done(reply, DoneError, 0, 0);
                return ToArray(reply);
            }

            if (result.Names.Count == 0)
            {
                Done(reply, DoneCount, 0, Math.Max(result.RecordsAffected, 0));
                return ToArray(reply);
            }

            reply.Write(TokenColumnMetadata);
            reply.Write((ushort)result.Names.Count);
            for (int i = 0; i < result.Names.Count; i++)
            {
                reply.Write(0u);
                reply.Write((ushort)0x0001);
                switch (result.Types[i])
                {
                    case ColumnType.Guid:
                        reply.Write(TypeGuid);
                        reply.Write((byte)16);
                        break;
                    case ColumnType.Int:
                        reply.Write(TypeIntN);
                        reply.Write((byte)4);
                        break;
                    default:
                        reply.Write(TypeNVarChar);
                        reply.Write(NVarCharMaxBytes);
                        reply.Write(Collation);
                        break;
                }
                BVarChar(reply, result.Names[i]);
            }

            foreach (object[] row in result.Rows)
            {
                reply.Write(TokenRow);
                for (int i = 0; i < row.Length; i++)
                {
                    WriteValue(reply, result.Types[i], row[i]);
                }
            }
            Done(reply, DoneCount, CommandSelect, result.Rows.Count);
            return ToArray(reply);
        }

        #endregion

        #region Tokens

        private static void WriteValue(BinaryWriter writer, ColumnType type, object value)
        {
            switch (type)
            {
                case ColumnType.Guid:
                    writer.Write((byte)(value == null ? 0 : 16));
                    if (value != null)
                    {
                        writer.Write(((Guid)value).ToByteArray());
                    }
                    break;
                case ColumnType.Int:
                    writer.Write((byte)(value == null ? 0 : 4));
                    if (value != null)
                    {
                        writer.Write((int)value);
                    }
                    break;
                default:
                    if (value == null)
                    {
                        writer.Write((ushort)0xFFFF);
                    }
                    else
                    {
                        byte[] text = Encoding.Unicode.GetBytes((string)value);
                        writer.Write((ushort)text.Length);
                        writer.Write(text);
                    }
                    break;
            }
        }

        private void Error(BinaryWriter writer, int number, byte severity, string text)
        {
            WithLength(writer, TokenError, body =>
            {
                body.Write(number);
                body.Write((byte)1);
                body.Write(severity);
                body.Write((ushort)text.Length);
                body.Write(Encoding.Unicode.GetBytes(text));
                BVarChar(body, _instance.Name);
                BVarChar(body, string.Empty);
                body.Write(1);
            });
        }

        private static void Done(BinaryWriter writer, ushort status, ushort command, long rows)
        {
            writer.Write(TokenDone);
            writer.Write(status);
            writer.Write(command);
            writer.Write(rows);
        }

        /// <summary>
        /// Writes a token whose body is preceded by its length as a USHORT.
        /// </summary>
        private static void WithLength(BinaryWriter writer, byte token, Action<BinaryWriter> writeBody)
        {
            var body = new BinaryWriter(new MemoryStream());
            writeBody(body);
            byte[] bytes = ToArray(body);
            writer.Write(token);
            writer.Write((ushort)bytes.Length);
            writer.Write(bytes);
        }

        private static void BVarChar(BinaryWriter writer, string text)
        {
            writer.Write((byte)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }

        private static byte[] ToArray(BinaryWriter writer)
        {
            writer.Flush();
            return ((MemoryStream)writer.BaseStream).ToArray();
        }

        #endregion

        #region Packets

        /// <summary>
        /// Reads packets up to the one that ends the message; status bits other than end of
        /// message, such as a pooled connection's reset, are ignored.
        /// </summary>
        private bool ReadMessage(out byte type, out byte[] message)
        {
            var payload = new MemoryStream();
            var header = new byte[HeaderSize];
            type = 0;
            message = null;
            while (true)
            {
                if (!ReadFully(header))
                {
                    return false;
                }
                type = header[0];
                var data = new byte[((header[2] << 8) | header[3]) - HeaderSize];
                if (!ReadFully(data))
                {
                    return false;
                }
                payload.Write(data, 0, data.Length);
                if ((header[1] & StatusEndOfMessage) != 0)
                {
                    message = payload.ToArray();
                    return true;
                }
            }
        }

        private bool ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int count = _stream.Read(buffer, read, buffer.Length - read);
                if (count == 0)
                {
                    return false;
                }
                read += count;
            }
            return true;
        }

        private void Send(byte[] payload)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                // Replies are cut into packets of a fixed 4096 bytes whatever packet size the
                // client asked for at login, where SQL Server uses the size agreed in the login
                // exchange.
                int size = Math.Min(ReplyPacketSize - HeaderSize, payload.Length - offset);
                int length = size + HeaderSize;
                bool last = offset + size == payload.Length;
                _stream.Write(new byte[]
                {
                    PacketReply, (byte)(last ? StatusEndOfMessage : 0), (byte)(length >> 8), (byte)length,
                    (byte)(Spid >> 8), (byte)Spid, packetId++, 0
                }, 0, HeaderSize);
                _stream.Write(payload, offset, size);
                offset += size;
            }
            while (offset < payload.Length);
            _stream.Flush();
        }

        #endregion
    }
}
