// Part of the SQL Server stand-in (see Server.cs): not SQL Server, a TDS server over SQLite for this project.
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

/// <summary>
/// Turns one T-SQL statement or expression into SQLite SQL: the tokens are copied, except for the nodes
/// that SQLite spells differently (functions, CAST/CONVERT, +, TOP, table hints, sys.* names...), which are
/// written anew. Variables become SQLite parameters in lower case (T-SQL's ignore case).
/// </summary>
sealed class Rewriter
{
    readonly IList<TSqlParserToken> toks;
    readonly TSqlFragment root;
    readonly Frame frame; readonly Interpreter interp;
    readonly Dictionary<int, List<TSqlFragment>> specials = new();
    readonly HashSet<TSqlFragment> active = new();
    public readonly HashSet<string> UsedVars = new(StringComparer.OrdinalIgnoreCase);
    public readonly List<(int From, int To)> Skip = new();
    readonly List<NamedTableReference> tables = new();
    /// <summary>The column of each xml .nodes() source (the n of "AS t(n)") and the alias of its rows.</summary>
    readonly Dictionary<string, string> nodeColumns = new(StringComparer.OrdinalIgnoreCase);

    public Rewriter(TSqlFragment root, Frame f, Interpreter i)
    {
        toks = root.ScriptTokenStream; this.root = root; frame = f; interp = i;
        root.Accept(new Collector(this));
        foreach (var l in specials.Values) l.Sort((a, b) => (b.LastTokenIndex - b.FirstTokenIndex).CompareTo(a.LastTokenIndex - a.FirstTokenIndex));
    }

    sealed class Collector : TSqlFragmentVisitor
    {
        readonly Rewriter rw;
        public Collector(Rewriter r) { rw = r; }
        public override void Visit(TSqlFragment n)
        {
            bool special = n switch
            {
                FunctionCall or CastCall or ConvertCall or TryCastCall or TryConvertCall or LeftFunctionCall or RightFunctionCall or IIfCall => true,
                BinaryExpression b => b.BinaryExpressionType is BinaryExpressionType.Add or BinaryExpressionType.Subtract,
                QuerySpecification q => q.TopRowFilter != null || q.OffsetClause != null || q.ForClause != null,
                UnqualifiedJoin u => u.UnqualifiedJoinType is UnqualifiedJoinType.CrossApply or UnqualifiedJoinType.OuterApply,
                VariableMethodCallTableReference => true, SchemaObjectFunctionTableReference f => IsNodes(f),
                ExistsPredicate or PivotedTableReference or NamedTableReference or SchemaObjectName or VariableTableReference or GlobalVariableExpression or ParameterlessCall => true,
                SelectScalarExpression s => s.ColumnName != null, SelectSetVariable or AssignmentSetClause => true,
                BooleanComparisonExpression c => c.FirstExpression is not ColumnReferenceExpression && c.SecondExpression is not ColumnReferenceExpression,
                ColumnReferenceExpression c => c.MultiPartIdentifier != null && c.MultiPartIdentifier.Count > 2,
                _ => false
            };
            if (n is NamedTableReference t) rw.tables.Add(t);
            if (n is TableReferenceWithAliasAndColumns { Alias: not null, Columns.Count: 1 } x && (x is VariableMethodCallTableReference || IsNodes(x)))
                rw.nodeColumns[x.Columns[0].Value] = x.Alias.Value;
            if (special && n.FirstTokenIndex >= 0)
            {
                if (!rw.specials.TryGetValue(n.FirstTokenIndex, out var l)) rw.specials[n.FirstTokenIndex] = l = new List<TSqlFragment>();
                l.Add(n);
            }
        }
    }

    /// <summary>x.column.nodes('...') in FROM (ScriptDom reads it as a function of a schema).</summary>
    static bool IsNodes(TableReference t) => t is SchemaObjectFunctionTableReference f && f.SchemaObject.Count >= 2 && f.SchemaObject.BaseIdentifier.Value == "nodes";

