using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

/// <summary>The code's own string hiding: SERT gives its text back unchanged.</summary>
public static class Module1
{
    public static string SERT(string text, int key) => text;
}

namespace Obsalin
{
    public static class StringExtensions
    {
        public static string SERT(this string text) => text;

        /// <summary>The part after the last separator; without it, the whole text or "".</summary>
        public static string SplitLast(this string text, string separator, bool wholeIfMissing)
        {
            var index = text.LastIndexOf(separator, StringComparison.Ordinal);
            return index < 0 ? (wholeIfMissing ? text : "") : text.Substring(index + separator.Length);
        }

        /// <summary>The part before the last separator; without it, the whole text.</summary>
        public static string SplitBeforeLast(this string text, string separator)
        {
            var index = text.LastIndexOf(separator, StringComparison.Ordinal);
            return index < 0 ? text : text.Substring(0, index);
        }

        public static string GetBetween(this string text, string start, string end) => Shared.StringHelper.GetBetween(text, start, end);

        public static IEnumerable<TreeNode> Descendants(this TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Descendants()));
    }
}

namespace Obsalin.Shared
{
    public static class StringHelper
    {
        /// <summary>The text between the first start and the end after it, or "" when either is missing.</summary>
        public static string GetBetween(string text, string start, string end)
        {
            var from = text.IndexOf(start, StringComparison.Ordinal);
            if (from < 0) return "";
            from += start.Length;
            var to = text.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? "" : text.Substring(from, to - from);
        }

        /// <summary>
        /// The number with the format's prefix (between "{" and "}") in front of its own digits, its country code or
        /// leading zero taken off; "" when those digits start with none of the initials (separated by commas).
        /// </summary>
        public static string FormatPhone(string phone, string phoneFormat, string filterPhoneInitial)
        {
            var prefix = GetBetween(phoneFormat, "{", "}");
            var code = new string(prefix.Where(char.IsDigit).ToArray());
            var digits = new string(phone.Where(char.IsDigit).ToArray());
            if (code != "" && digits.StartsWith(code)) digits = digits.Substring(code.Length);
            digits = digits.TrimStart('0');
            return (filterPhoneInitial ?? "").Split(',').Any(digits.StartsWith) ? prefix + digits : "";
        }
    }

    public class RandomGenerator
    {
        static readonly Random Random = new Random();

        /// <summary>A whole number from min to max, both included.</summary>
        public int RandomNumber(int min, int max) => Random.Next(min, max + 1);
    }

    public static class DynamicCallSites
    {
        public static CallSite<Action<CallSite, object, Account, string>> FrmMenuCallSite;
    }
}
