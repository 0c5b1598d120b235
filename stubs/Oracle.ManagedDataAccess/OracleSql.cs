// Part of the Oracle client stand-in (written from this project's SQL): rewrites only the Oracle
// forms PostgreSQL can't parse or reads differently (bare sysdate, name.nextval, DELETE without
// FROM, WHERE rownum = 1, (+) joins, :name binds, '' which Oracle takes as NULL, and integer
// division, which Oracle's NUMBER doesn't have). Literals and comments are set aside first, so
// nothing inside a string is touched; the rest (decode, to_date formats, dual, nvl) is met by orafce
// and schema.sql on the server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Oracle.ManagedDataAccess.Client
{
    internal static class OracleSql
    {
        private const RegexOptions I = RegexOptions.IgnoreCase;

        /// <param name="bind">called for each :name placeholder with its name and position; returns the text to put in its place</param>
        public static string Rewrite(string sql, Func<string, int, string> bind)
        {
            var literals = new List<string>();
            var sb = new StringBuilder();
            int position = 0;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"')
                {
                    int j = i + 1;
                    while (j < sql.Length && (sql[j] != c || j + 1 < sql.Length && sql[j + 1] == c && ++j > 0))
                        j++;
                    literals.Add(sql.Substring(i, Math.Min(j, sql.Length - 1) - i + 1));
                    if (literals[literals.Count - 1] == "''")
                        sb.Append("NULL"); // Oracle's empty string is NULL
                    else
                        sb.Append('\u0001').Append(literals.Count - 1).Append('\u0001');
                    i = j;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i + 1 < sql.Length && sql[i + 1] != '\n')
                        i++;
                    sb.Append(' ');
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 1;
                    sb.Append(' ');
                }
                else if (c == ':' && i + 1 < sql.Length && (char.IsLetterOrDigit(sql[i + 1]) || sql[i + 1] == '_')
                         && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_' && sql[i - 1] != ':'))
                {
                    int j = i + 1;
                    while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_'))
                        j++;
                    sb.Append(bind(sql.Substring(i + 1, j - i - 1), position++));
                    i = j - 1;
                }
                else
                    sb.Append(c);
            }

            string q = sb.ToString();
            q = Regex.Replace(q, @"\bsysdate\b(?!\s*\()", "date_trunc('second', localtimestamp)", I);
            q = Regex.Replace(q, @"\b(\w+)\.nextval\b", "nextval('$1')", I);
            q = Regex.Replace(q, @"^\s*delete\s+(?!from\b)", "delete from ", I);
            q = Regex.Replace(q, @"(\))?\s*\bwhere\s+rownum\s*=\s*1\s*$", m => (m.Groups[1].Success ? ") rownum_1" : "") + " limit 1", I);
            q = Regex.Replace(q, @"/\s*(\d+)\b(?!\.)", "/ $1.0"); // NUMBER division has no integer form
            q = OuterJoins(q);
            return Regex.Replace(q, "\u0001(\\d+)\u0001", m => literals[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>
        /// Turns the (+) joins of the outermost query into LEFT JOINs: the tables without (+) are
        /// cross joined (their conditions stay in WHERE), and each (+) table is left joined after the
        /// tables its conditions name, on those conditions, so the rows Oracle keeps are kept.
        /// </summary>
        private static string OuterJoins(string q)
        {
            if (!q.Contains("(+)"))
                return q;
            var depth = new int[q.Length + 1];
            for (int i = 0, d = 0; i < q.Length; i++)
            {
                depth[i] = d;
                d += q[i] == '(' ? 1 : q[i] == ')' ? -1 : 0;
            }
            int from = TopLevel(q, depth, @"\bfrom\b", 0);
            int where = TopLevel(q, depth, @"\bwhere\b", from);
            if (from < 0 || where < 0)
                return q;
            int end = TopLevel(q, depth, @"\b(group|order|having|union)\b", where);
            if (end < 0)
                end = q.Length;

            var items = Split(q, depth, from + 4, where, ",");
            var kept = new List<string>();
            var joins = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (string part in Split(q, depth, where + 5, end, @"\band\b"))
            {
                string cond = part.Trim();
                var m = Regex.Match(cond, @"(\w+)\s*\.\s*\w+\s*\(\+\)");
                if (!m.Success)
                {
                    kept.Add(cond);
                    continue;
                }
                while (cond.StartsWith("(") && cond.EndsWith(")") && Regex.Replace(cond, @"\(\+\)", "").Count(ch => ch == '(') == 1)
                    cond = cond.Substring(1, cond.Length - 2).Trim();
                if (!joins.ContainsKey(m.Groups[1].Value))
                    joins[m.Groups[1].Value] = new List<string>();
                joins[m.Groups[1].Value].Add(Regex.Replace(cond, @"\s*\(\+\)", ""));
            }

            Func<string, string> alias = item => Regex.Match(item, @"(\w+)\s*$").Groups[1].Value;
            var placed = items.Where(item => !joins.ContainsKey(alias(item))).ToList();
            var sb = new StringBuilder(string.Join(" cross join ", placed.Select(item => item.Trim())));
            var waiting = items.Except(placed).ToList();
            while (waiting.Count > 0)
            {
                string next = waiting.FirstOrDefault(item => joins[alias(item)].All(cond =>
                    Regex.Matches(cond, @"(\w+)\s*\.").Cast<Match>().Select(m => m.Groups[1].Value).All(a =>
                        string.Equals(a, alias(item), StringComparison.OrdinalIgnoreCase) || !waiting.Any(w => string.Equals(alias(w), a, StringComparison.OrdinalIgnoreCase)))))
                    ?? waiting[0];
                sb.Append(" left join ").Append(next.Trim()).Append(" on ").Append(string.Join(" and ", joins[alias(next)]));
                waiting.Remove(next);
            }
            return q.Substring(0, from + 4) + " " + sb + " " + (kept.Count > 0 ? "where " + string.Join(" and ", kept) + " " : "") + q.Substring(end);
        }

        private static int TopLevel(string q, int[] depth, string pattern, int start)
        {
            var m = Regex.Matches(q, pattern, I).Cast<Match>().FirstOrDefault(x => x.Index >= start && depth[x.Index] == 0);
            return m == null ? -1 : m.Index;
        }

        /// <summary>Splits q[start..end) at the top-level matches of separator (a BETWEEN keeps its AND).</summary>
        private static List<string> Split(string q, int[] depth, int start, int end, string separator)
        {
            var parts = new List<string>();
            int last = start;
            foreach (Match m in Regex.Matches(q.Substring(0, end), separator, I))
            {
                if (m.Index < start || depth[m.Index] != 0)
                    continue;
                string part = q.Substring(last, m.Index - last);
                if (Regex.Matches(part, @"\bbetween\b", I).Count > Regex.Matches(part, @"\band\b", I).Count)
                    continue;
                parts.Add(part);
                last = m.Index + m.Length;
            }
            parts.Add(q.Substring(last, end - last));
            return parts;
        }
    }
}
