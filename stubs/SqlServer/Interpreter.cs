// Part of the SQL Server stand-in (see Server.cs): not SQL Server, a TDS server over SQLite for this project.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

/// <summary>
/// Runs T-SQL for one connection against a SQLite database, taking batches, RPC calls and
/// transaction-manager requests and writing the answers as TDS tokens. Control flow, variables,
/// cursors, procedures and transactions are interpreted in C#. Other statements are rewritten into
/// SQLite SQL and run there. Each batch or procedure call gets its own Frame of variables and
/// status values. The transaction count, savepoints, cursors and the NOCOUNT setting belong to the
/// Interpreter and are shared by all frames. The capture list, when set, diverts result sets away
/// from the client so that INSERT ... EXEC can insert them as rows.
/// </summary>
sealed class Var { public SqlType Type; public object Value; public string Table; }

/// <summary>The variables and status values of one batch or procedure call.</summary>
sealed class Frame
{
    public readonly Dictionary<string, Var> Vars = new(StringComparer.OrdinalIgnoreCase);
    public long RowCount; public int Error; public long? ScopeIdentity; public TsqlError Caught; public int? ReturnValue; public int Depth; public string Proc;
    public readonly List<string> TempTables = new();
}

enum Flow { Next, Break, Continue, Return }

/// <summary>A parameter passed to a procedure (from an RPC or an EXEC).</summary>
sealed class Arg
{
    public string Name; public object Value; public SqlType Type; public bool Output, Default; public WireType Wire; public string OutVar;
}

/// <summary>Runs T-SQL for one session: control flow here, plain statements in SQLite.</summary>
sealed class Interpreter : IDisposable
{
    readonly SqliteConnection db;
    public readonly string Database; public readonly int Spid;
    public int TranCount, FetchStatus = -1; public long? LastIdentity;
    sealed class Cursor { public SelectStatement Select; public List<object[]> Rows; public int Pos; }
    readonly Dictionary<string, Cursor> cursors = new(StringComparer.OrdinalIgnoreCase);
    TdsWriter w; bool rpc, noCount; int tryDepth; long tranId; static long tableSeq;
    readonly HashSet<string> savepoints = new(StringComparer.OrdinalIgnoreCase);
    static readonly ConcurrentDictionary<string, TSqlScript> parsed = new();
    public static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_TRACE") == "1";

    public Interpreter(string path, string database, int spid)
    {
        Database = database; Spid = spid;
        db = Catalog.Open(path);
        Catalog.CreateViews(db);
    }

    public void Dispose() { try { if (TranCount > 0) Catalog.Exec(db, "ROLLBACK"); } catch { } db.Dispose(); }

    /// <summary>The reset of a pooled connection: roll back, drop temp tables, default settings.</summary>
    public void Reset()
    {
        if (TranCount > 0) { try { Catalog.Exec(db, "ROLLBACK"); } catch (SqliteException) { } TranCount = 0; savepoints.Clear(); }
        cursors.Clear(); LastIdentity = null; FetchStatus = -1;
        foreach (var r in Catalog.Rows(db, "SELECT name FROM temp.sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%'")) Catalog.Exec(db, "DROP TABLE temp." + Catalog.Quote((string)r[0]));
        noCount = false;
    }

    static TSqlScript Parse(string text)
    {
        if (parsed.TryGetValue(text, out var s)) return s;
        var parser = new TSql160Parser(true);
        var frag = parser.Parse(new StringReader(text), out var errors);
        if (errors.Count > 0)
            throw new TsqlError(102, $"{errors[0].Message} (line {errors[0].Line})") { Line = errors[0].Line };
        s = (TSqlScript)frag;
        if (parsed.Count < 5000) parsed[text] = s;
        return s;
    }

    // ---- requests ----

    public void RunBatch(string text, TdsWriter output)
    {
        w = output; rpc = false;
        var f = new Frame(); bool failed = false;
        try
        {
            foreach (var batch in Parse(text).Batches)
                if (ExecList(batch.Statements, f) == Flow.Return) break;
        }
        catch (Exception e) { w.Error(ToError(e, f)); failed = true; }
        finally { EndFrame(f); }
        w.Done(TdsWriter.DoneToken, failed ? 0x02 : 0, 0, 0);
    }

    public void RunRpc(TdsReader r, TdsWriter output)
    {
        w = output; rpc = true;
        while (!r.End)
        {
            string name; int len = r.UShort();
            if (len == 0xFFFF)
            {
                int id = r.UShort();
                // Only procedure id 10 (sp_executesql) is known here, and any other id raises
                // error 2812. SQL Server also accepts other well-known ids in an RPC, such as
                // those for sp_prepare and sp_execute.
                name = id == 10 ? "sp_executesql" : throw new TsqlError(2812, $"The stand-in does not support system procedure id {id}.");
            }
            else name = r.Chars(len);
            r.UShort();
            var args = new List<Arg>(); TsqlError readError = null;
            while (!r.End && r.Peek() is not (0xFF or 0xFE))
            {
                var pname = r.BVarChar(); byte status = r.Byte();
                try
                {
                    var wt = WireType.ReadInfo(r);
                    args.Add(new Arg { Name = pname == "" ? null : Norm(pname), Value = wt.ReadValue(r), Type = wt.ToSqlType(), Output = (status & 1) != 0, Default = (status & 2) != 0, Wire = wt });
                }
                catch (TsqlError e) { readError = e; r.Pos = int.MaxValue / 2; break; }
            }
            if (!r.End) r.Byte();
            var f = new Frame(); int done = 0;
            try
            {
                if (readError != null) throw readError;
                var outs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                int ret = Call(name, args, f, outs);
                w.Byte(0x79); w.Int(ret);
                for (int i = 0; i < args.Count; i++)
                {
                    var a = args[i]; if (!a.Output) continue;
                    outs.TryGetValue(a.Name ?? "", out var v);
                    w.Byte(0xAC); w.UShort(i); w.BVarChar(a.Name); w.Byte(1); w.Int(0); w.UShort(0);
                    a.Wire.WriteInfo(w); a.Wire.WriteValue(w, v, fit: true);
                }
            }
            catch (Exception e) { w.Error(ToError(e, f)); done = 0x02; }
            w.Done(TdsWriter.DoneProc, done, 0xE0, 0);
        }
    }

    public void TransactionRequest(TdsReader r, TdsWriter output)
    {
        w = output;
        int type = r.UShort();
        try
        {
            switch (type)
            {
                case 5: BeginTran(); break;
                case 7: if (TranCount > 0) TranCount = 1; Commit(); break;
                case 8: Rollback(null); break;
                default: throw new TsqlError(8016, $"The stand-in does not support transaction manager request {type}.");
            }
            w.Done(TdsWriter.DoneToken, 0, 0, 0);
        }
        catch (Exception e) { w.Error(ToError(e, null)); w.Done(TdsWriter.DoneToken, 0x02, 0, 0); }
    }

    static string Norm(string name) => name.StartsWith('@') ? name : "@" + name;

    // ---- transactions ----

    byte[] TranId => BitConverter.GetBytes(tranId);

