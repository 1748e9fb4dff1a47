using System;
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    /// <summary>
    /// Shapes one line of Arabic for a renderer that draws left to right and knows no joining: each
    /// letter takes its contextual presentation form, lam-alef becomes one ligature, and the line is
    /// put in visual order.
    /// </summary>
    internal class ArabicFixerTool
    {
        internal static bool showTashkeel = true;
        internal static bool combineTashkeel = true;
        internal static bool useHinduNumbers = false;

        /// <summary>
        /// How many forms each letter from U+0621 to U+063A, then from U+0641 to U+064A, has in
        /// Arabic Presentation Forms-B, in that block's order from U+FE80: 1 joins neither side, 2
        /// joins only the letter before it, 4 joins both.
        /// </summary>
        private const string FormCounts = "12222424244444222244444444" + "4444444224";
        private const char Lam = '\u0644';
        private const char Tatweel = '\u0640';
        private const char Shadda = '\u0651';
        /// <summary>
        /// Dammatan, kasratan, fatha, damma and kasra, which join a shadda as U+FC5E to U+FC62.
        /// </summary>
        private const string ShaddaPartners = "\u064C\u064D\u064E\u064F\u0650";

        private static readonly Dictionary<char, char> isolatedForms = new Dictionary<char, char>();
        private static readonly Dictionary<char, int> formCounts = new Dictionary<char, int>();
        /// <summary>
        /// Alef with madda, with hamza above, with hamza below, and plain alef, after a lam.
        /// </summary>
        private static readonly Dictionary<char, char> lamAlefForms = new Dictionary<char, char>
        {
            { '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' }
        };

        static ArabicFixerTool()
        {
            int form = 0xFE80;
            for (int i = 0; i < FormCounts.Length; i++)
            {
                char letter = (char)(i < 26 ? 0x0621 + i : 0x0641 + i - 26);
                isolatedForms[letter] = (char)form;
                formCounts[letter] = FormCounts[i] - '0';
                form += FormCounts[i] - '0';
            }
            formCounts[Tatweel] = 4;
            foreach (char ligature in lamAlefForms.Values)
            {
                formCounts[ligature] = 2;
            }
        }

        private static bool IsTashkeel(char c) => c >= '\u064B' && c <= '\u0652';

        private static bool IsLeftToRight(char c) => char.IsDigit(c) || (c < '\u0590' && char.IsLetter(c));

        private static int CountOf(char c) => formCounts.TryGetValue(c, out int count) ? count : 0;

        /// <summary>
        /// Turns one line in logical order into the characters to draw from left to right.
        /// </summary>
        internal static string FixLine(string line)
        {
            bool hasArabic = false;
            foreach (char c in line)
            {
                hasArabic |= c >= '\u0621' && c <= '\u064A';
            }
            if (!hasArabic)
            {
                return line;
            }

            // Each letter keeps the tashkeel that follows it, so the marks do not break joining.
            var letters = new List<char>();
            var marks = new List<string>();
            foreach (char c in line)
            {
                if (IsTashkeel(c) && letters.Count > 0)
                {
                    marks[marks.Count - 1] += c;
                }
                else if (letters.Count > 0 && letters[letters.Count - 1] == Lam && lamAlefForms.ContainsKey(c))
                {
                    letters[letters.Count - 1] = lamAlefForms[c];
                }
                else
                {
                    letters.Add(useHinduNumbers && c >= '0' && c <= '9' ? (char)(c - '0' + 0x0660) : c);
                    marks.Add(string.Empty);
                }
            }

            var shaped = new StringBuilder();
            for (int i = letters.Count - 1; i >= 0; i--)
            {
                char c = letters[i];
                int count = CountOf(c);
                bool joinsBefore = count >= 2 && i > 0 && CountOf(letters[i - 1]) == 4;
                bool joinsAfter = count == 4 && i + 1 < letters.Count && CountOf(letters[i + 1]) >= 2;
                if (isolatedForms.TryGetValue(c, out char isolated))
                {
                    c = (char)(isolated + (joinsBefore && joinsAfter ? 3 : joinsAfter ? 2 : joinsBefore ? 1 : 0));
                }
                else if (count == 2 && joinsBefore)
                {
                    c++;
                }
                shaped.Append(c).Append(!showTashkeel ? string.Empty : combineTashkeel ? Combine(marks[i]) : marks[i]);
            }

            // Runs of Latin letters and digits read left to right inside the reversed line.
            char[] visual = shaped.ToString().ToCharArray();
            for (int start = 0; start < visual.Length; start++)
            {
                int end = start;
                while (end < visual.Length && IsLeftToRight(visual[end]))
                {
                    end++;
                }
                Array.Reverse(visual, start, end - start);
                start = end;
            }
            return new string(visual);
        }

        /// <summary>
        /// A shadda beside one of its partners becomes the one combined mark.
        /// </summary>
        private static string Combine(string tashkeel)
        {
            int shadda = tashkeel.IndexOf(Shadda);
            for (int i = 0; shadda >= 0 && i < tashkeel.Length; i++)
            {
                int partner = ShaddaPartners.IndexOf(tashkeel[i]);
                if (partner >= 0)
                {
                    int first = Math.Min(i, shadda);
                    return tashkeel.Remove(Math.Max(i, shadda), 1).Remove(first, 1).Insert(first, ((char)(0xFC5E + partner)).ToString());
                }
            }
            return tashkeel;
        }
    }
}
