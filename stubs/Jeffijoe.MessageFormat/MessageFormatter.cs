// Stand-in for Jeffijoe.MessageFormat: a small ICU MessageFormat formatter ({name}, plural with =N/zero/one/other and #, select).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Jeffijoe.MessageFormat
{
    public class MessageFormatter
    {
        private readonly Dictionary<string, List<Part>> _cache;
        private readonly CultureInfo _culture;

        public MessageFormatter(bool useCache, string locale)
        {
            _cache = useCache ? new Dictionary<string, List<Part>>() : null;
            try
            {
                _culture = string.IsNullOrEmpty(locale) ? CultureInfo.InvariantCulture : new CultureInfo(locale);
            }
            catch (CultureNotFoundException)
            {
                _culture = CultureInfo.InvariantCulture;
            }
        }

        public string FormatMessage(string pattern, object args)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            List<Part> parts;
            if (_cache == null)
            {
                parts = Parse(pattern);
            }
            else
            {
                lock (_cache)
                {
                    if (!_cache.TryGetValue(pattern, out parts))
                    {
                        parts = Parse(pattern);
                        _cache.Add(pattern, parts);
                    }
                }
            }

            var sb = new StringBuilder();
            Format(parts, args, null, sb);
            return sb.ToString();
        }

        // One piece of a parsed pattern: literal text, '#', a plain argument, or a plural/select argument with branches.
        private class Part
        {
            public string Text;
            public bool IsHash;
            public string Name;
            public string Type;
            public double Offset;
            public Dictionary<string, List<Part>> Branches;
        }

        private void Format(List<Part> parts, object args, double? number, StringBuilder sb)
        {
            foreach (var part in parts)
            {
                if (part.Text != null)
                {
                    sb.Append(part.Text);
                }
                else if (part.IsHash)
                {
                    sb.Append(number.HasValue ? number.Value.ToString(_culture) : "#");
                }
                else if (part.Type == null)
                {
                    var value = Lookup(args, part.Name);
                    sb.Append(value is IFormattable formattable ? formattable.ToString(null, _culture) : Convert.ToString(value, _culture));
                }
                else if (part.Type == "select")
                {
                    var key = Convert.ToString(Lookup(args, part.Name), CultureInfo.InvariantCulture);
                    Format(Branch(part, key ?? "other"), args, number, sb);
                }
                else
                {
                    var n = Convert.ToDouble(Lookup(args, part.Name), CultureInfo.InvariantCulture);
                    var exact = "=" + n.ToString(CultureInfo.InvariantCulture);
                    var shown = n - part.Offset;
                    var key = part.Branches.ContainsKey(exact) ? exact
                        : shown == 0 && part.Branches.ContainsKey("zero") ? "zero"
                        : shown == 1 ? "one"
                        : "other";
                    Format(Branch(part, key), args, shown, sb);
                }
            }
        }

        private static List<Part> Branch(Part part, string key)
        {
            List<Part> branch;
            if (part.Branches.TryGetValue(key, out branch) || part.Branches.TryGetValue("other", out branch))
            {
                return branch;
            }

            throw new FormatException("'" + part.Name + "' has no branch '" + key + "' and no 'other' branch.");
        }

        private static object Lookup(object args, string name)
        {
            var dictionary = args as IDictionary<string, object>;
            if (dictionary != null)
            {
                object value;
                if (dictionary.TryGetValue(name, out value))
                {
                    return value;
                }
            }
            else if (args != null)
            {
                var property = args.GetType().GetProperty(name);
                if (property != null)
                {
                    return property.GetValue(args, null);
                }
            }

            throw new KeyNotFoundException("The message argument '" + name + "' was not given.");
        }

        private static List<Part> Parse(string pattern)
        {
            var i = 0;
            var parts = ParseMessage(pattern, ref i, false);
            if (i < pattern.Length)
            {
                throw new FormatException("Unmatched '}' at position " + i + ".");
            }

            return parts;
        }

        // Reads text up to an unmatched '}' (left unread) or the end of the pattern.
        private static List<Part> ParseMessage(string s, ref int i, bool inPlural)
        {
            var parts = new List<Part>();
            var text = new StringBuilder();
            while (i < s.Length && s[i] != '}')
            {
                var c = s[i];
                if (c == '\'' && i + 1 < s.Length && s[i + 1] == '\'')
                {
                    text.Append('\'');
                    i += 2;
                }
                else if (c == '\'' && i + 1 < s.Length && (s[i + 1] == '{' || s[i + 1] == '}' || (inPlural && s[i + 1] == '#')))
                {
                    // Quoted literal text up to the next single apostrophe; '' inside stands for one apostrophe.
                    i++;
                    while (i < s.Length && !(s[i] == '\'' && (i + 1 >= s.Length || s[i + 1] != '\'')))
                    {
                        text.Append(s[i]);
                        i += s[i] == '\'' ? 2 : 1;
                    }

                    i++;
                }
                else if (c == '{' || (c == '#' && inPlural))
                {
                    if (text.Length > 0)
                    {
                        parts.Add(new Part { Text = text.ToString() });
                        text.Clear();
                    }

                    i++;
                    parts.Add(c == '#' ? new Part { IsHash = true } : ParseArgument(s, ref i, inPlural));
                }
                else
                {
                    text.Append(c);
                    i++;
                }
            }

            if (text.Length > 0)
            {
                parts.Add(new Part { Text = text.ToString() });
            }

            return parts;
        }

        // Reads "name}" or "name, plural|select, key {message} ...}" after the opening '{'.
        private static Part ParseArgument(string s, ref int i, bool inPlural)
        {
            var part = new Part { Name = ReadToken(s, ref i) };
            Expect(s, ref i, part.Name.Length > 0 ? ",}" : string.Empty);
            if (s[i - 1] == '}')
            {
                return part;
            }

            part.Type = ReadToken(s, ref i);
            if (part.Type != "plural" && part.Type != "select")
            {
                throw new FormatException("Unsupported argument type '" + part.Type + "' for '" + part.Name + "'.");
            }

            Expect(s, ref i, ",");
            part.Branches = new Dictionary<string, List<Part>>();
            while (true)
            {
                var key = ReadToken(s, ref i);
                if (key.Length == 0)
                {
                    Expect(s, ref i, "}");
                    return part;
                }

                if (part.Type == "plural" && key.StartsWith("offset:", StringComparison.Ordinal))
                {
                    part.Offset = double.Parse(key.Substring(7), CultureInfo.InvariantCulture);
                    continue;
                }

                Expect(s, ref i, "{");
                part.Branches[key] = ParseMessage(s, ref i, inPlural || part.Type == "plural");
                Expect(s, ref i, "}");
            }
        }

        // Skips white space and reads up to white space or one of ",{}".
        private static string ReadToken(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
            {
                i++;
            }

            var start = i;
            while (i < s.Length && !char.IsWhiteSpace(s[i]) && ",{}".IndexOf(s[i]) < 0)
            {
                i++;
            }

            return s.Substring(start, i - start);
        }

        // Skips white space and consumes one of the expected characters.
        private static void Expect(string s, ref int i, string expected)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
            {
                i++;
            }

            if (i >= s.Length || expected.IndexOf(s[i]) < 0)
            {
                throw new FormatException("Expected one of \"" + expected + "\" at position " + i + " in the message pattern.");
            }

            i++;
        }
    }
}
