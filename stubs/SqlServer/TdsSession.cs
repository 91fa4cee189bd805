// Part of the SQL Server stand-in (not SQL Server): one client connection. Requests go to a
// PostgreSQL session on the database that the login names; see
// ../shared/design/sql-server-stand-in.md for what is mapped and how.
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace SqlServerStandIn;

sealed class TdsParameter
{
    public string Name;
    public bool ByRef, Default;
    public TdsType Type;
    public object Value;
}

sealed class TdsSession(TcpClient client, string pgConnection, string dataFolder)
{
    static readonly ConcurrentDictionary<TdsSession, string> Sessions = new();
    static readonly Regex Identifier = new(@"^[A-Za-z_][A-Za-z0-9_]*$");
    static long lastTransaction;

    readonly NetworkStream net = client.GetStream();
    int packetSize = 4096;
    string database;
    volatile bool reopen;
    NpgsqlConnection pg;
    NpgsqlTransaction tx;
    long txId;

    public void Run()
    {
        try
        {
            while (ReadMessage(out byte type, out byte status, out byte[] message))
            {
                var r = new TdsReader(message);
                // When the reset-connection status bit is set, only the open transaction is rolled
                // back; SQL Server resets the whole session state.
                if ((status & 0x08) != 0 && tx != null) { tx.Rollback(); tx = null; }
                switch (type)
                {
                    case 0x12: Send(PreLoginResponse()); break;
                    case 0x10: if (!Login(r)) return; break;
                    case 0x01: r.SkipAllHeaders(); Send(Execute(w => RunText(w, r.Chars((message.Length - r.Pos) / 2), []), 0xFD)); break;
                    case 0x03: r.SkipAllHeaders(); Send(Rpc(r)); break;
                    case 0x0E: r.SkipAllHeaders(); Send(Execute(w => Transaction(w, r), 0xFD)); break;
                    // An attention only gets its acknowledging DONE and cancels nothing, unlike on
                    // SQL Server.
                    case 0x06: var a = new TdsWriter(); a.Done(0xFD, TdsWriter.DoneAttention, 0); Send(a); break;
                    default: throw new NotSupportedException($"TDS message type 0x{type:X2}");
                }
            }
        }
        catch (Exception ex) when (ex is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception ex) { Console.Error.WriteLine(ex); }
        finally
        {
            Sessions.TryRemove(this, out _);
            pg?.Dispose();
            client.Dispose();
        }
    }