    public string Render(TSqlFragment f)
    {
        if (f == null) return "";
        if (specials.TryGetValue(f.FirstTokenIndex, out var l) && l.Contains(f) && active.Add(f))
            try { return Special(f); } finally { active.Remove(f); }
        return Range(f.FirstTokenIndex, f.LastTokenIndex);
    }

    /// <summary>The tokens a..b, with the special nodes inside them written anew.</summary>
    public string Range(int a, int b)
    {
        var sb = new StringBuilder();
        for (int i = a; i <= b; i++)
        {
            var skip = Skip.FirstOrDefault(s => s.From == i);
            if (skip.To > 0) { i = skip.To; sb.Append(' '); continue; }
            if (specials.TryGetValue(i, out var l))
            {
                var s = l.FirstOrDefault(x => x.LastTokenIndex <= b && !active.Contains(x));
                if (s != null) { sb.Append(Render(s)); i = s.LastTokenIndex; continue; }
            }
            var t = toks[i];
            switch (t.TokenType)
            {
                case TSqlTokenType.Variable:
                    UsedVars.Add(t.Text); sb.Append(t.Text.ToLowerInvariant()); break;
                case TSqlTokenType.UnicodeStringLiteral:
                    sb.Append(t.Text.Substring(1)); break;
                case TSqlTokenType.Identifier: case TSqlTokenType.QuotedIdentifier:
                    {
                        var name = Unquote(t);
                        int next = NextToken(i + 1, b);
                        if (name.Equals("dbo", StringComparison.OrdinalIgnoreCase) && next >= 0 && toks[next].TokenType == TSqlTokenType.Dot) { i = next; break; }
                        sb.Append(name.StartsWith('#') || t.TokenType == TSqlTokenType.QuotedIdentifier ? Catalog.Quote(name) : t.Text);
                        break;
                    }
                case TSqlTokenType.SingleLineComment: sb.Append(' '); break;
                case TSqlTokenType.Semicolon: break;
                default: sb.Append(t.Text); break;
            }
        }
        return sb.ToString();
    }

    int NextToken(int i, int b)
    {
        for (; i <= b; i++) if (toks[i].TokenType is not (TSqlTokenType.WhiteSpace or TSqlTokenType.MultilineComment or TSqlTokenType.SingleLineComment)) return i;
        return -1;
    }

    static string Unquote(TSqlParserToken t)
    {
        var s = t.Text;
        if (t.TokenType == TSqlTokenType.QuotedIdentifier && s.Length >= 2)
            return s[0] == '[' ? s[1..^1].Replace("]]", "]") : s[1..^1].Replace("\"\"", "\"");
        return s;
    }

    static TsqlError Unsupported(string what) => new(8016, $"The SQL Server stand-in does not support {what}.");

