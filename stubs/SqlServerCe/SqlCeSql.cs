// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which this machine lacks: turns the SQL CE
// dialect that SelbeNo sends into SQLite's before it runs, keeping what SQL CE does with it.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    internal static class SqlCeSql
    {
        const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        static readonly Regex Top = new Regex(@"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*\(?\s*(\d+)\s*\)?\s*", Opt);
        static readonly Regex GetDate = new Regex(@"\bgetdate\s*\(\s*\)", Opt);
        static readonly Regex Ddl = new Regex(@"^\s*(CREATE|ALTER|DROP)\b", Opt);
        static readonly Regex TableDdl = new Regex(@"^\s*(CREATE\s+TABLE|ALTER\s+TABLE)\b", Opt);
        static readonly Regex AlterAdd = new Regex(@"^\s*ALTER\s+TABLE\s+(\S+)\s+ADD\s+(.+?)\s*;?\s*$", Opt);
        internal static readonly Regex AlterColumn = new Regex(@"^\s*ALTER\s+TABLE\s+\[?(\w+)\]?\s+ALTER\s+COLUMN\s+(.+?)\s*;?\s*$", Opt);
        static readonly Regex Identity = new Regex(@"\bint\s+identity\b(\s*\(\s*\d+\s*,\s*\d+\s*\))?", Opt);
        // SQL CE compares text without regard to case.
        static readonly Regex TextType = new Regex(@"\b(n?varchar|n?char)\s*\(\s*\d+\s*\)|\bn?text\b", Opt);
        // numeric keeps its name (read back as decimal) but gets REAL affinity, so that 5.0 / 10.0 stays 0.5.
        static readonly Regex NumericType = new Regex(@"\b(numeric|decimal)(\s*\()", Opt);
        static readonly Regex DateType = new Regex(@"\bdatetime\b", Opt);
        // SQL CE names an index by its table: DROP INDEX Lists.idx_Code.
        static readonly Regex DropIndex = new Regex(@"^(\s*DROP\s+INDEX\s+)\[?\w+\]?\.", Opt);
        // SQL CE's catalogue views, made from SQLite's.
        static readonly Regex Tables = new Regex(@"\bINFORMATION_SCHEMA\.TABLES\b", Opt);
        static readonly Regex Columns = new Regex(@"\bINFORMATION_SCHEMA\.COLUMNS\b", Opt);
        const string TablesView = "(SELECT name AS TABLE_NAME FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite%')";
        const string ColumnsView = "(SELECT m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, "
            + "lower(trim(replace(substr(p.type, 1, instr(p.type || '(', '(') - 1), ' real', ''))) AS DATA_TYPE, "
            + "CASE WHEN p.type LIKE '%char%' THEN CAST(substr(p.type, instr(p.type, '(') + 1) AS int) END AS CHARACTER_MAXIMUM_LENGTH, "
            + "CASE WHEN p.type LIKE 'numeric%' THEN CAST(substr(p.type, instr(p.type, '(') + 1) AS int) END AS NUMERIC_PRECISION, "
            + "CASE WHEN p.type LIKE 'numeric%' THEN CAST(substr(p.type, instr(p.type, ',') + 1) AS int) END AS NUMERIC_SCALE "
            + "FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type='table')";

        internal static bool IsDdl(string sql)
        {
            return Ddl.IsMatch(sql);
        }

        // One SQL CE statement as the SQLite statements that do the same.
        internal static List<string> Translate(string sql)
        {
            List<string> result = new List<string>();
            Match m = Top.Match(sql);
            if (m.Success) sql = m.Groups[1].Value + sql.Substring(m.Length).TrimEnd().TrimEnd(';') + " LIMIT " + m.Groups[2].Value;
            sql = Outside(sql, s => Columns.Replace(Tables.Replace(GetDate.Replace(s, "strftime('%Y-%m-%d %H:%M:%S','now','localtime')"), TablesView), ColumnsView));
            sql = DropIndex.Replace(sql, "$1");
            m = AlterAdd.Match(sql);
            if (m.Success && !Regex.IsMatch(m.Groups[2].Value, @"^(COLUMN|CONSTRAINT)\b", Opt))
            {
                foreach (string column in SplitTop(m.Groups[2].Value))
                    result.Add("ALTER TABLE " + m.Groups[1].Value + " ADD " + Types(column));
                return result;
            }
            result.Add(TableDdl.IsMatch(sql) ? Types(sql) : sql);
            return result;
        }

        internal static string Types(string sql)
        {
            return Outside(sql, s =>
            {
                s = Identity.Replace(s, "INTEGER PRIMARY KEY AUTOINCREMENT");
                s = TextType.Replace(s, "$0 COLLATE NOCASE");
                s = NumericType.Replace(s, "$1 real$2");
                return DateType.Replace(s, "$0 COLLATE CEDATE");
            });
        }

        // Applies f to the parts of sql outside '...' literals.
        internal static string Outside(string sql, Func<string, string> f)
        {
            string[] parts = sql.Split('\'');
            for (int i = 0; i < parts.Length; i += 2) parts[i] = f(parts[i]);
            return string.Join("'", parts);
        }

        // Splits a list on the commas that are outside brackets: "a numeric(18,6), b int" gives two parts.
        internal static List<string> SplitTop(string list)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < list.Length; i++)
            {
                if (list[i] == '(') depth++;
                else if (list[i] == ')') depth--;
                else if (list[i] == ',' && depth == 0)
                {
                    parts.Add(list.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            parts.Add(list.Substring(start).Trim());
            return parts;
        }

        internal static bool TryParseDate(string s, out DateTime d)
        {
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }
    }
}
