/*
 * Reads the total and available memory figures once, at construction, from /proc/meminfo. Each
 * line is tested against both patterns, and a match stores its digits through the setter for that
 * field.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Runtime
{
	public class LinuxMemoryInfo
	{
        private long _memTotal;
        private long _memAvailable;

        /// <summary>
        /// The values are fixed at construction; a new instance is needed to read fresh figures.
        /// </summary>
        public LinuxMemoryInfo()
        {
            ReadMemoryInfo();
        }

		public long MemTotal => _memTotal;
        private void SetMemTotal(long value) => _memTotal = value;

		public long MemAvailable => _memAvailable;
        private void SetMemAvailable(long value) => _memAvailable = value;

        private void ReadMemoryInfo()
        {
            string filePath = "/proc/meminfo";
            // Without /proc/meminfo, for example on a non-Linux host, both values stay 0.
            if (!File.Exists(filePath))
                return;

            string[] lines = File.ReadAllLines(filePath);
            // The stored numbers are taken as written, and /proc/meminfo reports them in kB. So
            // "MemTotal:  8048576 kB" gives MemTotal 8048576.
            MemInfoPattern[] parsers = new MemInfoPattern[]
            {
                new MemInfoPattern(@"^MemAvailable:\s+(\d+)", (value) => SetMemAvailable(Convert.ToInt64(value))),
                new MemInfoPattern(@"^MemTotal:\s+(\d+)", (value) => SetMemTotal(Convert.ToInt64(value))),
            };

            foreach (string line in lines)
            {
                foreach (MemInfoPattern parser in parsers)
                {
                    Match m = parser.Pattern.Match(line);
                    // A line that does not start with the pattern's label leaves group 1 unmatched
                    // and is skipped. If a label occurs twice, the later line wins.
                    if (m.Groups.Count >= 2 && m.Groups[1].Success)
                    {
                        string value = m.Groups[1].Value;
                        parser.OnMatch(value);
                    }
                }
            }
        }
        private sealed class MemInfoPattern
        {
            public Regex Pattern;
            public Action<string> OnMatch;

            public MemInfoPattern(string pattern, Action<string> action)
            {
                Pattern = new Regex(pattern, RegexOptions.Compiled);
                OnMatch = action;
            }
        }
    }
}
