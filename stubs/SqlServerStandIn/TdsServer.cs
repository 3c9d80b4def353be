// Stand-in for SQL Server (not SQL Server): answers SQL Server's wire protocol (MS-TDS 7.4) on
// 127.0.0.1 for what Microsoft.Data.SqlClient sends on behalf of this program, and nothing more.
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>Accepts TDS connections; each one gets its own SQLite connection.</summary>
public sealed class TdsServer : IDisposable
{
    private readonly SqlEngine _engine;
    private readonly TcpListener _listener;
    private readonly CancellationTokenSource _stop = new();

    public TdsServer(SqlEngine engine, int port)
    {
        _engine = engine;
        _listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public void Start()
    {
        _listener.Start();
        _ = Task.Run(AcceptAsync);
    }

    private async Task AcceptAsync()
    {
        while (!_stop.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await _listener.AcceptTcpClientAsync(_stop.Token); }
            catch (Exception) { return; }
            _ = Task.Run(async () =>
            {
                using (client)
                using (var session = new TdsSession(client.GetStream(), _engine))
                {
                    try { await session.RunAsync(); }
                    catch (IOException) { }
                    catch (ObjectDisposedException) { }
                }
            });
        }
    }

    public void Dispose()
    {
        _stop.Cancel();
        _listener.Stop();
    }
}

/// <summary>One client connection: reads requests, answers them with token streams.</summary>
internal sealed class TdsSession : IDisposable
{
    private const byte Reply = 0x04;
    private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

    private readonly Stream _stream;
    private readonly SqlEngine _engine;
    private readonly SqliteConnection _db;
    private int _packetSize = 4096;
    private long _transaction;

    public TdsSession(Stream stream, SqlEngine engine)
    {
        _stream = stream;
        _engine = engine;
        _db = engine.Open();
    }

    public void Dispose() => _db.Dispose();

    public async Task RunAsync()
    {
        while (true)
        {
            var (type, status, payload) = await ReadMessageAsync();
            if (payload == null) return;
            // A reset-connection flag only rolls back an open transaction in this stub; SQL Server
            // also resets the rest of the session state, such as temporary tables and SET options.
            if ((status & 0x08) != 0) EndTransaction("ROLLBACK"); // reset connection
            var reply = new TokenWriter();
            switch (type)
            {
                case 0x12: await SendAsync(PreLogin()); continue;
                case 0x10: Login(payload, reply); break;
                case 0x01: Batch(payload, reply); break;
                case 0x03: Rpc(payload, reply); break;
                case 0x0E: TransactionRequest(payload, reply); break;
                case 0x06: reply.Done(0xFD, DoneAttention, 0, 0); break;
                default: reply.Error($"Unsupported request type 0x{type:X2}."); reply.Done(0xFD, DoneError, 0, 0); break;
            }
            await SendAsync(reply.ToArray());
        }
    }