    string Special(TSqlFragment f)
    {
        switch (f)
        {
            case FunctionCall fc: return Function(fc);
            case ExistsPredicate ep: return (toks[ep.FirstTokenIndex].TokenType == TSqlTokenType.Exists || ep == root ? "EXISTS " : "") + Render(ep.Subquery); // after NOT or IF it starts at "("
            case PivotedTableReference pt: return Pivot(pt);
            // xml .nodes(): one row per node, its fragment in the column "value" of SQLite's json_each over the list.
            case VariableMethodCallTableReference vm:
                if (vm.MethodName.Value != "nodes" || vm.Parameters.Count != 1 || vm.Columns.Count != 1) throw Unsupported($"the xml method {vm.MethodName.Value} in FROM");
                return $"json_each(tsql_xml_nodes({Render(vm.Variable)}, {Render(vm.Parameters[0])})) AS {Catalog.Quote(vm.Alias.Value)}";
            case SchemaObjectFunctionTableReference sf:
                {
                    if (sf.Parameters.Count != 1 || sf.Columns.Count != 1) throw Unsupported(".nodes() without one path and one column alias");
                    var col = string.Join(".", sf.SchemaObject.Identifiers.SkipLast(1).TakeLast(2).Select(i => Catalog.Quote(i.Value)));
                    return $"json_each(tsql_xml_nodes({col}, {Render(sf.Parameters[0])})) AS {Catalog.Quote(sf.Alias.Value)}";
                }
            case UnqualifiedJoin uj:
                if (uj.UnqualifiedJoinType != UnqualifiedJoinType.CrossApply || !IsNodes(uj.SecondTableReference)) throw Unsupported("CROSS/OUTER APPLY other than CROSS APPLY over an xml column's .nodes()");
                return Render(uj.FirstTableReference) + " JOIN " + Render(uj.SecondTableReference);
            case CastCall c: return $"tsql_cast({Render(c.Parameter)}, '{Catalog.TypeOf(c.DataType)}', 0)";
            case TryCastCall c: return $"tsql_cast({Render(c.Parameter)}, '{Catalog.TypeOf(c.DataType)}', 0)";
            case ConvertCall c: return $"tsql_cast({Render(c.Parameter)}, '{Catalog.TypeOf(c.DataType)}', {(c.Style != null ? Render(c.Style) : "0")})";
            case TryConvertCall c: return $"tsql_cast({Render(c.Parameter)}, '{Catalog.TypeOf(c.DataType)}', {(c.Style != null ? Render(c.Style) : "0")})";
            case LeftFunctionCall l: return $"tsql_left({string.Join(", ", l.Parameters.Select(Render))})";
            case RightFunctionCall r: return $"tsql_right({string.Join(", ", r.Parameters.Select(Render))})";
            case IIfCall i: return $"(CASE WHEN {Render(i.Predicate)} THEN {Render(i.ThenExpression)} ELSE {Render(i.ElseExpression)} END)";
            case BinaryExpression be:
                if (be.FirstExpression is IntegerLiteral or NumericLiteral && be.SecondExpression is IntegerLiteral or NumericLiteral) return Range(be.FirstTokenIndex, be.LastTokenIndex);
                return $"{(be.BinaryExpressionType == BinaryExpressionType.Add ? "tsql_add" : "tsql_sub")}({Render(be.FirstExpression)}, {Render(be.SecondExpression)})";
            case QuerySpecification q:
                {
                    string limit = null, offset = null;
                    if (q.TopRowFilter is { } top)
                    {
                        if (top.WithTies) throw Unsupported("TOP ... WITH TIES");
                        // TOP ... PERCENT sets no LIMIT in this stub, so every row comes back,
                        // whereas SQL Server returns only that percentage of the rows.
                        if (!top.Percent) limit = Render(top.Expression);
                        Skip.Add((top.FirstTokenIndex, top.LastTokenIndex));
                    }
                    if (q.OffsetClause is { } off)
                    {
                        offset = Render(off.OffsetExpression); limit = Render(off.FetchExpression);
                        Skip.Add((off.FirstTokenIndex, off.LastTokenIndex));
                    }
                    if (q.ForClause != null)
                    {
                        // FOR XML PATH('') over one unnamed column: the string concatenation idiom.
                        var xml = q.ForClause as XmlForClause;
                        var path = xml?.Options.FirstOrDefault(o => o.OptionKind == XmlForClauseOptions.Path);
                        if (path == null || xml.Options.Count != 1 || path.Value is not StringLiteral { Value: "" } || q.SelectElements.Count != 1
                            || q.SelectElements[0] is not SelectScalarExpression { ColumnName: null or { Value: "text()" } })
                            throw Unsupported("FOR XML/BROWSE other than FOR XML PATH('') over one unnamed column");
                        int start = q.ForClause.FirstTokenIndex;
                        while (start > q.FirstTokenIndex && toks[start].TokenType != TSqlTokenType.For) start--;
                        Skip.Add((start, q.ForClause.LastTokenIndex));
                        var inner = Range(q.FirstTokenIndex, q.LastTokenIndex);
                        return $"WITH __xml(v) AS ({inner}{(limit != null ? " LIMIT " + limit : "")}) SELECT group_concat(v, '') FROM __xml";
                    }
                    var body = Range(q.FirstTokenIndex, q.LastTokenIndex);
                    return body + (limit != null ? " LIMIT " + limit : offset != null ? " LIMIT -1" : "") + (offset != null ? " OFFSET " + offset : "");
                }
            case NamedTableReference nt:
                if (nt.TableSampleClause != null) throw Unsupported("TABLESAMPLE");
                return Render(nt.SchemaObject) + (nt.Alias != null ? " AS " + Catalog.Quote(nt.Alias.Value) : "");
            case SchemaObjectName so:
                {
                    var schema = so.SchemaIdentifier?.Value; var name = so.BaseIdentifier.Value;
                    if (string.Equals(schema, "sys", StringComparison.OrdinalIgnoreCase)) return "sys_" + name.ToLowerInvariant();
                    if (string.Equals(schema, "INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)) return "information_schema_" + name.ToLowerInvariant();
                    return Catalog.Quote(name);
                }
            case VariableTableReference vt:
                return Catalog.Quote(interp.TableVariable(frame, vt.Variable.Name)) + (vt.Alias != null ? " AS " + Catalog.Quote(vt.Alias.Value) : "");
            case GlobalVariableExpression g:
                // @@VERSION and @@SERVERNAME give fixed strings in this stub, whereas SQL Server
                // reports its real version text and the name of the server.
                return g.Name.ToUpperInvariant() switch
                {
                    "@@ROWCOUNT" => frame.RowCount.ToString(CultureInfo.InvariantCulture),
                    "@@IDENTITY" => interp.LastIdentity?.ToString(CultureInfo.InvariantCulture) ?? "NULL",
                    "@@ERROR" => frame.Error.ToString(CultureInfo.InvariantCulture),
                    "@@TRANCOUNT" => interp.TranCount.ToString(CultureInfo.InvariantCulture),
                    "@@FETCH_STATUS" => interp.FetchStatus.ToString(CultureInfo.InvariantCulture),
                    "@@SPID" => interp.Spid.ToString(CultureInfo.InvariantCulture),
                    "@@VERSION" => "'Microsoft SQL Server (stand-in on SQLite)'",
                    "@@SERVERNAME" => "'localhost'",
                    _ => throw Unsupported(g.Name)
                };
            case ParameterlessCall p:
                // Apart from CURRENT_TIMESTAMP, the niladic calls (CURRENT_USER, SESSION_USER,
                // SYSTEM_USER, USER) all give 'dbo' in this stub, whereas SQL Server returns the
                // name of the current user or login.
                return p.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? "tsql_getdate()" : "'dbo'";
            case SelectScalarExpression s:
                return Render(s.Expression) + " AS " + Catalog.Quote(s.ColumnName.Value);
            case SelectSetVariable sv:
                if (sv.AssignmentKind != AssignmentKind.Equals) throw Unsupported("compound assignment in SELECT");
                return Render(sv.Expression);
            case AssignmentSetClause a:
                {
                    if (a.Variable != null) throw Unsupported("SET @variable = column = ... in UPDATE");
                    var col = Catalog.Quote(a.Column.MultiPartIdentifier.Identifiers.Last().Value);
                    var e = Render(a.NewValue);
                    return col + " = " + a.AssignmentKind switch
                    {
                        AssignmentKind.Equals => e, AssignmentKind.AddEquals => $"tsql_add({col}, {e})",
                        AssignmentKind.SubtractEquals => $"{col} - ({e})", AssignmentKind.MultiplyEquals => $"{col} * ({e})",
                        AssignmentKind.DivideEquals => $"{col} / ({e})", _ => throw Unsupported("this compound assignment")
                    };
                }
            case BooleanComparisonExpression c:
                return Range(c.FirstTokenIndex, c.LastTokenIndex) + " COLLATE NOCASE";
            case ColumnReferenceExpression cr:
                return string.Join(".", cr.MultiPartIdentifier.Identifiers.TakeLast(2).Select(i => Catalog.Quote(i.Value)));
        }
        throw Unsupported(f.GetType().Name);
    }

    /// <summary>PIVOT as a GROUP BY over the other source columns, one aggregate of CASE per IN column.</summary>
    string Pivot(PivotedTableReference pt)
    {
        var src = Render(pt.TableReference);
        List<string> cols = null;
        if (pt.TableReference is QueryDerivedTable { QueryExpression: QuerySpecification qs })
        {
            cols = qs.SelectElements.Select(e => e is SelectScalarExpression s
                ? s.ColumnName?.Value ?? (s.Expression as ColumnReferenceExpression)?.MultiPartIdentifier?.Identifiers.Last().Value : null).ToList();
            if (cols.Contains(null)) cols = null;
        }
        cols ??= interp.ColumnNames("SELECT * FROM " + src + " LIMIT 0", this, frame);
        var pivot = pt.PivotColumn.MultiPartIdentifier.Identifiers.Last().Value;
        var values = pt.ValueColumns.Select(v => v.MultiPartIdentifier.Identifiers.Last().Value).ToList();
        if (values.Count != 1) throw Unsupported("PIVOT over several value columns");
        var agg = pt.AggregateFunctionIdentifier.Identifiers.Last().Value;
        var group = cols.Where(c => !c.Equals(pivot, StringComparison.OrdinalIgnoreCase) && !values.Contains(c, StringComparer.OrdinalIgnoreCase)).Select(Catalog.Quote).ToList();
        var aggs = pt.InColumns.Select(i => $"{agg}(CASE WHEN {Catalog.Quote(pivot)} = '{i.Value.Replace("'", "''")}' THEN {Catalog.Quote(values[0])} END) AS {Catalog.Quote(i.Value)}");
        return $"(SELECT {string.Join(", ", group.Concat(aggs))} FROM {src}{(group.Count > 0 ? " GROUP BY " + string.Join(", ", group) : "")}) AS {Catalog.Quote(pt.Alias.Value)}";
    }

    string Function(FunctionCall fc)
    {
        var name = fc.FunctionName.Value.ToUpperInvariant();
        if (fc.CallTarget != null) return XmlMethod(fc);
        var a = fc.Parameters.Select(Render).ToList();
        string Part() => fc.Parameters[0] is StringLiteral or VariableReference ? a[0] : "'" + toks[fc.Parameters[0].FirstTokenIndex].Text.Trim('[', ']') + "'";
        string Raw() => Range(fc.FirstTokenIndex, fc.LastTokenIndex);
        string Error(Func<TsqlError, object> get)
        {
            var v = frame.Caught == null ? null : get(frame.Caught);
            return v == null ? "NULL" : v is string s ? "'" + s.Replace("'", "''") + "'" : Convert.ToString(v, CultureInfo.InvariantCulture);
        }
        // Several functions do less here than in SQL Server. XACT_STATE gives only 1 or 0, never
        // the -1 that SQL Server returns for an uncommittable transaction. DB_NAME ignores any
        // database id argument and always gives interp.Database. OBJECT_ID ignores its optional
        // object-type argument, which SQL Server uses to filter the match. USER_NAME, SUSER_SNAME,
        // SUSER_NAME and SYSTEM_USER give 'dbo', not the real user or login.
        return name switch
        {
            "GETDATE" or "SYSDATETIME" or "CURRENT_TIMESTAMP" => "tsql_getdate()",
            "GETUTCDATE" or "SYSUTCDATETIME" => "tsql_getutcdate()",
            "ISNULL" => $"ifnull({a[0]}, {a[1]})",
            "LEN" => $"tsql_len({a[0]})",
            "DATALENGTH" => $"tsql_datalength({a[0]})",
            "REPLACE" => $"tsql_replace({string.Join(", ", a)})",
            "SUBSTRING" => $"substr({string.Join(", ", a)})",
            "CHARINDEX" => $"tsql_charindex({string.Join(", ", a)})",
            "NEWID" or "NEWSEQUENTIALID" => "tsql_newid()",
            "SCOPE_IDENTITY" => frame.ScopeIdentity?.ToString(CultureInfo.InvariantCulture) ?? "NULL",
            "DATEADD" => $"tsql_dateadd({Part()}, {a[1]}, {a[2]})",
            "DATEDIFF" => $"tsql_datediff({Part()}, {a[1]}, {a[2]})",
            "DATEPART" => $"tsql_datepart({Part()}, {a[1]})",
            "YEAR" or "MONTH" or "DAY" => $"tsql_datepart('{name.ToLowerInvariant()}', {a[0]})",
            "OBJECT_ID" => $"(SELECT object_id FROM sys_objects WHERE lower(name) = lower(tsql_objname({a[0]})))",
            "OBJECTPROPERTY" => $"(SELECT CASE WHEN type = {fc.Parameters[1] switch { StringLiteral l => l.Value.ToLowerInvariant() switch { "isprocedure" => "'P'", "isusertable" or "istable" => "'U'", "isview" => "'V'", _ => throw Unsupported("OBJECTPROPERTY " + l.Value) }, _ => throw Unsupported("OBJECTPROPERTY with a variable property") }} THEN 1 ELSE 0 END FROM sys_objects WHERE object_id = {a[0]})",
            "ISNUMERIC" => $"tsql_isnumeric({a[0]})",
            "CEILING" => $"tsql_ceiling({a[0]})",
            "FLOOR" => $"tsql_floor({a[0]})",
            "POWER" => $"tsql_power({a[0]}, {a[1]})",
            "SQRT" => $"tsql_sqrt({a[0]})",
            "SIGN" => $"tsql_sign({a[0]})",
            "REPLICATE" => $"tsql_replicate({a[0]}, {a[1]})",
            "SPACE" => $"tsql_replicate(' ', {a[0]})",
            "REVERSE" => $"tsql_reverse({a[0]})",
            "STUFF" => $"tsql_stuff({string.Join(", ", a)})",
            "COUNT_BIG" => "count" + Range(fc.FirstTokenIndex + 1, fc.LastTokenIndex),
            "XACT_STATE" => interp.TranCount > 0 ? "1" : "0",
            "DB_NAME" => "'" + interp.Database + "'",
            "USER_NAME" or "SUSER_SNAME" or "SUSER_NAME" or "SYSTEM_USER" => "'dbo'",
            "ERROR_MESSAGE" => Error(e => e.Message),
            "ERROR_NUMBER" => Error(e => e.Number),
            "ERROR_SEVERITY" => Error(e => (int)e.Class),
            "ERROR_STATE" => Error(e => (int)e.State),
            "ERROR_LINE" => Error(e => e.Line),
            "ERROR_PROCEDURE" => Error(e => e.Proc),
            _ => Raw()
        };
    }

    /// <summary>The xml methods .value(xpath, type) and .query(xpath) of a .nodes() row, an xml column or variable.</summary>
    string XmlMethod(FunctionCall fc)
    {
        var name = fc.FunctionName.Value;
        if (name is not ("value" or "query") || fc.Parameters.Count != (name == "value" ? 2 : 1)) throw Unsupported($"user-defined or method function {name}");
        string target; int node = 0;
        switch (fc.CallTarget)
        {
            case MultiPartIdentifierCallTarget m when m.MultiPartIdentifier.Count == 1 && nodeColumns.TryGetValue(m.MultiPartIdentifier[0].Value, out var alias):
                target = Catalog.Quote(alias) + ".\"value\""; node = 1; break;
            case MultiPartIdentifierCallTarget m: target = string.Join(".", m.MultiPartIdentifier.Identifiers.TakeLast(2).Select(i => Catalog.Quote(i.Value))); break;
            case ExpressionCallTarget e: target = Render(e.Expression); break;
            default: throw Unsupported($"the method call {name} on this target");
        }
        var a = fc.Parameters.Select(Render).ToList();
        return name == "value" ? $"tsql_xml_value({target}, {a[0]}, {a[1]}, {node})" : $"tsql_xml_query({target}, {a[0]}, {node})";
    }

    /// <summary>The T-SQL type of a select-list expression where the syntax tells it (CAST, variables, GETDATE()...).</summary>
    public SqlType TypeHint(ScalarExpression e)
    {
        switch (e)
        {
            case ParenthesisExpression p: return TypeHint(p.Expression);
            case UnaryExpression u: return TypeHint(u.Expression);
            case BinaryExpression b:
                {
                    SqlType x = TypeHint(b.FirstExpression), y = TypeHint(b.SecondExpression);
                    if (x?.IsDate == true || y?.IsDate == true) return SqlType.DateTime;
                    if (x == null || y == null) return null;
                    if (x.IsText && y.IsText) return SqlType.NVarChar;
                    foreach (var t in new[] { "float", "real", "decimal", "numeric", "money", "bigint", "int" })
                        if (x.Name == t || y.Name == t) return x.Name == t ? x : y;
                    return null;
                }
            case CastCall c: return Catalog.TypeOf(c.DataType);
            case ConvertCall c: return Catalog.TypeOf(c.DataType);
            case TryCastCall c: return Catalog.TypeOf(c.DataType);
            case TryConvertCall c: return Catalog.TypeOf(c.DataType);
            case VariableReference v: return frame.Vars.TryGetValue(v.Name, out var var) ? var.Type : null;
            case IntegerLiteral: return SqlType.Int;
            case StringLiteral: return SqlType.NVarChar;
            case ParameterlessCall p when p.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp: return SqlType.DateTime;
            case GlobalVariableExpression g: return g.Name.ToUpperInvariant() == "@@IDENTITY" ? SqlType.Identity : SqlType.Int;
            case CoalesceExpression co: return co.Expressions.Select(TypeHint).FirstOrDefault(t => t != null);
            case SearchedCaseExpression sc: return sc.WhenClauses.Select(w => TypeHint(w.ThenExpression)).Append(TypeHint(sc.ElseExpression)).FirstOrDefault(t => t != null);
            case SimpleCaseExpression sc: return sc.WhenClauses.Select(w => TypeHint(w.ThenExpression)).Append(TypeHint(sc.ElseExpression)).FirstOrDefault(t => t != null);
            case ColumnReferenceExpression cr when cr.MultiPartIdentifier != null:
                {
                    var ids = cr.MultiPartIdentifier.Identifiers; var col = ids.Last().Value; var q = ids.Count > 1 ? ids[^2].Value : null;
                    foreach (var t in tables)
                    {
                        var name = t.SchemaObject.BaseIdentifier.Value;
                        if (q != null && !q.Equals(t.Alias?.Value ?? name, StringComparison.OrdinalIgnoreCase) && !q.Equals(name, StringComparison.OrdinalIgnoreCase)) continue;
                        if (t.SchemaObject.SchemaIdentifier?.Value is { } sch && (sch.Equals("sys", StringComparison.OrdinalIgnoreCase) || sch.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase))) continue;
                        if (interp.ColumnType(name, col) is { } type) return type;
                    }
                    return null;
                }
            case FunctionCall { CallTarget: not null } fc:
                return fc.FunctionName.Value == "value" && fc.Parameters.Count == 2 && fc.Parameters[1] is StringLiteral l ? SqlType.Parse(l.Value) : fc.FunctionName.Value == "query" ? new SqlType("xml", -1) : null;
            case FunctionCall fc:
                return fc.FunctionName.Value.ToUpperInvariant() switch
                {
                    "GETDATE" or "GETUTCDATE" or "SYSDATETIME" or "SYSUTCDATETIME" or "DATEADD" => SqlType.DateTime,
                    "NEWID" or "NEWSEQUENTIALID" => SqlType.Guid,
                    "COUNT" or "LEN" or "CHARINDEX" or "DATEDIFF" or "DATEPART" or "YEAR" or "MONTH" or "DAY" or "ISNUMERIC" or "DATALENGTH" => SqlType.Int,
                    "COUNT_BIG" or "ROW_NUMBER" or "RANK" or "DENSE_RANK" => SqlType.BigInt,
                    "SCOPE_IDENTITY" => SqlType.Identity,
                    "ISNULL" or "MAX" or "MIN" or "SUM" => fc.Parameters.Count > 0 ? TypeHint(fc.Parameters[0]) : null,
                    _ => null
                };
        }
        return null;
    }
}
