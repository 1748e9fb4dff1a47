/*
 * Shapes text for display by passing each line to ArabicFixerTool.FixLine, after storing the
 * tashkeel, combine and Hindu-digit options in that tool's static fields. The two-argument
 * overload instead splits on spaces and shapes only runs of words judged non-Latin, copying Latin
 * words through unchanged. Every overload ends in the three-argument Fix, which splits multi-line
 * input and rejoins the shaped lines.
 */
namespace ArabicSupport
{
    public class ArabicFixer
    {
        /// <summary>
        /// Defaults are tashkeel hidden and Hindu digits on.
        /// </summary>
        public static string Fix(string str)
        {
            return Fix(str, false, true);
        }

        public static string Fix(string str, bool rtl)
        {
            if (rtl)
            {
                return Fix(str);
            }
            string[] arr = str.Split(' ');
            string result = string.Empty;
            string rest = string.Empty;
            // A word counts as Latin when its middle character, lowercased, is a lowercase letter;
            // Arabic letters and digits are not, and an empty word from a double space becomes '
            // '. Example: with A and B Arabic words, "A hi B" gives Fix("A ") + "hi " + Fix("B ").
            foreach (string s in arr)
            {
                // if the value is latin a word, add it and reset
                char c = s.Length > 0 ? char.ToLower(s[s.Length / 2]) : ' ';
                if (char.IsLower(c))
                {
                    result += Fix(rest) + s + " ";
                    rest = string.Empty;
                }
                else
                {
                    // if arabic, add it to the rest
                    rest += s + " ";
                }
            }
            if (rest != string.Empty)
                result += Fix(rest);
            return result;
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            // These are static, so the options are shared by all callers; combineTashkeel is not
            // touched here and keeps whatever the four-argument overload last set.
            ArabicFixerTool.showTashkeel = showTashkeel;
            ArabicFixerTool.useHinduNumbers = useHinduNumbers;

            // "\r\n" and bare "\n" are changed to the platform newline so each line is shaped on its
            // own and the breaks stay in place.
            if (str.Contains("\n"))
                str = str.Replace("\r\n", "\n").Replace("\n", System.Environment.NewLine);

            if (str.Contains(System.Environment.NewLine))
            {
                string[] splitter = { System.Environment.NewLine };
                string[] fix = str.Split(splitter, System.StringSplitOptions.None);
                if (fix.Length == 0)
                    return ArabicFixerTool.FixLine(str);
                else if (fix.Length == 1)
                    return ArabicFixerTool.FixLine(str);
                else
                {
                    // Each piece is shaped on its own and rejoined with the platform newline, so
                    // "x\ny" gives FixLine("x") + NewLine + FixLine("y").
                    string final = ArabicFixerTool.FixLine(fix[0]);
                    int index = 1;
                    if (fix.Length > 1)
                    {
                        while (index < fix.Length)
                        {
                            final += System.Environment.NewLine + ArabicFixerTool.FixLine(fix[index]);
                            index++;
                        }
                    }
                    return final;
                }
            }
            else
                return ArabicFixerTool.FixLine(str);
        }

        public static string Fix(string str, bool showTashkeel, bool combineTashkeel, bool useHinduNumbers)
        {
            ArabicFixerTool.combineTashkeel = combineTashkeel;
            return Fix(str, showTashkeel, useHinduNumbers);
        }
    }
}
