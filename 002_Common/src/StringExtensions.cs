/*
 * Static extension helpers for strings: cutting text between markers, culture-independent search
 * wrappers, splitting text into lines without their line endings, pulling numbers out of free
 * text, case changes, WPF brush conversion, and small XML and file helpers. Several methods build
 * on others. GetOnlyNumeric removes each number with ReplaceFirst, both GetStrokes overloads pass
 * every line through RemoveStrokeEndings, BetweenFirstAndLast and BetweenLastAndLast search with
 * LastIndexOfOrdinal, and the string-marker ParseDouble overload forwards to the main one. The
 * class keeps no state of its own; ToBrush without opacity hands the text to BrushCache.Default.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Media;

#endregion

namespace Common
{
    public static class StringExtensions
    {
        #region Public Methods and Operators

        /// <summary>
        /// Guid.TryParse returns false instead of throwing for null or malformed text, so this
        /// never throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidGuid(this string str)
        {
            Guid result;
            return Guid.TryParse(str, out result);
        }

        /// <summary>
        /// Matching is ordinal. Remove and Insert use the same index, so "a-b-c".ReplaceFirst("-",
        /// "+") removes at 1 to get "ab-c", then inserts to give "a+b-c". An empty before matches
        /// at 0, so after is prepended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceFirst(this string str, string before, string after)
        {
            // If before is absent, the text is returned unchanged.
            var index = str.IndexOf(before, StringComparison.Ordinal);
            if (index == -1)
            {
                return str;
            }

            str = str.Remove(index, before.Length);
            return str.Insert(index, after);
        }

        /// <summary>
        /// Null or empty input is returned as is; otherwise length must lie between 0 and
        /// str.Length or Remove throws. For example, "report.txt".CutLastChars(4) gives "report".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CutLastChars(this string str, int length)
        {
            return (string.IsNullOrEmpty(str)) ? str : str.Remove(str.Length - length, length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CutLastChar(this string str)
        {
            return (string.IsNullOrEmpty(str)) ? str : str.Remove(str.Length - 1, 1);
        }

        /// <summary>
        /// The whole string is lowered first and only then is the first char raised, so "hELLO
        /// wORLD" becomes "Hello world". Both calls use the current culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToLowerExceptFirst(this string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }

            str = str.ToLower();
            var firstLetter = str.Substring(0, 1).ToUpper();
            str = str.Remove(0, 1);

            return firstLetter + str;
        }

        /// <summary>
        /// Text already enclosed by one outer pair is returned as is; otherwise it is wrapped, with
        /// a space inside each bracket when withSpace is set, so "a+b" becomes "( a+b )". A null
        /// interpolates as nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string InScopes(this string str, bool withSpace = false)
        {
            return IsInScopes(str) ? str : $"({ (withSpace ? " " : null) }{str}{ (withSpace ? " " : null) })";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInScopes(this string str)
        {
            // The first bracket must close at the last char. "(a)+(b)" is not bracketed as a
            // whole, so it is wrapped.
            var trimmed = str.Trim();
            if (!(trimmed.StartsWith("(") && trimmed.EndsWith(")")))
            {
                return false;
            }

            var depth = 0;

            // The loop stops before the last char, which must be the ')' matching index 0. In
            // "((a)+(b))" depth runs 1,2,1,2,1 and never reaches 0 early, so the result is true.
            for (var i = 0; i < trimmed.Length - 1; i++)
            {
                if (trimmed[i] == '(')
                {
                    depth++;
                }
                else if (trimmed[i] == ')' && --depth == 0)
                {
                    return false;
                }
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> GetOnlyNumeric(this string str)
        {
            var numbersInStr = new List<int>();

            // Each pass takes the first run of digits, then deletes that run alone, so "1 12 1"
            // gives [1, 12, 1].
            for (var number = new Regex(@"\d+").Match(str).Value; !string.IsNullOrEmpty(number); number = new Regex(@"\d+").Match(str).Value)
            {
                // int.Parse throws OverflowException for a run beyond the int range. A minus sign
                // is never matched, so "-5" gives [5].
                numbersInStr.Add(int.Parse(number));
                str = str.ReplaceFirst(number, "");
            }

            return numbersInStr;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CountOf(this string str, char charToCheck)
        {
            // Counting uses LongCount, and the result is cast to int.
            return (int)str.LongCount(c => c == charToCheck);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FromLastToEnd(this string str, string lastStr)
        {
            // If lastStr is absent, the text is returned unchanged. This search is
            // culture-sensitive, unlike the Ordinal helpers.
            var index = str.LastIndexOf(lastStr);
            // For example, "a/b/c".FromLastToEnd("/") gives "c".
            return index == -1 ? str : str.Substring(index + lastStr.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FromFirstToEnd(this string str, string firstStr)
        {
            // As with FromLastToEnd, a missing firstStr returns the text unchanged.
            var index = str.IndexOf(firstStr);
            // For example, "a/b/c".FromFirstToEnd("/") gives "b/c".
            return index == -1 ? str : str.Substring(index + firstStr.Length);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveLast(this string str, int count)
        {
            // Unlike CutLastChars, there is no null or empty guard; count must not exceed
            // str.Length or Remove throws. For example, "abc".RemoveLast(1) gives "ab".
            return str.Remove(str.Length - count, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BetweenFirstAndNext(this string str, string first, string next, int startIndex = 0)
        {
            // next is searched only after the end of first, so the two markers may be equal. For
            // "k=[v] [w]" with "[" and "]", first is at 2, the search resumes at 3, "]" is found
            // at 4, and the result is "v".
            var beginIndex = str.IndexOf(first, startIndex, StringComparison.Ordinal);

            if (beginIndex == -1)
            {
                return null;
            }

            var len = beginIndex + first.Length;
            var index = str.IndexOf(next, len, StringComparison.Ordinal);

            if (index == -1)
            {
                return null;
            }

            return str.Substring(len, index - len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNextWord(this string str, string startStr)
        {
            // A null or empty startStr skips the search, and the text is cut from its start.
            if (!string.IsNullOrEmpty(startStr))
            {
                // A missing startStr leaves the text whole.
                var startIndex = str.IndexOf(startStr, StringComparison.Ordinal);
                str = startIndex == -1 ? str : str.Substring(startIndex + startStr.Length);
            }

            // Text right after startStr that begins with a space gives "". "id: 42 x" with "id:"
            // leaves " 42 x" and returns "", while "id: " returns "42".
            var index = str.IndexOf(" ", StringComparison.Ordinal);

            if (index == -1)
            {
                return str;
            }

            return str.Substring(0, index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BetweenFirstAndLast(this string str, string first, string last, int startIndex = 0)
        {
            // startIndex limits only the search for first; last is always searched from the end of
            // the whole string.
            var beginIndex = str.IndexOf(first, startIndex, StringComparison.Ordinal);

            if (beginIndex == -1)
            {
                return null;
            }

            var len = beginIndex + first.Length;
            // A last that is absent, or lies before the end of first, gives null as a missing
            // first does.
            var index = str.LastIndexOfOrdinal(last);

            if (index < len)
            {
                return null;
            }

            // For "f(a(b))" with "(" and ")", first is at 1 and len is 2; the last ")" is at 6, so
            // the result is "a(b)" and nested brackets are kept.
            return str.Substring(len, index - len);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BetweenLastAndLast(this string str, string last1, string last2)
        {
            // No -1 checks are made, so last2 must occur at or after the end of last1's last
            // occurrence, or Substring throws. For "x[1][2]" with "[" and "]", begin is 5 and end
            // is 6, giving "2".
            var beginIndex = str.LastIndexOfOrdinal(last1) + last1.Length;
            var endIndex = str.LastIndexOfOrdinal(last2);

            return str.Substring(beginIndex, endIndex - beginIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EndsWithInteger(this string str)
        {
            // Null, empty or whitespace-only text throws rather than returning false; otherwise
            // only the last char goes to IsDigit.
            if (string.IsNullOrWhiteSpace(str))
            {
                throw new ArgumentException("Value cannot be null or whitespace.", nameof(str));
            }

            return str[str.Length - 1].IsDigit();
        }

        /// <summary>
        /// These wrappers fix the comparison to Ordinal or OrdinalIgnoreCase, so results don't
        /// depend on the current culture, as the plain IndexOf and LastIndexOf calls in
        /// FromFirstToEnd and FromLastToEnd do.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int IndexOfOrdinal(this string str, string subStr, int startIndex = 0) =>
            str.IndexOf(subStr, startIndex, StringComparison.Ordinal);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int IndexOfOrdinalNoCase(this string str, string subStr, int startIndex = 0) =>
            str.IndexOf(subStr, startIndex, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A null startIndex starts the backward search at str.Length, which covers the whole
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int LastIndexOfOrdinal(this string str, string subStr, int? startIndex = null) =>
            str.LastIndexOf(subStr, startIndex ?? str.Length, StringComparison.Ordinal);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWithOrdinal(this string str, string subStr) => str.StartsWith(subStr, StringComparison.Ordinal);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWithOrdinalNoCase(this string str, string subStr)
            => str.StartsWith(subStr, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Every occurrence is removed, not only the first, and a null str gives null through ?.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Remove(this string str, string str2remove) => str?.Replace(str2remove, "");

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ParseDouble(this string str, int index = 0, string startingSubStr = null)
        {
            // index drops a prefix first, then startingSubStr moves the start to that marker, and
            // the marker itself stays in the scanned text. A missing marker gives 0.0.
            if (index != 0)
            {
                str = str.Substring(index);
            }

            if (startingSubStr != null)
            {
                var ind = str.IndexOf(startingSubStr, StringComparison.Ordinal);

                if (ind == -1)
                {
                    return 0.0;
                }

                str = str.Substring(ind);
            }

            var chars = str.GetEnumerator();

            string resultStr = null;
            var result = 0.0;
            // pointFlag is set by the first digit. Before it, separators and other chars are
            // skipped; after it, a point or comma may join the number, and any other char ends the
            // scan.
            var pointFlag = false;

            while (chars.MoveNext())
            {
                if (char.IsDigit(chars.Current) || (pointFlag && chars.Current.IsPointOrComma()))
                {
                    if (!pointFlag)
                    {
                        pointFlag = true;
                    }

                    resultStr += chars.Current;

                    // Parsing runs only after a digit, not after a separator, so "12." keeps 12
                    // and "12.5" reaches 12.5.
                    if (!chars.Current.IsPointOrComma())
                    {
                        // A leading "0," is rewritten as "0.", so "0,5" parses as 0.5. Any other
                        // comma followed by one or two digits is a decimal comma, so "1,5" yields
                        // 1.5; before three digits it is a group separator, so "1,000" yields 1000.
                        if (resultStr.Length > 1)
                            if (resultStr[1] == ',')
                                if (resultStr[0] == '0')
                                    resultStr = resultStr.ReplaceFirst("0,", "0.");

                        // On a TryParse failure, such as a second point in "1.2.3", the last good
                        // value is returned.
                        if (!double.TryParse(Regex.IsMatch(resultStr, @"^\d+,\d{1,2}$") ? resultStr.Replace(',', '.') : resultStr,
                                NumberStyles.Number, CultureInfo.InvariantCulture, out var parsed))
                        {
                            break;
                        }

                        // result holds the value of the longest prefix read so far, and each new
                        // digit can change how earlier ones are read. "1,5" gives 1.5, "1,50"
                        // still 1.5, and "1,500" becomes 1500.
                        result = parsed;
                    }

                    continue;
                }

                if (pointFlag)
                {
                    break;
                }
            }

            // Text with no digit, or an empty string, gives 0.0. "Price: 12.5 kg" gives 12.5,
            // since the space after 5 ends the scan.
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ParseDouble(this string str, string startStr) => str.ParseDouble(startingSubStr: startStr);

        /// <summary>
        /// Text with no space is returned whole, and a trailing space gives "". For example, "a b
        /// c" gives "c".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetLastWord(this string str)
        {
            var index = str.LastIndexOf(" ", StringComparison.Ordinal) + 1;

            if (index == 0)
            {
                return str;
            }

            return str.Substring(index, str.Length - index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveFirstStroke(this string str)
        {
            // Everything through the first "\n" is removed, so "a\r\nb" gives "b". Without a "\n",
            // IndexOf gives -1 and Remove(0, 0) leaves the text unchanged.
            return str.Remove(0, str.IndexOf("\n", StringComparison.Ordinal) + 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetBytes(this string str)
        {
            // No encoding is applied: the raw UTF-16 chars are copied two bytes each in the
            // machine's byte order, so "ab" gives 4 bytes.
            var bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetStrokes(this string str)
        {
            // Splitting is on '\n' alone, and RemoveStrokeEndings then drops the '\r' that "\r\n"
            // leaves behind. "a\r\nb\n" gives ["a", "b", ""], with a final empty line from the
            // trailing newline.
            List<string> list = new List<string>(str.Split('\n'));

            for (int i = 0; i < list.Count; ++i)
            {
                list[i] = list[i].RemoveStrokeEndings();
            }

            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetStrokes(this StringBuilder stringBuilder)
        {
            // Same splitting as the string overload, applied to the builder's current text.
            List<string> list = new List<string>(stringBuilder.ToString().Split('\n'));

            for (int i = 0; i < list.Count; ++i)
            {
                list[i] = list[i].RemoveStrokeEndings();
            }

            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveIntoFile(this string str, string path)
        {
            FileHelper.CreateIfNotExists(path);

            // WriteAllText replaces any existing content of the file.
            System.IO.File.WriteAllText(path, str);
        }

        /// <summary>
        /// Trim runs first, so surrounding spaces are allowed; a null string fails at Trim.
        /// Convert.ToInt32 uses the current culture.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt(this string str) => Convert.ToInt32(str.Trim());

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush ToBrush(this string str, double opacity)
        {
            // Each call builds a new brush from any text BrushConverter accepts, such as "#FF0000"
            // or a colour name.
            Brush brush = str != null ? (Brush)new BrushConverter().ConvertFromString(str) : null;

            if (brush != null)
            {
                // Opacity must be set before Freeze, because a frozen brush can no longer be
                // changed. Freezing also lets other threads use it.
                brush.Opacity = opacity;
                brush.Freeze();
            }

            return brush;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush ToBrush(this string str)
        {
            // Unlike the opacity overload, blank text gives null here instead of reaching the
            // converter.
            if (string.IsNullOrWhiteSpace(str))
            {
                return null;
            }

            return BrushCache.Default.GetBrush(str);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Brush ToContrastBrush(this string str)
        {
            if (str == null)
            {
                return null;
            }

            // The contrast colour string is turned back into a new brush on each call.
            return (Brush)new BrushConverter().ConvertFromString(str.ToContrastBrushString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToContrastBrushString(this string str)
        {
            if (str == null)
            {
                return null;
            }

            // Luminance uses the standard 0.2126/0.7152/0.0722 weights on linear scRGB channels,
            // and alpha is ignored. "Black" scores 0 and gets light grey "#FFD8D8D8"; "White"
            // scores 1 and gets dark grey "#FF2D2D2D".
            var c = (Color)ColorConverter.ConvertFromString(str);

            return (0.2126 * c.ScR + 0.7152 * c.ScG + 0.0722 * c.ScB) < 0.5 ? "#FFD8D8D8" : "#FF2D2D2D";
        }

        /// <summary>
        /// The invariant culture is used, so "1.5" gives 1.5 whatever the user's locale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ToDouble(this string str) => Convert.ToDouble(str, CultureInfo.InvariantCulture);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PackIntoXmlNode(this string str, string nodeName)
        {
            // str is inserted as is, so any markup it holds becomes part of the element's content.
            // For example, "a".PackIntoXmlNode("x") gives "<x>a</x>".
            return "<" + nodeName + ">" + str + "</" + nodeName + ">";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string PackIntoRootNode(this string str)
        {
            return "<root>" + str + "</root>";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveStrokeEndings(this string str)
        {
            // With fewer than 2 chars, a lone "\n" or "\r" becomes the empty string.
            if (str.Length < 2)
            {
                return str.TrimEnd('\r', '\n');
            }

            // Only one ending is removed ("\r\n", "\n" or "\r"), so "a\n\n" gives "a\n". A "\n\r"
            // pair loses only its '\r'.
            var lastCh = str[str.Length - 1];

            if (lastCh == '\n')
            {
                if (str[str.Length - 2] == '\r')
                {
                    return str.Substring(0, str.Length - 2);
                }

                return str.Substring(0, str.Length - 1);
            }

            if (lastCh == '\r')
            {
                return str.Substring(0, str.Length - 1);
            }

            return str;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveChar(this string str, char c)
        {
            // Every occurrence of c is removed, and a null str gives null.
            return str?.Replace(c.ToString(), string.Empty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<char> CharsFrom(this string str, int index)
        {
            // As an iterator, nothing runs until enumeration starts, so a null str or a negative
            // index only throws on the first MoveNext.
            for (var i = index; i < str.Length; i++)
            {
                yield return str[i];
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveSpaces(this string str)
        {
            // Only the ' ' char is removed; tabs and other whitespace stay.
            return str.Replace(" ", string.Empty);
        }

        /// <summary>
        /// Remove UTF8 BOM character (\ufeff)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string RemoveBOM(this string str)
        {
            // Only a BOM at index 0 is dropped; one found later stays.
            return (string.IsNullOrEmpty(str) || str[0] != '\ufeff') ? str : str.Remove(0, 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CutOverflow(this string str, int maxCharsCount)
        {
            // "..." is added only when something is cut.
            if (str.Length <= maxCharsCount)
            {
                return str;
            }

            return $"{str.Substring(0, maxCharsCount)}...";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToTitleCase(this string str)
        {
            // Hyphens count as word breaks and are rejoined as spaces, and runs of separators
            // collapse, so "jean-PAUL  smith" gives "Jean PAUL Smith".
            var words = str.Split(new[] { " ", "-" }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0, length = words.Length; i < length; ++i)
            {
                var word = words[i];
                // A word already in upper case, including one with no letters such as "42", is
                // kept as is.
                words[i] = word == word.ToUpper() ? word : $"{word.Substring(0, 1).ToUpper()}{word.Substring(1).ToLower()}";
            }

            return string.Join(" ", words);
        }

        /// <summary> string.Format with the string as the format. </summary>
        public static string FormatWith(this string format, params object[] args)
        {
            // Braces in format that aren't placeholders must be doubled, or string.Format throws
            // FormatException.
            return string.Format(format, args);
        }

        /// <summary> Replaces each character that a file name can't hold with '_'. </summary>
        public static string ReplaceRestrictedCharsInFileName(this string fileName)
        {
            // The invalid set includes path separators, so "a/b" also becomes "a_b".
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '_');
            return fileName;
        }

        /// <summary> Creates the directory the string names when it does not exist. </summary>
        public static void CreateIfNotExists(this string directory)
        {
            DirectoryHelper.CreateIfNotExists(directory);
        }

        #endregion
    }
}
