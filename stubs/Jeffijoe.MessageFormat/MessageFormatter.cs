// Stand-in for Jeffijoe.MessageFormat, reduced to what Config.cs uses: {name} and {name, plural, =N/one/other {... # ...}}.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Jeffijoe.MessageFormat
{
    public class MessageFormatter
    {
        private static readonly Regex Text = new Regex(@"\G[^{}]+");
        private static readonly Regex ArgumentStart = new Regex(@"\G\{\s*(\w+)\s*(\}|,\s*plural\s*,)");
        private static readonly Regex BranchStartOrEnd = new Regex(@"\G\s*(?:(=\d+|one|other)\s*\{|\})");
        private static readonly Regex BranchEnd = new Regex(@"\G\}");

        private readonly ConcurrentDictionary<string, List<Part>> _cache;
        private readonly CultureInfo _culture;

        public MessageFormatter(bool useCache, string locale)
        {
            _cache = useCache ? new ConcurrentDictionary<string, List<Part>>() : null;
            _culture = CultureInfo.GetCultureInfo(locale);
        }

        public string FormatMessage(string pattern, object args)
        {
            var parts = _cache != null ? _cache.GetOrAdd(pattern, Parse) : Parse(pattern);
            var sb = new StringBuilder();
            Format(parts, args, null, sb);
            return sb.ToString();
        }

        // Literal text, a plain argument, or a plural argument (one with branches).
        private class Part
        {
            public string Text;
            public string Name;
            public Dictionary<string, List<Part>> Branches;
        }

        // Inside a plural branch, '#' in the text stands for the number.
        private void Format(List<Part> parts, object args, double? number, StringBuilder sb)
        {
            foreach (var part in parts)
            {
                if (part.Text != null)
                {
                    sb.Append(number.HasValue ? part.Text.Replace("#", number.Value.ToString(_culture)) : part.Text);
                    continue;
                }

                var property = args?.GetType().GetProperty(part.Name)
                    ?? throw new KeyNotFoundException("The message argument '" + part.Name + "' was not given.");
                var value = property.GetValue(args, null);
                if (part.Branches == null)
                {
                    sb.Append(Convert.ToString(value, _culture));
                    continue;
                }

                var n = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                List<Part> branch;
                if (!part.Branches.TryGetValue("=" + n.ToString(CultureInfo.InvariantCulture), out branch)
                    && !(n == 1 && part.Branches.TryGetValue("one", out branch)))
                {
                    branch = part.Branches["other"];
                }

                Format(branch, args, n, sb);
            }
        }

        private static List<Part> Parse(string pattern)
        {
            var i = 0;
            var parts = ParseMessage(pattern, ref i);
            return i == pattern.Length ? parts : throw Malformed(pattern, i, "Unmatched '}'");
        }

        // Reads text and arguments up to an unmatched '}' (left unread) or the end of the pattern.
        private static List<Part> ParseMessage(string s, ref int i)
        {
            var parts = new List<Part>();
            while (i < s.Length && s[i] != '}')
            {
                parts.Add(s[i] == '{' ? ParseArgument(s, ref i) : new Part { Text = Read(Text, s, ref i, "text").Value });
            }

            return parts;
        }

        // Reads "{name}" or "{name, plural, key {message} ... }".
        private static Part ParseArgument(string s, ref int i)
        {
            var start = Read(ArgumentStart, s, ref i, "'{', an argument name and then '}' or ', plural,'");
            var part = new Part { Name = start.Groups[1].Value };
            if (start.Groups[2].Value == "}")
            {
                return part;
            }

            part.Branches = new Dictionary<string, List<Part>>();
            Match branch;
            while ((branch = Read(BranchStartOrEnd, s, ref i, "'one {', 'other {', '=N {' or '}'")).Groups[1].Success)
            {
                part.Branches[branch.Groups[1].Value] = ParseMessage(s, ref i);
                Read(BranchEnd, s, ref i, "'}'");
            }

            return part.Branches.ContainsKey("other") ? part : throw Malformed(s, i, "Missing 'other' branch");
        }

        // Matches the regex right at position i and moves past the match.
        private static Match Read(Regex regex, string s, ref int i, string expected)
        {
            var match = regex.Match(s, i);
            if (!match.Success)
            {
                throw Malformed(s, i, "Expected " + expected);
            }

            i += match.Length;
            return match;
        }

        private static FormatException Malformed(string pattern, int position, string problem)
        {
            return new FormatException(problem + " at position " + position + " in the message pattern \"" + pattern + "\".");
        }
    }
}
