/*
 * Reads the kernel's memory counters from /proc/meminfo once, at construction, and exposes four of
 * them in kilobytes. Each line of the file is tried against four anchored patterns. A match hands
 * its captured digits to a setter delegate that stores them in the matching property. If the file
 * is absent, or a key is not found, that property stays 0.
 */
using System.IO;
using System.Text.RegularExpressions;

// ReSharper disable once CheckNamespace

namespace Runtime;

public class FreeCommand
{
    public FreeCommand()
    {
        Parse();
    }

    /// <summary>
    /// All four values are in kB, as the file reports them. Lines that are missing leave them at 0.
    /// </summary>
    public long MemTotal
    {
        get;
        private set;
    }

    public long MemFree
    {
        get;
        private set;
    }

    public long Buffers
    {
        get;
        private set;
    }

    public long Cached
    {
        get;
        private set;
    }

    private void Parse()
    {
        const string meminfoFilename = "/proc/meminfo";

        // If we don't have that file we can bail out right away.
        if (!File.Exists(meminfoFilename))
        {
            return;
        }

        var lines = File.ReadAllLines(meminfoFilename);

        // Each pattern needs the key, then whitespace, digits, one whitespace character and "kB".
        // For example, "MemFree:   123456 kB" sets MemFree to 123456.
        var fieldRegexPairs = new[]
        {
            new FieldRegexPair("^Buffers:\\s+(\\d+)\\skB", s => Buffers = Convert.ToInt64(s)),
            new FieldRegexPair("^Cached:\\s+(\\d+)\\skB", s => Cached = Convert.ToInt64(s)),
            new FieldRegexPair("^MemFree:\\s+(\\d+)\\skB", s => MemFree = Convert.ToInt64(s)),
            new FieldRegexPair("^MemTotal:\\s+(\\d+)\\skB", s => MemTotal = Convert.ToInt64(s))
        };

        foreach (var line in lines)
        {
            // Every pattern is tried on every line, so a key listed twice takes its later value.
            // The ^ anchor keeps a line such as "SwapCached:" from matching the Cached pattern.
            foreach (var fieldRegex in fieldRegexPairs)
            {
                var match = fieldRegex.Regex.Match(line);
                if (match is { Groups.Count: >= 2 } && match.Groups[1].Success)
                {
                    var val = match.Groups[1].Value;
                    // Convert.ToInt64 throws on a digit string beyond the long range, and that
                    // exception leaves the constructor.
                    fieldRegex.SetValueFunc(val);
                }
            }
        }
    }

    /// <summary>
    /// Couples one compiled pattern with the action that stores its captured text.
    /// </summary>
    private sealed class FieldRegexPair
    {
        public Regex Regex;
        public Action<string> SetValueFunc;

        public FieldRegexPair(string pattern, Action<string> setValueFunc)
        {
            Regex = new Regex(pattern, RegexOptions.Compiled);
            SetValueFunc = setValueFunc;
        }
    }
}
