using System.Globalization;

namespace Runtime
{
    /// <summary>
    /// The prefix of the running service's IPC channel name; the service's channel uses the same
    /// one ("runtime" + RuntimeAppName).
    /// </summary>
    internal static class PathBundle
    {
        public const string AppPath = "runtime";
    }

    /// <summary>
    /// The time range and target file of a connection-log export.
    /// </summary>
    [MessageContract]
    internal struct TimeWindow
    {
        [Order(0)] public string Label;

        [Order(1)] public DateTime Start;

        [Order(2)] public DateTime End;
    }

    /// <summary>
    /// Turns the --dump arguments into a time range and an export file path.
    /// </summary>
    internal static class PathAndDateHelper
    {
        /// <summary>
        /// The end of the given day; today's end when the text is no date.
        /// </summary>
        public static DateTime ParseEndOfDay(string date)
        {
            DateTime day = DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsed) ? parsed.Date : DateTime.Today;
            return day.AddDays(1).AddTicks(-1);
        }

        /// <summary>
        /// The start of the given day; a number counts that many days back from the end date;
        /// anything else gives the end date's own day.
        /// </summary>
        public static DateTime ParseStartOfDay(string date, DateTime endDate)
        {
            if (DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsed))
            {
                return parsed.Date;
            }

            return int.TryParse(date, out int days) && days > 0 ? endDate.Date.AddDays(1 - days) : endDate.Date;
        }

        /// <summary>
        /// Creates the folder the export goes to (the working directory when none is given) and
        /// returns the path.
        /// </summary>
        public static string EnsureDirectoryExists(string path)
        {
            path = Path.GetFullPath(string.IsNullOrEmpty(path) ? Directory.GetCurrentDirectory() : path);
            Directory.CreateDirectory(Directory.Exists(path) || Path.EndsInDirectorySeparator(path) ? path : Path.GetDirectoryName(path));
            return path;
        }

        /// <summary>
        /// A folder gets a file named after the current time; a file path is kept.
        /// </summary>
        public static string PrepareTimestampedFile(string path)
        {
            return Directory.Exists(path)
                ? Path.Combine(path, $"ConnectionLogs_{DateTime.Now:yyyyMMdd_HHmmss}.txt")
                : path;
        }
    }
}