    void BeginTran()
    {
        if (TranCount++ > 0) return;
        // Deferred, as READ COMMITTED: a transaction that has only read does not hold off other connections' writes.
        Catalog.Exec(db, "BEGIN");
        tranId++; w.EnvChangeBytes(8, TranId, Array.Empty<byte>());
    }

    void Commit()
    {
        if (TranCount == 0) throw new TsqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (--TranCount > 0) return;
        Catalog.Exec(db, "COMMIT"); savepoints.Clear();
        w.EnvChangeBytes(9, Array.Empty<byte>(), TranId);
    }

    void Rollback(string name)
    {
        if (TranCount == 0) throw new TsqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        // Here a name that is not a known savepoint rolls back the whole transaction. SQL Server
        // accepts only the outermost transaction's name or a savepoint, and raises error 6401 for
        // any other name.
        if (name != null && savepoints.Contains(name)) { Catalog.Exec(db, "ROLLBACK TO " + Catalog.Quote(name)); return; }
        Catalog.Exec(db, "ROLLBACK"); TranCount = 0; savepoints.Clear();
        w.EnvChangeBytes(10, Array.Empty<byte>(), TranId);
    }

    // ---- statements ----

    Flow ExecList(IEnumerable<TSqlStatement> list, Frame f)
    {
        foreach (var s in list)
        {
            Flow flow;
            try { flow = Exec(s, f); }
            catch (Exception e) when (tryDepth == 0 && IsStatementError(e))
            {
                // Like SQL Server, a constraint violation ends the statement, not the batch.
                var err = ToError(e, f); w.Error(err); f.Error = err.Number; continue;
            }
            if (flow != Flow.Next) return flow;
        }
        return Flow.Next;
    }

    static bool IsStatementError(Exception e) => e is SqliteException { SqliteErrorCode: 19 } || e is TsqlError { Number: 50000 or 2627 or 515 or 547 };

    TsqlError ToError(Exception e, Frame f)
    {
        var err = e switch
        {
            TsqlError t => t,
            SqliteException s => FromSqlite(s),
            _ => new TsqlError(50000, "SQL Server stand-in internal error: " + e.Message)
        };
        if (e is not TsqlError && e is not SqliteException) Console.Error.WriteLine(e);
        err.Proc ??= f?.Proc;
        return err;
    }

    static TsqlError FromSqlite(SqliteException s)
    {
        var m = Regex.Match(s.Message, @"SQLite Error \d+: '(.*)'", RegexOptions.Singleline);
        var msg = m.Success ? m.Groups[1].Value : s.Message;
        Match x;
        if ((x = Regex.Match(msg, @"^no such table: (?:\w+\.)?(.*)$")).Success) return new TsqlError(208, $"Invalid object name '{x.Groups[1].Value}'.");
        if ((x = Regex.Match(msg, @"^no such column: (.*)$")).Success) return new TsqlError(207, $"Invalid column name '{x.Groups[1].Value}'.");
        if ((x = Regex.Match(msg, @"^no such function: (.*)$")).Success) return new TsqlError(195, $"'{x.Groups[1].Value}' is not a recognized built-in function name (SQL Server stand-in).");
        if ((x = Regex.Match(msg, @"^UNIQUE constraint failed: (\w+)\.(.*)$")).Success)
            return new TsqlError(2627, $"Violation of PRIMARY KEY or UNIQUE KEY constraint on table '{x.Groups[1].Value}'. Cannot insert duplicate key ({x.Groups[2].Value}).", 14);
        if ((x = Regex.Match(msg, @"^NOT NULL constraint failed: (\w+)\.(.*)$")).Success)
            return new TsqlError(515, $"Cannot insert the value NULL into column '{x.Groups[2].Value}', table '{x.Groups[1].Value}'; column does not allow nulls. INSERT fails.");
        if ((x = Regex.Match(msg, @"^table ""?(.*?)""? already exists$")).Success) return new TsqlError(2714, $"There is already an object named '{x.Groups[1].Value}' in the database.");
        if (msg.Contains("Conversion failed")) return new TsqlError(245, msg);
        return new TsqlError(s.SqliteErrorCode == 19 ? 547 : 50000, msg);
    }

