// Small real replacement for the ArabicSupport package's fixer: joins Arabic letters into their presentation forms and lays the text out right to left.
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        // Base letters in code order, and how many presentation forms each has (isolated, final, initial, medial);
        // their isolated forms follow one another from U+FE80.
        const string Letters = "\u0621\u0622\u0623\u0624\u0625\u0626\u0627\u0628\u0629\u062A\u062B\u062C\u062D\u062E\u062F\u0630\u0631\u0632\u0633\u0634\u0635\u0636\u0637\u0638\u0639\u063A\u0641\u0642\u0643\u0644\u0645\u0646\u0647\u0648\u0649\u064A";
        const string Counts = "122224242444442222444444444444444224";
        const string LamAlefs = "\u0622\u0623\u0625\u0627";
        static readonly Dictionary<char, (int isolated, int forms)> letters = new Dictionary<char, (int, int)>();
        static readonly Regex ltr = new Regex(@"[^\s\u0600-\u06FF\uFE70-\uFEFF](?:[^\u0600-\u06FF\uFE70-\uFEFF]*[^\s\u0600-\u06FF\uFE70-\uFEFF])?");

        static ArabicFixer()
        {
            int form = 0xFE80;
            for (int i = 0; i < Letters.Length; i++)
            {
                letters[Letters[i]] = (form, Counts[i] - '0');
                form += Counts[i] - '0';
            }
        }

        public static string Fix(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            StringBuilder shaped = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (!letters.TryGetValue(c, out var letter))
                {
                    shaped.Append(c);
                    continue;
                }
                bool joinsPrevious = i > 0 && letters.TryGetValue(text[i - 1], out var previous) && previous.forms == 4;
                char next = i + 1 < text.Length ? text[i + 1] : ' ';
                int lamAlef = c == '\u0644' ? LamAlefs.IndexOf(next) : -1;
                if (lamAlef >= 0)
                {
                    shaped.Append((char)(0xFEF5 + 2 * lamAlef + (joinsPrevious ? 1 : 0)));
                    i++;
                    continue;
                }
                bool joinsNext = letter.forms == 4 && letters.TryGetValue(next, out var following) && following.forms > 1;
                int offset = joinsPrevious && letter.forms > 1 ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0);
                shaped.Append((char)(letter.isolated + offset));
            }

            // Right to left: the order of the characters is reversed, but runs of Latin letters and digits keep theirs.
            string s = shaped.ToString();
            List<string> parts = new List<string>();
            int at = 0;
            foreach (Match m in ltr.Matches(s))
            {
                for (; at < m.Index; at++) parts.Add(s[at].ToString());
                parts.Add(m.Value);
                at = m.Index + m.Length;
            }
            for (; at < s.Length; at++) parts.Add(s[at].ToString());
            parts.Reverse();
            return string.Concat(parts);
        }
    }
}