    bool ReadMessage(out byte type, out byte status, out byte[] message)
    {
        var all = new MemoryStream();
        type = status = 0;
        var header = new byte[8];
        for (bool first = true; ; first = false)
        {
            if (!ReadFully(header)) { message = null; return false; }
            if (first) { type = header[0]; status = header[1]; }
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadFully(body)) { message = null; return false; }
            all.Write(body);
            if ((header[1] & 0x01) != 0) break;
        }
        message = all.ToArray();
        return true;
    }

    bool ReadFully(byte[] buffer)
    {
        for (int done = 0, n; done < buffer.Length; done += n)
            if ((n = net.Read(buffer, done, buffer.Length - done)) == 0) return false;
        return true;
    }

    void Send(TdsWriter response)
    {
        byte[] data = response.ToArray();
        int chunk = packetSize - 8, id = 1;
        for (int off = 0; off < data.Length || off == 0; off += chunk)
        {
            int n = Math.Min(chunk, data.Length - off);
            bool last = off + n >= data.Length;
            net.Write([0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x33, (byte)id++, 0]);
            net.Write(data, off, n);
            if (last) break;
        }
    }

    static TdsWriter PreLoginResponse()
    {
        // VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID (empty), MARS; then the terminator.
        byte[][] options = [[15, 0, 0x07, 0xD0, 0, 0], [2], [0], [], [0]];
        // Encryption is answered as not supported, so the client never switches to TLS, which SQL
        // Server can offer.
        var w = new TdsWriter();
        int offset = options.Length * 5 + 1;
        for (int i = 0; i < options.Length; i++)
        {
            w.Byte((byte)i); w.Byte((byte)(offset >> 8)); w.Byte((byte)offset); w.Byte(0); w.Byte((byte)options[i].Length);
            offset += options[i].Length;
        }
        w.Byte(0xFF);
        foreach (var o in options) w.Bytes(o);
        return w;
    }

    bool Login(TdsReader r)
    {
        // Only the packet size and database name are read from the login; the user name and
        // password are never checked, whereas SQL Server authenticates them.
        r.Pos = 8;
        int requested = r.Int();
        r.Pos = 68;
        int dbOffset = r.UShort(), dbLength = r.UShort();
        r.Pos = dbOffset;
        database = r.Chars(dbLength);
        if (database.Length == 0 || database.Equals("master", StringComparison.OrdinalIgnoreCase)) database = "";
        var w = new TdsWriter();
        try
        {
            pg = Open(database);
        }
        catch (NpgsqlException ex)
        {
            w.Error(4060, 11, $"Cannot open database \"{database}\" requested by the login. The login failed. ({ex.Message})");
            w.Done(0xFD, TdsWriter.DoneError, 0);
            Send(w);
            return false;
        }
        Sessions[this] = database;
        if (requested >= 512 && requested <= 32767) packetSize = requested;
        w.EnvChange(1, Encoding.Unicode.GetBytes(database.Length == 0 ? "master" : database), Encoding.Unicode.GetBytes("master"));
        w.EnvChange(7, TdsType.Collation, []);
        w.Token(0xAD, t =>
        {
            t.Byte(1); t.Bytes([0x74, 0x00, 0x00, 0x04]); t.BVarChar("Microsoft SQL Server"); t.Bytes([15, 0, 0x07, 0xD0]);
        });
        w.EnvChange(4, Encoding.Unicode.GetBytes(packetSize.ToString()), Encoding.Unicode.GetBytes("4096"));
        w.Done(0xFD, 0, 0);
        Send(w);
        return true;
    }

    NpgsqlConnection Open(string name)
    {
        var b = new NpgsqlConnectionStringBuilder(pgConnection) { Pooling = false };
        if (name.Length > 0) b.Database = name;
        var c = new NpgsqlConnection(b.ConnectionString);
        try { c.Open(); }
        catch { c.Dispose(); throw; }
        return c;
    }

    /// <summary>
    /// Runs one request; an error (from PostgreSQL or from what the stand-in does not take) ends it
    /// with an ERROR token and a DONE with the error bit, of the kind that the request ends with.
    /// </summary>
    TdsWriter Execute(Action<TdsWriter> run, byte doneToken)
    {
        var w = new TdsWriter();
        try
        {
            if (reopen || pg.State != System.Data.ConnectionState.Open)
            {
                reopen = false;
                tx = null;
                pg.Dispose();
                pg = Open(database);
            }
            run(w);
        }
        catch (Exception ex)
        {
            // Every failure is reported as error 50000 at severity 16, instead of SQL Server's own
            // error number.
            w.Error(50000, 16, ex is PostgresException p ? p.MessageText : ex.Message);
            w.Done(doneToken, TdsWriter.DoneError, 0);
        }
        return w;
    }

    void Transaction(TdsWriter w, TdsReader r)
    {
        int request = r.UShort();
        switch (request)
        {
            case 5:
                tx = pg.BeginTransaction();
                txId = Interlocked.Increment(ref lastTransaction);
                w.EnvChange(8, BitConverter.GetBytes(txId), []);
                break;
            case 7:
            case 8:
                if (request == 7) tx?.Commit(); else tx?.Rollback();
                tx = null;
                w.EnvChange((byte)(request == 7 ? 9 : 10), [], BitConverter.GetBytes(txId));
                break;
            default:
                // Only begin, commit and rollback are taken; save points and other transaction
                // requests fail here, unlike on SQL Server.
                throw new NotSupportedException($"transaction request {request}");
        }
        w.Done(0xFD, 0, 0);
    }

    TdsWriter Rpc(TdsReader r)
    {
        int nameLength = r.UShort();
        string name = nameLength == 0xFFFF ? "#" + r.UShort() : r.Chars(nameLength).Trim();
        r.UShort();
        var parameters = new List<TdsParameter>();
        while (!r.AtEnd)
        {
            var p = new TdsParameter { Name = r.BVarChar().TrimStart('@') };
            byte flags = r.Byte();
            p.ByRef = (flags & 0x01) != 0;
            p.Default = (flags & 0x02) != 0;
            p.Type = r.TypeInfo();
            p.Value = r.Value(p.Type);
            parameters.Add(p);
        }
        if (name == "#10" || name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            return Execute(w =>
            {
                RunText(w, (string)parameters[0].Value, parameters.Skip(2).ToList(), 0xFF);
                w.Done(0xFE, 0, 0);
            }, 0xFE);
        return Execute(w => RunProcedure(w, name, parameters), 0xFE);
    }

    /// <summary>
    /// SELECT * FROM name(param => value, ...). Output parameters with no value are left out and
    /// read back by name from the function's one row.
    /// </summary>
    void RunProcedure(TdsWriter w, string name, List<TdsParameter> parameters)
    {
        if (!Identifier.IsMatch(name)) throw new NotSupportedException($"procedure name {name}");
        var cmd = new NpgsqlCommand { Connection = pg };
        var args = new List<string>();
        foreach (var p in parameters.Where(p => !p.Default && !(p.ByRef && p.Value == null)))
        {
            if (!Identifier.IsMatch(p.Name)) throw new NotSupportedException($"parameter name {p.Name}");
            cmd.Parameters.Add(ToNpgsql(p));
            args.Add($"{p.Name} => @{p.Name}");
        }
        cmd.CommandText = $"SELECT * FROM {name}({string.Join(", ", args)})";
        var outputs = parameters.Where(p => p.ByRef).ToList();
        using (var reader = cmd.ExecuteReader())
        {
            if (outputs.Count == 0)
                SendResults(w, reader, 0xFF);
            else
            {
                bool row = reader.Read();
                // The return status is always 0 and is sent only when there are output parameters,
                // whereas SQL Server sends the procedure's own return value.
                w.Byte(0x79); w.Int(0);
                foreach (var p in outputs)
                {
                    object value = row ? reader[p.Name.ToLowerInvariant()] : null;
                    w.Byte(0xAC); w.UShort(parameters.IndexOf(p)); w.BVarChar("@" + p.Name); w.Byte(1);
                    w.Int(0); w.UShort(1); w.TypeInfo(p.Type); w.Value(p.Type, value);
                }
            }
        }
        w.Done(0xFE, 0, 0);
    }

    static readonly Regex CreateDb = new(@"^\s*CREATE DATABASE \[(?<db>[^\]]+)\] ON\s*\(\s*FILENAME = '(?<file>[^']+)'", RegexOptions.IgnoreCase);
    static readonly Regex DropDb = new(@"DROP DATABASE \[(?<db>[^\]]+)\]", RegexOptions.IgnoreCase);

    /// <summary>
    /// The four statements that PreJobs sends to master are done for PostgreSQL; any other text
    /// goes to PostgreSQL as it is, with the parameters by name.
    /// </summary>
    void RunText(TdsWriter w, string sql, List<TdsParameter> parameters, byte doneToken = 0xFD)
    {
        Match m;
        if ((m = CreateDb.Match(sql)).Success)
        {
            string db = m.Groups["db"].Value;
            // The FILENAME file is read as a SQL script and run on the new database, whereas SQL
            // Server treats it as a data file to create.
            new NpgsqlCommand($"CREATE DATABASE {Quote(db)}", pg).ExecuteNonQuery();
            try
            {
                using var target = Open(db);
                new NpgsqlCommand(File.ReadAllText(m.Groups["file"].Value), target).ExecuteNonQuery();
            }
            catch
            {
                Drop(db);
                throw;
            }
            w.Done(doneToken, TdsWriter.DoneCount, 0);
            return;
        }
        if ((m = DropDb.Match(sql)).Success)
        {
            Drop(m.Groups["db"].Value);
            w.Done(doneToken, TdsWriter.DoneCount, 0);
            return;
        }
        var cmd = new NpgsqlCommand { Connection = pg };
        if (sql.Contains("master.sys.master_files", StringComparison.OrdinalIgnoreCase))
        {
            // Any query on master_files is answered with the data folder, whatever it asks for.
            cmd.CommandText = "SELECT $1::text";
            cmd.Parameters.Add(new NpgsqlParameter { Value = dataFolder });
        }
        else if (sql.Contains("master.sys.databases", StringComparison.OrdinalIgnoreCase))
        {
            cmd.CommandText = "SELECT count(*)::int FROM pg_database WHERE datname = $1";
            cmd.Parameters.Add(new NpgsqlParameter { Value = parameters.Single().Value });
        }
        else
        {
            // Other text goes unchanged to PostgreSQL, not read as T-SQL.
            cmd.CommandText = sql;
            foreach (var p in parameters) cmd.Parameters.Add(ToNpgsql(p));
        }
        using var reader = cmd.ExecuteReader();
        SendResults(w, reader, doneToken);
        w.Done(doneToken, (ushort)(doneToken == 0xFD ? TdsWriter.DoneCount : TdsWriter.DoneMore | TdsWriter.DoneCount), Math.Max(reader.RecordsAffected, 0));
    }

    void SendResults(TdsWriter w, NpgsqlDataReader reader, byte doneToken)
    {
        do
        {
            if (reader.FieldCount == 0) continue;
            var types = Enumerable.Range(0, reader.FieldCount).Select(i => TdsType.For(reader.GetFieldType(i))).ToArray();
            w.Byte(0x81); w.UShort(types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                w.Int(0); w.UShort(1); w.TypeInfo(types[i]); w.BVarChar(reader.GetName(i));
            }
            long rows = 0;
            var values = new object[types.Length];
            while (reader.Read())
            {
                reader.GetValues(values);
                w.Byte(0xD1);
                for (int i = 0; i < types.Length; i++) w.Value(types[i], values[i]);
                rows++;
            }
            w.Done(doneToken, TdsWriter.DoneMore | TdsWriter.DoneCount, rows);
        } while (reader.NextResult());
    }

    /// <summary>Drops the database, with FORCE; sessions on it reopen theirs on their next request.</summary>
    void Drop(string db)
    {
        foreach (var s in Sessions.Where(s => s.Value == db)) s.Key.reopen = true;
        new NpgsqlCommand($"DROP DATABASE IF EXISTS {Quote(db)} WITH (FORCE)", pg).ExecuteNonQuery();
    }

    static string Quote(string identifier) => "\"" + identifier.Replace("\"", "\"\"") + "\"";

    static NpgsqlParameter ToNpgsql(TdsParameter p)
    {
        var type = p.Type.Type switch
        {
            TdsType.IntN => p.Type.Length switch { 1 or 2 => NpgsqlDbType.Smallint, 4 => NpgsqlDbType.Integer, _ => NpgsqlDbType.Bigint },
            TdsType.BitN => NpgsqlDbType.Boolean,
            TdsType.FltN => NpgsqlDbType.Double,
            TdsType.DateTimeN => NpgsqlDbType.Timestamp,
            _ => NpgsqlDbType.Text,
        };
        return new NpgsqlParameter(p.Name, type) { Value = p.Value ?? DBNull.Value };
    }
}