    Flow Exec(TSqlStatement s, Frame f)
    {
        switch (s)
        {
            case BeginEndBlockStatement b: return ExecList(b.StatementList.Statements, f);
            case IfStatement i:
                if (EvalBool(i.Predicate, f)) return Exec(i.ThenStatement, f);
                return i.ElseStatement != null ? Exec(i.ElseStatement, f) : Flow.Next;
            case WhileStatement wh:
                while (EvalBool(wh.Predicate, f))
                {
                    var flow = Exec(wh.Statement, f);
                    if (flow == Flow.Break) break;
                    if (flow == Flow.Return) return flow;
                }
                return Flow.Next;
            case BreakStatement: return Flow.Break;
            case ContinueStatement: return Flow.Continue;
            case ReturnStatement r:
                if (r.Expression != null) f.ReturnValue = Convert.ToInt32(Values.Canon(Eval(r.Expression, f), SqlType.Int));
                return Flow.Return;
            case DeclareVariableStatement d:
                foreach (var e in d.Declarations)
                {
                    var t = Catalog.TypeOf(e.DataType);
                    f.Vars[e.VariableName.Value] = new Var { Type = t, Value = e.Value != null ? Values.Canon(Eval(e.Value, f), t) : null };
                }
                return Flow.Next;
            case DeclareTableVariableStatement dt:
                {
                    var table = $"{dt.Body.VariableName.Value.ToLowerInvariant()}#{Interlocked.Increment(ref tableSeq)}";
                    Catalog.Exec(db, Catalog.CreateTable(table, dt.Body.Definition, new Rewriter(dt, f, this), true));
                    f.Vars[dt.Body.VariableName.Value] = new Var { Table = table };
                    f.TempTables.Add(table);
                    return Flow.Next;
                }
            case SetVariableStatement sv: SetVariable(sv, f); return Flow.Next;
            case PredicateSetStatement ps:
                if ((ps.Options & SetOptions.NoCount) != 0) noCount = ps.IsOn;
                return Flow.Next;
            // These statements have no effect here. In SQL Server, PRINT returns its text to the
            // client as an informational message, and the SET options and permission statements
            // change later behaviour.
            case SetTransactionIsolationLevelStatement or SetIdentityInsertStatement or UseStatement or PrintStatement or SetCommandStatement
                or GrantStatement or DenyStatement or RevokeStatement:
                return Flow.Next; // settings and permissions that the stand-in has no use for
            case BeginTransactionStatement: BeginTran(); return Flow.Next;
            case CommitTransactionStatement: Commit(); return Flow.Next;
            case RollbackTransactionStatement rb: Rollback(rb.Name?.Value); return Flow.Next;
            case SaveTransactionStatement st:
                if (TranCount == 0) throw new TsqlError(628, "Cannot issue SAVE TRANSACTION when there is no active transaction.");
                Catalog.Exec(db, "SAVEPOINT " + Catalog.Quote(st.Name.Value)); savepoints.Add(st.Name.Value); return Flow.Next;
            case TryCatchStatement tc:
                {
                    Flow flow = Flow.Next; TsqlError caught = null;
                    tryDepth++;
                    try { flow = ExecList(tc.TryStatements.Statements, f); }
                    catch (Exception e) when (e is TsqlError or SqliteException) { caught = ToError(e, f); }
                    finally { tryDepth--; }
                    if (caught == null) return flow;
                    var prev = f.Caught; f.Caught = caught;
                    try { return ExecList(tc.CatchStatements.Statements, f); } finally { f.Caught = prev; }
                }
            case RaiseErrorStatement re: RaiseError(re, f); return Flow.Next;
            case ThrowStatement th:
                if (th.ErrorNumber == null) throw f.Caught ?? new TsqlError(10704, "To rethrow an error, a THROW statement must be used inside a CATCH block.");
                throw new TsqlError(Convert.ToInt32(Eval(th.ErrorNumber, f)), Convert.ToString(Eval(th.Message, f)), 16, (byte)Convert.ToInt32(Eval(th.State, f)));
            case ExecuteStatement ex: ExecuteProc(ex.ExecuteSpecification, f); return Flow.Next;
            case CreateProcedureStatement or AlterProcedureStatement or CreateOrAlterProcedureStatement:
                SaveProcedure((ProcedureStatementBody)s); return Flow.Next;
            case DropProcedureStatement dp:
                foreach (var o in dp.Objects)
                {
                    var n = o.BaseIdentifier.Value;
                    if (Catalog.Scalar(db, "SELECT 1 FROM __tsql_procs WHERE name = @n", ("@n", n)) == null)
                    {
                        if (dp.IsIfExists) continue;
                        throw new TsqlError(3701, $"Cannot drop the procedure '{n}', because it does not exist or you do not have permission.");
                    }
                    Catalog.Exec(db, $"DELETE FROM __tsql_procs WHERE name = {Lit(n)}; DELETE FROM __tsql_params WHERE proc = {Lit(n)}");
                }
                return Flow.Next;
            case DropTableStatement dt2: DropObjects(dt2.Objects, dt2.IsIfExists, "TABLE"); return Flow.Next;
            case DropViewStatement dv: DropObjects(dv.Objects, dv.IsIfExists, "VIEW"); return Flow.Next;
            case CreateTableStatement ct:
                {
                    var name = ct.SchemaObjectName.BaseIdentifier.Value; bool temp = name.StartsWith('#');
                    RunDdl(Catalog.CreateTable(name, ct.Definition, new Rewriter(ct, f, this), temp));
                    if (temp && f.Depth > 0) f.TempTables.Add(name);
                    return Flow.Next;
                }
            case CreateViewStatement or AlterViewStatement:
                {
                    var v = (ViewStatementBody)s; var name = Catalog.Quote(v.SchemaObjectName.BaseIdentifier.Value);
                    var cols = v.Columns.Count > 0 ? "(" + string.Join(", ", v.Columns.Select(c => Catalog.Quote(c.Value))) + ")" : "";
                    var sql = $"CREATE VIEW {name}{cols} AS {new Rewriter(v.SelectStatement, f, this).Render(v.SelectStatement)}";
                    RunDdl(s is AlterViewStatement ? $"DROP VIEW {name}; {sql}" : sql);
                    return Flow.Next;
                }
            case CreateIndexStatement ci:
                {
                    var rw = new Rewriter(ci, f, this); var table = ci.OnName.BaseIdentifier.Value;
                    var cols = string.Join(", ", ci.Columns.Select(c => Catalog.Quote(c.Column.MultiPartIdentifier.Identifiers.Last().Value) + (c.SortOrder == SortOrder.Descending ? " DESC" : "")));
                    RunDdl($"CREATE {(ci.Unique ? "UNIQUE " : "")}INDEX {Catalog.Quote(table + "__" + ci.Name.Value)} ON {Catalog.Quote(table)} ({cols})" +
                        (ci.FilterPredicate != null ? " WHERE " + rw.Render(ci.FilterPredicate) : ""));
                    return Flow.Next;
                }
            case DropIndexStatement di:
                foreach (var c in di.DropIndexClauses)
                {
                    var (table, index) = c switch
                    {
                        DropIndexClause d => (d.Object.BaseIdentifier.Value, d.Index.Value),
                        BackwardsCompatibleDropIndexClause b => (b.Index.SchemaIdentifier?.Value ?? b.Index.BaseIdentifier.Value, b.Index.ChildIdentifier?.Value ?? b.Index.BaseIdentifier.Value),
                        _ => throw new TsqlError(8016, "The stand-in does not support this DROP INDEX form.")
                    };
                    RunDdl($"DROP INDEX {(di.IsIfExists ? "IF EXISTS " : "")}{Catalog.Quote(table + "__" + index)}");
                }
                return Flow.Next;
            case AlterTableAddTableElementStatement at: AlterAdd(at, f); return Flow.Next;
            case AlterTableDropTableElementStatement ad:
                foreach (var el in ad.AlterTableDropTableElements)
                {
                    var table = Catalog.Quote(ad.SchemaObjectName.BaseIdentifier.Value);
                    if (el.TableElementType == TableElementType.Column) RunDdl($"ALTER TABLE {table} DROP COLUMN {Catalog.Quote(el.Name.Value)}");
                    else if (el.TableElementType == TableElementType.Index) RunDdl($"DROP INDEX IF EXISTS {Catalog.Quote(ad.SchemaObjectName.BaseIdentifier.Value + "__" + el.Name.Value)}");
                    // Constraints (keys, defaults, checks) are not kept by name in the stand-in: dropping one leaves the table as it is.
                }
                return Flow.Next;
            case AlterTableAlterColumnStatement ac:
                {
                    if (ac.DataType == null) throw new TsqlError(8016, "The SQL Server stand-in supports ALTER COLUMN only with a data type.");
                    var t = Catalog.TypeOf(ac.DataType); var tname = ac.SchemaObjectName.BaseIdentifier.Value;
                    Catalog.Rebuild(db, tname, cols =>
                    {
                        var col = cols.FirstOrDefault(x => x.Name.Equals(ac.ColumnIdentifier.Value, StringComparison.OrdinalIgnoreCase))
                            ?? throw new TsqlError(4924, $"ALTER TABLE ALTER COLUMN failed because column '{ac.ColumnIdentifier.Value}' does not exist in table '{tname}'.");
                        if (!col.Type.Equals("INTEGER", StringComparison.OrdinalIgnoreCase) || col.Pk == 0) col.Type = t.ToDecl();
                        col.NotNull = ac.AlterTableAlterColumnOption == AlterTableAlterColumnOption.NotNull;
                    });
                    return Flow.Next;
                }
            case AlterTableConstraintModificationStatement or AlterTableSetStatement: return Flow.Next; // constraints are not enforced by the stand-in
            case TruncateTableStatement tt:
                RunDdl($"DELETE FROM {Catalog.Quote(tt.TableName.BaseIdentifier.Value)}");
                if (Catalog.Scalar(db, "SELECT 1 FROM sqlite_master WHERE name = 'sqlite_sequence'") != null)
                    Catalog.Exec(db, $"DELETE FROM sqlite_sequence WHERE name = {Lit(tt.TableName.BaseIdentifier.Value)}");
                return Flow.Next;
            case SelectStatement sel: Select(sel, f); return Flow.Next;
            case DeclareCursorStatement dc:
                cursors[dc.Name.Value] = new Cursor { Select = dc.CursorDefinition.Select };
                return Flow.Next;
            case OpenCursorStatement oc:
                {
                    var cur = CursorOf(oc.Cursor);
                    var rw = new Rewriter(cur.Select, f, this);
                    using var cmd = Command(rw, rw.Render(cur.Select), f);
                    using var r = cmd.ExecuteReader();
                    cur.Rows = new List<object[]>(); cur.Pos = 0;
                    while (r.Read()) { var a = new object[r.FieldCount]; r.GetValues(a); cur.Rows.Add(a.Select(v => v is DBNull ? null : v).ToArray()); }
                    return Flow.Next;
                }
            case FetchCursorStatement fc:
                {
                    var cur = CursorOf(fc.Cursor);
                    if (fc.FetchType != null && fc.FetchType.Orientation is not (FetchOrientation.Next or FetchOrientation.None))
                        throw new TsqlError(8016, "The SQL Server stand-in supports only FETCH NEXT.");
                    if (cur.Rows == null) throw new TsqlError(16917, "Cursor is not open.");
                    if (cur.Pos >= cur.Rows.Count) { FetchStatus = -1; return Flow.Next; }
                    var row = cur.Rows[cur.Pos++];
                    for (int i = 0; i < fc.IntoVariables.Count; i++) { var v = Variable(f, fc.IntoVariables[i].Name); v.Value = Values.Canon(row[i], v.Type); }
                    FetchStatus = 0;
                    return Flow.Next;
                }
            // Here, closing a cursor that is not open does nothing; SQL Server raises error 16917
            // in that case.
            case CloseCursorStatement cc: CursorOf(cc.Cursor).Rows = null; return Flow.Next;
            case DeallocateCursorStatement dc2: CursorOf(dc2.Cursor); cursors.Remove(dc2.Cursor.Name.Value); return Flow.Next;
            case InsertStatement ins: Insert(ins, f); return Flow.Next;
            case UpdateStatement up: Update(up, f); return Flow.Next;
            case DeleteStatement del: Delete(del, f); return Flow.Next;
        }
        throw new TsqlError(8016, $"The SQL Server stand-in does not support the statement {s.GetType().Name.Replace("Statement", "")} ({Text(s).Split('\n')[0].Trim()}).");
    }