    private async Task<(byte, byte, byte[])> ReadMessageAsync()
    {
        var message = new MemoryStream();
        var header = new byte[8];
        byte type = 0, status = 0;
        do
        {
            if (!await ReadExactAsync(header)) return (0, 0, null);
            type = header[0];
            status |= header[1];
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!await ReadExactAsync(body)) return (0, 0, null);
            message.Write(body);
        } while ((header[1] & 0x01) == 0);
        return (type, status, message.ToArray());
    }

    private async Task<bool> ReadExactAsync(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = await _stream.ReadAsync(buffer.AsMemory(read));
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    /// <summary>Sends a reply message, split into packets of the agreed size.</summary>
    private async Task SendAsync(byte[] payload)
    {
        int chunk = _packetSize - 8, offset = 0;
        byte packetId = 1;
        do
        {
            int length = Math.Min(chunk, payload.Length - offset);
            var packet = new byte[length + 8];
            packet[0] = Reply;
            packet[1] = (byte)(offset + length >= payload.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = packetId++;
            Buffer.BlockCopy(payload, offset, packet, 8, length);
            await _stream.WriteAsync(packet);
            offset += length;
        } while (offset < payload.Length);
        await _stream.FlushAsync();
    }

    /// <summary>PRELOGIN answer: version, no encryption, default instance, no MARS.</summary>
    private static byte[] PreLogin()
    {
        var options = new (byte Token, byte[] Data)[]
        {
            (0x00, new byte[] { 16, 0, 0x07, 0xD0, 0, 0 }),
            (0x01, new byte[] { 0x02 }),
            (0x02, new byte[] { 0x00 }),
            (0x03, new byte[4]),
            (0x04, new byte[] { 0x00 }),
        };
        var result = new MemoryStream();
        int offset = options.Length * 5 + 1;
        foreach (var (token, data) in options)
        {
            result.WriteByte(token);
            result.WriteByte((byte)(offset >> 8)); result.WriteByte((byte)offset);
            result.WriteByte((byte)(data.Length >> 8)); result.WriteByte((byte)data.Length);
            offset += data.Length;
        }
        result.WriteByte(0xFF);
        foreach (var (_, data) in options) result.Write(data);
        return result.ToArray();
    }

    /// <summary>
    /// Any login name and password are accepted here, unlike SQL Server, which checks them, and the
    /// reply names Nomina as the current database whatever database the login asked for.
    /// </summary>
    private void Login(byte[] payload, TokenWriter reply)
    {
        _packetSize = Math.Clamp((int)BinaryPrimitives.ReadUInt32LittleEndian(payload.AsSpan(8)), 512, 32767);
        reply.EnvChange(1, TokenWriter.BVarChar("Nomina"), TokenWriter.BVarChar("master"));
        reply.EnvChange(7, TokenWriter.BVarByte(TokenWriter.Collation), TokenWriter.BVarByte(Array.Empty<byte>()));
        reply.EnvChange(4, TokenWriter.BVarChar(_packetSize.ToString()), TokenWriter.BVarChar("4096"));
        reply.LoginAck();
        reply.Done(0xFD, 0, 0, 0);
    }

    private static int SkipAllHeaders(byte[] payload) => (int)BinaryPrimitives.ReadUInt32LittleEndian(payload);

    private void Batch(byte[] payload, TokenWriter reply)
    {
        int start = SkipAllHeaders(payload);
        var sql = Encoding.Unicode.GetString(payload, start, payload.Length - start);
        Run(reply, sql, new Dictionary<string, object>(), isRpc: false);
    }

    /// <summary>RPC: sp_executesql with its statement, declarations and parameter values.</summary>
    private void Rpc(byte[] payload, TokenWriter reply)
    {
        var reader = new ParamReader(payload, SkipAllHeaders(payload));
        var procedure = reader.ProcedureName();
        reader.UInt16(); // option flags
        var values = new List<(string Name, object Value)>();
        while (!reader.AtEnd) values.Add(reader.Parameter());
        // Only sp_executesql runs in this stub; any other procedure name is answered as not found,
        // even where SQL Server would run a stored procedure of that name.
        if (procedure != "sp_executesql")
        {
            reply.Error($"Could not find stored procedure '{procedure}'.");
            reply.Done(0xFE, DoneError, 0, 0);
            return;
        }
        var parameters = values.Skip(2).ToDictionary(v => v.Name, v => v.Value, StringComparer.OrdinalIgnoreCase);
        Run(reply, (string)values[0].Value, parameters, isRpc: true);
    }

    private void Run(TokenWriter reply, string sql, Dictionary<string, object> parameters, bool isRpc)
    {
        byte final = isRpc ? (byte)0xFE : (byte)0xFD;
        byte inner = isRpc ? (byte)0xFF : (byte)0xFD;
        List<StatementResult> results;
        try
        {
            results = _engine.Execute(_db, sql, parameters);
        }
        catch (Exception ex) when (ex is SqliteException or InvalidOperationException or FormatException)
        {
            Console.Error.WriteLine($"error: {ex.Message}\n  in: {sql}");
            reply.Error(ex.Message);
            reply.Done(final, DoneError, 0, 0);
            return;
        }
        for (int i = 0; i < results.Count; i++)
        {
            var result = results[i];
            if (result.Columns.Count > 0) reply.Results(result);
            bool last = i == results.Count - 1 && !isRpc;
            reply.Done(inner, (ushort)((last ? 0 : DoneMore) | DoneCount), CurCmd(result.Verb), result.RowsAffected);
        }
        if (isRpc)
        {
            reply.ReturnStatus(0);
            reply.Done(final, 0, 0, 0);
        }
        else if (results.Count == 0) reply.Done(final, 0, 0, 0);
    }

    private static ushort CurCmd(string verb) => verb switch
    {
        "SELECT" => 0xC1,
        "INSERT" => 0xC3,
        "DELETE" => 0xC4,
        "UPDATE" => 0xC5,
        _ => 0,
    };

    /// <summary>TransactionManager: begin, commit and rollback of a local transaction.</summary>
    private void TransactionRequest(byte[] payload, TokenWriter reply)
    {
        int offset = SkipAllHeaders(payload);
        ushort request = BinaryPrimitives.ReadUInt16LittleEndian(payload.AsSpan(offset));
        var descriptor = new byte[8];
        switch (request)
        {
            // The isolation level the client asks for is not read here, unlike SQL Server, which
            // applies it to the new transaction.
            case 5: // begin
                EndTransaction("ROLLBACK");
                Execute("BEGIN IMMEDIATE");
                _transaction = Environment.TickCount64 | 1;
                BinaryPrimitives.WriteInt64LittleEndian(descriptor, _transaction);
                reply.EnvChange(8, TokenWriter.BVarByte(descriptor), TokenWriter.BVarByte(Array.Empty<byte>()));
                break;
            case 7: // commit
            case 8: // rollback
                BinaryPrimitives.WriteInt64LittleEndian(descriptor, _transaction);
                EndTransaction(request == 7 ? "COMMIT" : "ROLLBACK");
                reply.EnvChange(request == 7 ? (byte)9 : (byte)10, TokenWriter.BVarByte(Array.Empty<byte>()), TokenWriter.BVarByte(descriptor));
                break;
            default:
                reply.Error($"Unsupported transaction request {request}.");
                reply.Done(0xFD, DoneError, 0, 0);
                return;
        }
        reply.Done(0xFD, 0, 0, 0);
    }

    private void EndTransaction(string statement)
    {
        if (_transaction == 0) return;
        _transaction = 0;
        Execute(statement);
    }

    private void Execute(string statement)
    {
        using var command = _db.CreateCommand();
        command.CommandText = statement;
        command.ExecuteNonQuery();
    }
}
