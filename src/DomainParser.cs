/*
 * Pulls host names out of free text and returns them lowercased, deduplicated and sorted, grouped
 * by suffix with a blank line after each group, plus one more than the number of groups. Parse
 * finds the suffixes itself with one shared compiled pattern. ParseWithTlds searches only for the
 * given suffixes, scanning them concurrently, then emits the groups in list order. Both return (1,
 * "") when nothing matches.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace DomainExtractor
{
    public static class DomainParser
    {
        private static readonly Regex regex = new Regex(
            @"(?<![\w\.])(\w[\w\-]*)\.([a-z]{2,}\.?[a-z]{0,})(?![\w\.])",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public static (int, string) ParseWithTlds(string txt, List<string> tlds)
        {
            var strTld = new ConcurrentDictionary<string, StringBuilder>();
            // Each task owns its own list and regex and writes only its own key into the
            // concurrent dictionary. ForEach returns only after every task finishes, so the loop
            // below sees every block.
            Parallel.ForEach(tlds, tld =>
            {
                var domlist = new List<string>();
                var r = new Regex(string.Format(@"(?<![\w\.])(\w[\w\-]*\.{0})(?![\w\.])", tld),
                    RegexOptions.IgnoreCase);
                for (var match = r.Match(txt); match.Success; match = match.NextMatch())
                {
                    var val = match.Groups[1].Captures[0].Value.ToLower();
                    if (!domlist.Contains(val))
                    {
                        domlist.Add(val);
                    }
                }

                if (domlist.Count > 0)
                {
                    var sbtld = new StringBuilder();
                    domlist.Sort();
                    foreach (var td in domlist)
                    {
                        sbtld.AppendLine(td);
                    }
                    strTld[tld] = sbtld;
                }
            });
            // Starts at 1 and gains one per emitted group, so a caller can subtract it from the
            // split line count. Groups are taken in list order, not in the order the tasks
            // finished.
            var lc = 1;
            var str = new StringBuilder();
            foreach (var tld in tlds)
            {
                if (strTld.ContainsKey(tld) && strTld[tld].Length > 0)
                {
                    str.Append(strTld[tld]);
                    str.AppendLine();
                    lc++;
                }
            }
            return (lc, str.ToString());
        }


        public static (int, string) Parse(string txt)
        {
            var dict = new Dictionary<string, List<string>>();
            for (var match = regex.Match(txt); match.Success; match = match.NextMatch())
            {
                var nm = match.Groups[1].Value.ToLower();
                var tld = match.Groups[2].Value.ToLower();
                var val = $"{nm}.{tld}";
                if (!dict.ContainsKey(tld))
                {
                    dict.Add(tld, new List<string>());
                }
                if (!dict[tld].Contains(val))
                {
                    dict[tld].Add(val);
                }
            }
            var str = new StringBuilder();
            var lineCount = 1;
            foreach (var tld in dict.Keys.OrderBy(x => x))
            {
                foreach (var td in dict[tld].OrderBy(x => x))
                {
                    str.AppendLine(td);
                }
                str.AppendLine();
                lineCount++;
            }
            return (lineCount, str.ToString());
        }
    }
}