    Cursor CursorOf(CursorId id) =>
        id.Name.Value != null && cursors.TryGetValue(id.Name.Value, out var c) ? c : throw new TsqlError(16916, $"A cursor with the name '{id.Name.Value}' does not exist.");

    /// <summary>The declared type of a table's column, or null.</summary>
    public SqlType ColumnType(string table, string column)
    {
        var t = Catalog.Scalar(db, "SELECT type FROM pragma_table_info(@t) WHERE name = @c COLLATE NOCASE", ("@t", table), ("@c", column)) as string;
        return SqlType.Parse(t);
    }

    static string Lit(string s) => "'" + s.Replace("'", "''") + "'";

    static string Text(TSqlFragment f)
    {
        var sb = new StringBuilder();
        for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex; i++) sb.Append(f.ScriptTokenStream[i].Text);
        return sb.ToString();
    }

    void RunDdl(string sql) => Catalog.Exec(db, sql);

    void DropObjects(IList<SchemaObjectName> names, bool ifExists, string kind)
    {
        foreach (var o in names)
        {
            var n = o.BaseIdentifier.Value;
            if (!ifExists && Catalog.Scalar(db, $"SELECT 1 FROM {(n.StartsWith('#') ? "temp" : "main")}.sqlite_master WHERE type = '{kind.ToLowerInvariant()}' AND name = @n COLLATE NOCASE", ("@n", n)) == null)
                throw new TsqlError(3701, $"Cannot drop the {kind.ToLowerInvariant()} '{n}', because it does not exist or you do not have permission.");
            RunDdl($"DROP {kind} IF EXISTS {Catalog.Quote(n)}");
        }
    }

    void AlterAdd(AlterTableAddTableElementStatement at, Frame f)
    {
        var rw = new Rewriter(at, f, this); var tname = at.SchemaObjectName.BaseIdentifier.Value; var table = Catalog.Quote(tname);
        foreach (var col in at.Definition.ColumnDefinitions)
        {
            var def = Catalog.ColumnDef(col, rw, false, out _);
            // SQLite adds a column only with a constant default; else the table is rebuilt with it.
            if (def.Contains(" DEFAULT (")) Catalog.Rebuild(db, tname, cols => cols.Add(new Catalog.ColInfo { Name = col.ColumnIdentifier.Value, Added = def }));
            else RunDdl($"ALTER TABLE {table} ADD COLUMN {def}");
        }
        foreach (var con in at.Definition.TableConstraints)
        {
            switch (con)
            {
                case ForeignKeyConstraintDefinition or CheckConstraintDefinition: break; // not enforced by the stand-in
                case UniqueConstraintDefinition u when !u.IsPrimaryKey:
                    RunDdl($"CREATE UNIQUE INDEX {Catalog.Quote(tname + "__" + (u.ConstraintIdentifier?.Value ?? "uq" + tableSeq++))} ON {table} (" +
                        string.Join(", ", u.Columns.Select(c => Catalog.Quote(c.Column.MultiPartIdentifier.Identifiers.Last().Value))) + ")");
                    break;
                case DefaultConstraintDefinition d:
                    {
                        var expr = Catalog.DefaultExpr(d.Expression, rw);
                        Catalog.Rebuild(db, tname, cols => (cols.FirstOrDefault(x => x.Name.Equals(d.Column.Value, StringComparison.OrdinalIgnoreCase))
                            ?? throw new TsqlError(1752, $"Column '{d.Column.Value}' in table '{tname}' is invalid for creating a default constraint.")).Default = expr);
                        break;
                    }
                case UniqueConstraintDefinition pk:
                    {
                        var names = pk.Columns.Select(c => c.Column.MultiPartIdentifier.Identifiers.Last().Value).ToList();
                        Catalog.Rebuild(db, tname, cols =>
                        {
                            if (cols.Any(x => x.Pk > 0)) throw new TsqlError(1779, $"Table '{tname}' already has a primary key defined on it.");
                            foreach (var x in cols) { int i = names.FindIndex(n => n.Equals(x.Name, StringComparison.OrdinalIgnoreCase)); if (i >= 0) { x.Pk = i + 1; x.NotNull = true; } }
                        });
                        break;
                    }
                default: throw new TsqlError(8016, $"The SQL Server stand-in does not support ALTER TABLE ADD {con.GetType().Name.Replace("Definition", "")} on an existing table.");
            }
        }
    }

    void SaveProcedure(ProcedureStatementBody p)
    {
        var name = p.ProcedureReference.Name.BaseIdentifier.Value;
        bool exists = Catalog.Scalar(db, "SELECT 1 FROM __tsql_procs WHERE name = @n", ("@n", name)) != null;
        if (p is CreateProcedureStatement && exists) throw new TsqlError(2714, $"There is already an object named '{name}' in the database.");
        if (p is AlterProcedureStatement && !exists) throw new TsqlError(208, $"Invalid object name '{name}'.");
        var now = DateTime.Now.ToString(Values.DateFormat, CultureInfo.InvariantCulture);
        Catalog.Exec(db, $"DELETE FROM __tsql_params WHERE proc = {Lit(name)}");
        using (var cmd = db.CreateCommand())
        {
            cmd.CommandText = "INSERT INTO __tsql_procs(name, definition, modified) VALUES (@n, @d, @m) ON CONFLICT(name) DO UPDATE SET definition = excluded.definition, modified = excluded.modified";
            cmd.Parameters.AddWithValue("@n", name); cmd.Parameters.AddWithValue("@d", Text(p)); cmd.Parameters.AddWithValue("@m", now);
            cmd.ExecuteNonQuery();
        }
        int ord = 0;
        foreach (var prm in p.Parameters)
        {
            using var cmd = db.CreateCommand();
            cmd.CommandText = "INSERT INTO __tsql_params(proc, name, ordinal, type, is_output, has_default) VALUES (@p, @n, @o, @t, @out, @d)";
            cmd.Parameters.AddWithValue("@p", name); cmd.Parameters.AddWithValue("@n", prm.VariableName.Value); cmd.Parameters.AddWithValue("@o", ++ord);
            cmd.Parameters.AddWithValue("@t", Catalog.TypeOf(prm.DataType).ToDecl()); cmd.Parameters.AddWithValue("@out", prm.Modifier == ParameterModifier.Output ? 1 : 0);
            cmd.Parameters.AddWithValue("@d", prm.Value != null ? 1 : 0);
            cmd.ExecuteNonQuery();
        }
    }

    void SetVariable(SetVariableStatement sv, Frame f)
    {
        if (sv.CursorDefinition != null || sv.FunctionCallExists) throw new TsqlError(8016, "The SQL Server stand-in does not support cursors or method calls in SET.");
        var v = Variable(f, sv.Variable.Name);
        var value = Eval(sv.Expression, f);
        if (sv.AssignmentKind != AssignmentKind.Equals)
        {
            var op = sv.AssignmentKind switch
            {
                AssignmentKind.AddEquals => "tsql_add(@a, @b)", AssignmentKind.SubtractEquals => "@a - @b", AssignmentKind.MultiplyEquals => "@a * @b",
                AssignmentKind.DivideEquals => "@a / @b", AssignmentKind.ModEquals => "@a % @b", _ => throw new TsqlError(8016, "The stand-in does not support this compound assignment.")
            };
            value = Catalog.Scalar(db, "SELECT " + op, ("@a", v.Value), ("@b", value));
        }
        v.Value = Values.Canon(value, v.Type);
    }

    Var Variable(Frame f, string name) =>
        f.Vars.TryGetValue(name, out var v) && v.Table == null ? v : throw new TsqlError(137, $"Must declare the scalar variable \"{name}\".");

    public string TableVariable(Frame f, string name) =>
        f.Vars.TryGetValue(name, out var v) && v.Table != null ? v.Table : throw new TsqlError(1087, $"Must declare the table variable \"{name}\".");

    void RaiseError(RaiseErrorStatement re, Frame f)
    {
        var first = Eval(re.FirstParameter, f);
        int sev = Convert.ToInt32(Eval(re.SecondParameter, f)), state = Convert.ToInt32(Eval(re.ThirdParameter, f));
        var args = re.OptionalParameters.Select(p => Eval(p, f)).ToList(); int k = 0;
        // Each format specifier, including its width and precision, is replaced by the plain
        // invariant-culture text of the next argument, and a missing argument gives (null). SQL
        // Server applies the width, precision and type of %d, %x and the like. A numeric first
        // argument is not looked up: the text is just Error followed by the number, where SQL
        // Server takes the message from sys.messages.
        var msg = first is string s
            ? Regex.Replace(s, @"%(%|[-+ 0#]*\d*(?:\.\d+)?(?:I64|h|l)?[sdiuxXo])", m => m.Value == "%%" ? "%" : k < args.Count ? Convert.ToString(args[k++], CultureInfo.InvariantCulture) : "(null)")
            : $"Error {first}";
        var err = new TsqlError(first is string ? 50000 : Convert.ToInt32(first), msg, (byte)Math.Min(sev, 25), (byte)state) { Proc = f.Proc };
        // At severity 10 or below this returns without sending anything, where SQL Server sends
        // the text as an informational message. At 11 or above the error is thrown inside TRY, or
        // else written to the client while the batch goes on.
        if (sev <= 10) return;
        if (tryDepth > 0) throw err;
        w.Error(err); f.Error = err.Number;
    }

    // ---- procedures ----

    void ExecuteProc(ExecuteSpecification spec, Frame f)
    {
        if (spec.ExecutableEntity is ExecutableStringList sl)
        {
            var sql = string.Concat(sl.Strings.Select(s => Convert.ToString(Eval(s, f))));
            var inner = new Frame { Depth = f.Depth + 1, Proc = f.Proc };
            try { foreach (var b in Parse(sql).Batches) if (ExecList(b.Statements, inner) == Flow.Return) break; }
            finally { EndFrame(inner); }
            f.RowCount = inner.RowCount;
            return;
        }
        var epr = (ExecutableProcedureReference)spec.ExecutableEntity;
        var name = epr.ProcedureReference.ProcedureVariable != null
            ? Convert.ToString(Variable(f, epr.ProcedureReference.ProcedureVariable.Name).Value)
            : epr.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value;
        var args = epr.Parameters.Select(p => new Arg
        {
            Name = p.Variable?.Name, Default = p.ParameterValue is DefaultLiteral, Output = p.IsOutput,
            Value = p.ParameterValue is DefaultLiteral ? null : Eval(p.ParameterValue, f),
            Type = p.ParameterValue is VariableReference vr && f.Vars.TryGetValue(vr.Name, out var vv) ? vv.Type : null,
            OutVar = p.IsOutput ? (p.ParameterValue as VariableReference)?.Name : null
        }).ToList();
        var outs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        int ret = Call(name, args, f, outs);
        foreach (var a in args.Where(a => a.OutVar != null))
            if (outs.TryGetValue(a.Name ?? "", out var v)) { var target = Variable(f, a.OutVar); target.Value = Values.Canon(v, target.Type); }
        if (spec.Variable != null) Variable(f, spec.Variable.Name).Value = (long)ret;
    }

    /// <summary>Calls a procedure (the project's own or a system one); fills <paramref name="outs"/> with output parameter values by name.</summary>
    int Call(string fullName, List<Arg> args, Frame caller, Dictionary<string, object> outs)
    {
        var name = fullName.Split('.').Last().Trim('[', ']');
        object Named(string n, int pos) => (args.FirstOrDefault(a => string.Equals(a.Name, n, StringComparison.OrdinalIgnoreCase)) ?? (args.Count > pos && args[pos].Name == null ? args[pos] : null))?.Value;
        switch (name.ToLowerInvariant())
        {
            case "sp_executesql": return ExecuteSql(args, caller, outs);
            case "sp_addextendedproperty" or "sp_updateextendedproperty" or "sp_dropextendedproperty": return 0; // descriptions are not kept
            case "sp_pkeys": WriteResult(Catalog.PKeys(db, Convert.ToString(Named("@table_name", 0))), caller); return 0;
            case "sp_procedure_params_100_managed": WriteResult(Catalog.ProcParams(db, Convert.ToString(Named("@procedure_name", 0))), caller); return 0;
            case "sp_rename": Catalog.Rename(db, Convert.ToString(Named("@objname", 0)), Convert.ToString(Named("@newname", 1)), Named("@objtype", 2) as string); return 0;
        }
        var def = Catalog.Scalar(db, "SELECT definition FROM __tsql_procs WHERE name = @n", ("@n", name)) as string
            ?? throw new TsqlError(2812, $"Could not find stored procedure '{fullName}'.");
        var body = (ProcedureStatementBody)Parse(def).Batches[0].Statements[0];
        var f = new Frame { Depth = caller.Depth + 1, Proc = name };
        for (int i = 0; i < body.Parameters.Count; i++)
        {
            var p = body.Parameters[i]; var pname = p.VariableName.Value; var t = Catalog.TypeOf(p.DataType);
            var a = args.FirstOrDefault(x => string.Equals(x.Name, pname, StringComparison.OrdinalIgnoreCase)) ?? (i < args.Count && args[i].Name == null ? args[i] : null);
            if (a != null && a.Name == null) a.Name = pname;
            object value;
            if (a != null && !a.Default) value = a.Value;
            else if (p.Value != null) value = Eval(p.Value, f);
            else if (a != null) value = null;
            else throw new TsqlError(201, $"Procedure or function '{name}' expects parameter '{pname}', which was not supplied.");
            f.Vars[pname] = new Var { Type = t, Value = Values.Canon(value, t) };
        }
        foreach (var a in args.Where(a => a.Name != null))
            if (!f.Vars.ContainsKey(a.Name)) throw new TsqlError(8145, $"{a.Name} is not a parameter for procedure {name}.");
        bool savedNoCount = noCount;
        try { ExecList(body.StatementList?.Statements ?? new List<TSqlStatement>(), f); }
        finally { noCount = savedNoCount; EndFrame(f); }
        foreach (var p in body.Parameters.Where(p => p.Modifier == ParameterModifier.Output)) outs[p.VariableName.Value] = f.Vars[p.VariableName.Value].Value;
        caller.RowCount = f.RowCount;
        return f.ReturnValue ?? 0;
    }

    int ExecuteSql(List<Arg> args, Frame caller, Dictionary<string, object> outs)
    {
        var stmt = args.Count > 0 ? Convert.ToString(args[0].Value) : throw new TsqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
        var f = new Frame { Depth = caller.Depth + (rpc ? 0 : 1), Proc = caller.Proc };
        var decls = new List<ProcedureParameter>();
        if (args.Count > 1 && args[1].Value is string d && d.Trim().Length > 0)
            decls = ((ProcedureStatementBody)Parse("CREATE PROCEDURE __p " + d + " AS RETURN").Batches[0].Statements[0]).Parameters.ToList();
        foreach (var p in decls)
        {
            var t = Catalog.TypeOf(p.DataType);
            var a = args.Skip(2).FirstOrDefault(x => string.Equals(x.Name, p.VariableName.Value, StringComparison.OrdinalIgnoreCase));
            // A declared parameter that has no matching named value stays null. Values passed by
            // position after the first two are never matched to a declaration. SQL Server binds
            // such positional values in order, and raises error 8178 when a declared parameter is
            // not supplied.
            f.Vars[p.VariableName.Value] = new Var { Type = t, Value = a == null ? null : Values.Canon(a.Value, t) };
        }
        try { foreach (var b in Parse(stmt).Batches) if (ExecList(b.Statements, f) == Flow.Return) break; }
        finally { EndFrame(f); }
        foreach (var p in decls.Where(p => p.Modifier == ParameterModifier.Output)) outs[p.VariableName.Value] = f.Vars[p.VariableName.Value].Value;
        caller.RowCount = f.RowCount;
        return 0;
    }

    void EndFrame(Frame f)
    {
        foreach (var t in f.TempTables) try { Catalog.Exec(db, "DROP TABLE IF EXISTS temp." + Catalog.Quote(t)); } catch (SqliteException) { }
        f.TempTables.Clear();
    }

    // ---- expressions ----

    object Eval(ScalarExpression e, Frame f)
    {
        switch (e)
        {
            case NullLiteral: return null;
            case IntegerLiteral i: return long.Parse(i.Value, CultureInfo.InvariantCulture);
            case StringLiteral s: return s.Value;
            // Decimal literals become double here, so digits beyond double precision are lost. SQL
            // Server gives a literal such as 1.5 an exact decimal type.
            case NumericLiteral n: return double.Parse(n.Value, CultureInfo.InvariantCulture);
            case VariableReference v: return Variable(f, v.Name).Value;
            case ParenthesisExpression p: return Eval(p.Expression, f);
            case UnaryExpression { UnaryExpressionType: UnaryExpressionType.Negative, Expression: IntegerLiteral il }: return -long.Parse(il.Value, CultureInfo.InvariantCulture);
        }
        var rw = new Rewriter(e, f, this);
        return Query(rw, "SELECT " + rw.Render(e), f, null);
    }

    bool EvalBool(BooleanExpression b, Frame f)
    {
        var rw = new Rewriter(b, f, this);
        return Convert.ToInt64(Query(rw, $"SELECT CASE WHEN {rw.Render(b)} THEN 1 ELSE 0 END", f, null)) == 1;
    }

    SqliteCommand Command(Rewriter rw, string sql, Frame f)
    {
        var cmd = db.CreateCommand(); cmd.CommandText = sql;
        if (Trace) Console.Error.WriteLine("sql: " + sql);
        foreach (var name in rw.UsedVars)
            cmd.Parameters.AddWithValue(name.ToLowerInvariant(), Values.Plain(Variable(f, name).Value) ?? DBNull.Value);
        return cmd;
    }

    /// <summary>Runs a query. With <paramref name="assign"/> its last row goes into those variables; else the first value is returned.</summary>
    object Query(Rewriter rw, string sql, Frame f, List<Var> assign)
    {
        using var cmd = Command(rw, sql, f);
        using var r = cmd.ExecuteReader();
        object first = null; long n = 0;
        while (r.Read())
        {
            n++;
            if (assign == null) { first = r.IsDBNull(0) ? null : r.GetValue(0); break; }
            for (int i = 0; i < assign.Count; i++) assign[i].Value = Values.Canon(r.IsDBNull(i) ? null : r.GetValue(i), assign[i].Type);
        }
        if (assign != null) f.RowCount = n;
        return first;
    }

    // ---- plain statements ----

    public List<string> ColumnNames(string sql, Rewriter rw, Frame f)
    {
        using var cmd = Command(rw, sql, f);
        using var r = cmd.ExecuteReader();
        return Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToList();
    }

    byte DoneTok(Frame f) => rpc || f.Depth > 0 ? TdsWriter.DoneInProc : TdsWriter.DoneToken;

    void Done(Frame f, int curCmd, long count) => w.Done(DoneTok(f), noCount ? 0x01 : 0x11, curCmd, noCount ? 0 : count);

    void Select(SelectStatement sel, Frame f)
    {
        if (sel.ComputeClauses?.Count > 0) throw new TsqlError(8016, "The SQL Server stand-in does not support COMPUTE.");
        var rw = new Rewriter(sel, f, this);
        var spec = sel.QueryExpression as QuerySpecification;
        if (spec != null && spec.SelectElements.Any(e => e is SelectSetVariable))
        {
            if (!spec.SelectElements.All(e => e is SelectSetVariable)) throw new TsqlError(141, "A SELECT statement that assigns a value to a variable must not be combined with data-retrieval operations.");
            var vars = spec.SelectElements.Cast<SelectSetVariable>().Select(e => Variable(f, e.Variable.Name)).ToList();
            Query(rw, rw.Render(sel), f, vars);
            return;
        }
        if (sel.Into != null)
        {
            int into = sel.Into.FirstTokenIndex - 1;
            while (into > 0 && sel.ScriptTokenStream[into].TokenType != TSqlTokenType.Into) into--;
            rw.Skip.Add((into, sel.Into.LastTokenIndex));
            var name = sel.Into.BaseIdentifier.Value; bool temp = name.StartsWith('#');
            using var cmd = Command(rw, $"CREATE {(temp ? "TEMP " : "")}TABLE {Catalog.Quote(name)} AS {rw.Render(sel)}", f);
            cmd.ExecuteNonQuery();
            if (temp && f.Depth > 0) f.TempTables.Add(name);
            f.RowCount = Convert.ToInt64(Catalog.Scalar(db, $"SELECT count(*) FROM {Catalog.Quote(name)}"));
            Done(f, 0xC1, f.RowCount);
            return;
        }
        var sql = rw.Render(sel);
        // Types and names of the select list where the syntax tells them.
        List<(SqlType, bool)> hints = null;
        if (spec != null && !spec.SelectElements.Any(e => e is SelectStarExpression))
            hints = spec.SelectElements.Select(e => e is SelectScalarExpression s
                ? (rw.TypeHint(s.Expression), s.ColumnName == null && s.Expression is not ColumnReferenceExpression)
                : ((SqlType)null, false)).ToList();
        // Aliases typed anywhere in the statement (derived tables, CTEs) type the outer columns of that name.
        var named = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
        sel.Accept(new AliasTypes(rw, named));
        using var c = Command(rw, sql, f);
        using var r = c.ExecuteReader();
        var cols = new (string, SqlType)[r.FieldCount]; var decl = new SqlType[r.FieldCount];
        for (int i = 0; i < cols.Length; i++)
        {
            string dt = null;
            try { dt = r.GetDataTypeName(i); } catch (Exception) { }
            if (dt is not (null or "INTEGER" or "REAL" or "TEXT" or "BLOB" or "NUM")) decl[i] = SqlType.Parse(dt);
        }
        var rows = new List<object[]>();
        while (r.Read()) { var a = new object[r.FieldCount]; r.GetValues(a); for (int i = 0; i < a.Length; i++) if (a[i] is DBNull) a[i] = null; rows.Add(a); }
        for (int i = 0; i < cols.Length; i++)
        {
            var h = hints != null && hints.Count == cols.Length ? hints[i] : (null, false);
            var t = decl[i] ?? h.Item1 ?? named.GetValueOrDefault(r.GetName(i)) ?? Values.Infer(rows.Select(x => x[i]));
            if (t.IsText && t.Length <= 0 && t.Name is not ("ntext" or "text")) t = Values.Infer(rows.Select(x => x[i])) is { IsText: true } inf ? inf : SqlType.NVarChar;
            cols[i] = (h.Item2 ? "" : r.GetName(i), t);
        }
        f.RowCount = rows.Count;
        WriteResult(new ResultSet(cols) { Rows = rows }, f);
    }

    sealed class AliasTypes : TSqlFragmentVisitor
    {
        readonly Rewriter rw; readonly Dictionary<string, SqlType> named;
        public AliasTypes(Rewriter r, Dictionary<string, SqlType> n) { rw = r; named = n; }
        public override void Visit(SelectScalarExpression s)
        {
            if (s.ColumnName != null && rw.TypeHint(s.Expression) is { } t) named.TryAdd(s.ColumnName.Value, t);
        }
    }

    List<ResultSet> capture;

    void WriteResult(ResultSet rs, Frame f)
    {
        if (capture != null) { capture.Add(rs); return; }
        var part = new TdsWriter();
        var wire = rs.Columns.Select(c => WireType.For(c.Type)).ToList();
        part.ColMetadata(rs.Columns.Select((c, i) => (c.Name, wire[i])).ToList());
        try { foreach (var row in rs.Rows) part.Row(wire, row); }
        catch (OverflowException) { throw new TsqlError(8115, "Arithmetic overflow error converting a value for the result set."); }
        catch (InvalidCastException e) { throw new TsqlError(245, "Conversion failed for a value of the result set: " + e.Message); }
        w.Bytes(part.Ms.ToArray());
        // This DONE token always marks its row count as valid, even when SET NOCOUNT is ON. Under
        // NOCOUNT, SQL Server clears that flag for SELECT results too.
        w.Done(DoneTok(f), 0x11, 0xC1, rs.Rows.Count);
    }

    string Ctes(WithCtesAndXmlNamespaces with, Rewriter rw) => with == null ? "" : rw.Render(with) + " ";

    void NonQuery(Rewriter rw, string sql, Frame f, int curCmd)
    {
        using var cmd = Command(rw, sql, f);
        f.RowCount = cmd.ExecuteNonQuery();
        Done(f, curCmd, f.RowCount);
    }

    static void NoOutput(OutputClause o, OutputIntoClause oi, TopRowFilter top)
    {
        if (o != null || oi != null) throw new TsqlError(8016, "The SQL Server stand-in does not support the OUTPUT clause.");
        if (top != null) throw new TsqlError(8016, "The SQL Server stand-in does not support TOP in INSERT/UPDATE/DELETE.");
    }

    void Insert(InsertStatement ins, Frame f)
    {
        var s = ins.InsertSpecification; NoOutput(s.OutputClause, s.OutputIntoClause, s.TopRowFilter);
        var rw = new Rewriter(ins, f, this);
        var cols = s.Columns.Count > 0 ? "(" + string.Join(", ", s.Columns.Select(c => Catalog.Quote(c.MultiPartIdentifier.Identifiers.Last().Value))) + ") " : "";
        string source = s.InsertSource switch
        {
            ValuesInsertSource v when v.IsDefaultValues => "DEFAULT VALUES",
            ValuesInsertSource v => "VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select(rw.Render)) + ")")),
            SelectInsertSource si => rw.Render(si.Select),
            ExecuteInsertSource ei => null,
            _ => throw new TsqlError(8016, "The SQL Server stand-in does not support this INSERT source.")
        };
        if (s.InsertSource is ExecuteInsertSource exec)
        {
            // INSERT ... EXEC: the procedure's result sets become the rows inserted.
            var saved = capture; var sets = capture = new List<ResultSet>();
            try { ExecuteProc(exec.Execute, f); } finally { capture = saved; }
            long count = 0; var target = rw.Render(s.Target);
            foreach (var row in sets.SelectMany(x => x.Rows))
            {
                using var cmd = db.CreateCommand();
                cmd.CommandText = $"INSERT INTO {target} {cols}VALUES ({string.Join(", ", row.Select((_, i) => "@p" + i))})";
                for (int i = 0; i < row.Length; i++) cmd.Parameters.AddWithValue("@p" + i, Values.Plain(row[i]) ?? DBNull.Value);
                count += cmd.ExecuteNonQuery();
            }
            f.RowCount = count; Done(f, 0xC3, count);
            return;
        }
        NonQuery(rw, $"{Ctes(ins.WithCtesAndXmlNamespaces, rw)}INSERT INTO {rw.Render(s.Target)} {cols}{source}", f, 0xC3);
        // SCOPE_IDENTITY()/@@IDENTITY change only on inserts into a table with an IDENTITY column.
        var table = s.Target switch { NamedTableReference n => n.SchemaObject.BaseIdentifier.Value, VariableTableReference v => TableVariable(f, v.Variable.Name), _ => null };
        if (f.RowCount > 0 && table != null && Catalog.Scalar(db, "SELECT 1 FROM (SELECT name, sql FROM sqlite_temp_master UNION ALL SELECT name, sql FROM main.sqlite_master) WHERE name = @n COLLATE NOCASE AND sql LIKE '%AUTOINCREMENT%'", ("@n", table)) != null)
            f.ScopeIdentity = LastIdentity = Convert.ToInt64(Catalog.Scalar(db, "SELECT last_insert_rowid()"));
    }

    /// <summary>For UPDATE/DELETE ... FROM: the real table and the rowid expression of the target inside the FROM clause.</summary>
    (string Table, string RowId, string From) Target(TableReference target, FromClause from, Rewriter rw)
    {
        if (target is not NamedTableReference nt) throw new TsqlError(8016, "The SQL Server stand-in supports UPDATE/DELETE ... FROM only on a named table.");
        var name = nt.SchemaObject.BaseIdentifier.Value;
        var refs = new List<NamedTableReference>();
        void Walk(TableReference t)
        {
            switch (t)
            {
                case NamedTableReference n: refs.Add(n); break;
                case JoinTableReference j: Walk(j.FirstTableReference); Walk(j.SecondTableReference); break;
                case JoinParenthesisTableReference p: Walk(p.Join); break;
            }
        }
        foreach (var t in from.TableReferences) Walk(t);
        var hit = refs.FirstOrDefault(r => string.Equals(r.Alias?.Value, name, StringComparison.OrdinalIgnoreCase))
            ?? refs.FirstOrDefault(r => r.Alias == null && string.Equals(r.SchemaObject.BaseIdentifier.Value, name, StringComparison.OrdinalIgnoreCase))
            ?? refs.FirstOrDefault(r => string.Equals(r.SchemaObject.BaseIdentifier.Value, name, StringComparison.OrdinalIgnoreCase));
        var fromSql = rw.Render(from);
        if (hit == null) return (Catalog.Quote(name), Catalog.Quote(name) + ".rowid", fromSql + ", " + Catalog.Quote(name));
        return (rw.Render(hit.SchemaObject), Catalog.Quote(hit.Alias?.Value ?? hit.SchemaObject.BaseIdentifier.Value) + ".rowid", fromSql);
    }

    void Update(UpdateStatement up, Frame f)
    {
        var s = up.UpdateSpecification; NoOutput(s.OutputClause, s.OutputIntoClause, s.TopRowFilter);
        if (s.WhereClause?.Cursor != null) throw new TsqlError(8016, "The SQL Server stand-in does not support cursors.");
        var rw = new Rewriter(up, f, this);
        var where = s.WhereClause != null ? " " + rw.Render(s.WhereClause) : "";
        var sets = s.SetClauses.Select(c => c as AssignmentSetClause ?? throw new TsqlError(8016, "The SQL Server stand-in does not support this SET clause.")).ToList();
        // SET @v = expr in an UPDATE assigns the variable from the (last) updated row.
        var varSets = sets.Where(c => c.Variable != null && c.Column == null).ToList(); sets = sets.Except(varSets).ToList();
        if (varSets.Count > 0) throw new TsqlError(8016, "The SQL Server stand-in does not support SET @variable in UPDATE.");
        if (s.FromClause == null)
        {
            NonQuery(rw, $"{Ctes(up.WithCtesAndXmlNamespaces, rw)}UPDATE {rw.Render(s.Target)} SET {string.Join(", ", sets.Select(rw.Render))}{where}", f, 0xC5);
            return;
        }
        var (table, rowid, from) = Target(s.Target, s.FromClause, rw);
        var cols = sets.Select(c => Catalog.Quote(c.Column.MultiPartIdentifier.Identifiers.Last().Value)).ToList();
        var exprs = sets.Select((c, i) =>
        {
            var e = rw.Render(c.NewValue);
            var col = string.Join(".", c.Column.MultiPartIdentifier.Identifiers.Select(x => Catalog.Quote(x.Value)));
            return (c.AssignmentKind switch
            {
                AssignmentKind.Equals => e, AssignmentKind.AddEquals => $"tsql_add({col}, {e})", AssignmentKind.SubtractEquals => $"{col} - ({e})",
                _ => throw new TsqlError(8016, "The stand-in does not support this compound assignment.")
            }) + $" AS __v{i}";
        });
        var sql = $"{Ctes(up.WithCtesAndXmlNamespaces, rw)}UPDATE {table} SET {string.Join(", ", cols.Select((c, i) => $"{c} = __u.__v{i}"))} " +
                  $"FROM (SELECT {rowid} AS __rid, {string.Join(", ", exprs)} {from}{where}) AS __u WHERE {table}.rowid = __u.__rid";
        NonQuery(rw, sql, f, 0xC5);
    }

    void Delete(DeleteStatement del, Frame f)
    {
        var s = del.DeleteSpecification; NoOutput(s.OutputClause, s.OutputIntoClause, s.TopRowFilter);
        if (s.WhereClause?.Cursor != null) throw new TsqlError(8016, "The SQL Server stand-in does not support cursors.");
        var rw = new Rewriter(del, f, this);
        var where = s.WhereClause != null ? " " + rw.Render(s.WhereClause) : "";
        if (s.FromClause == null) { NonQuery(rw, $"{Ctes(del.WithCtesAndXmlNamespaces, rw)}DELETE FROM {rw.Render(s.Target)}{where}", f, 0xC4); return; }
        var (table, rowid, from) = Target(s.Target, s.FromClause, rw);
        NonQuery(rw, $"{Ctes(del.WithCtesAndXmlNamespaces, rw)}DELETE FROM {table} WHERE rowid IN (SELECT {rowid} {from}{where})", f, 0xC4);
    }
}
