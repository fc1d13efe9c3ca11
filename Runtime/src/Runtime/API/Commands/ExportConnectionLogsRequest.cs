/*
 * Holds an export's date range as two fixed bounds, offsets included, readable only through From
 * and To.
 */
namespace Runtime.API.Commands
{
    public class ExportConnectionLogsRequest
    {
        private readonly DateTimeOffset _from;
        private readonly DateTimeOffset _to;

        public ExportConnectionLogsRequest(DateTimeOffset from, DateTimeOffset to)
        {
            _from = from;
            _to = to;
        }

        public DateTimeOffset From => _from;

        public DateTimeOffset To => _to;
    }
}
