using ZENSATIA.Common;
using System.Collections.Generic;
using System.IO;

namespace Runtime
{
	public class SerialPortMapping
	{
		/// <summary>
		/// Display names are 1-based: /dev/ttyS0 is shown as "Port 1".
		/// </summary>
		public static List<string> GetSerialPortUserFriendlyNames()
		{
			List<uint> serialPortIdentifiers = GetAllSerialPortIdentifiers();
			List<string> listSerialPortNames = new List<string>();

			foreach (uint id in serialPortIdentifiers)
			{
				listSerialPortNames.Add("Port " + (id + 1));
			}
			return listSerialPortNames;
		}

        // There is a Representation/Mapping of Physical Serial Port Name (/dev/ttyS0) and UI representation (Port 1)
        // Therefore the compare function takes the the UI Port (1,2,3,..) and maps it to the Physical Port Name (/dev/ttyS0)
        public static string GetPhysicalSerialPortName(string userFriendlySerialPortName)
		{
			// This expects names like "Port 3" and parses after the first four characters, here "
			// 3". "Port 3" gives /dev/ttyS2. "Port 0" wraps the uint around.
			uint serialPortId = GetUserFriendlyPortId(userFriendlySerialPortName) - 1;
			return "/dev/ttyS" + serialPortId;
		}

		static List<uint> GetAllSerialPortIdentifiers() 
        {
			List<uint> ids = new List<uint>();
			string[] lines = Directory.GetFiles(AppPaths.DevPath);

			foreach (var line in lines)
			{
				// The id is parsed from the text after the 9 characters of "/dev/ttyS", so ids are
				// parsed only from names of a fixed form. Entries that do not parse are ignored.
				if (line.Contains("/dev/ttyS") && uint.TryParse(line.Substring(line.IndexOf("/dev/ttyS") + 9), out uint result))
				{
					ids.Add(result);
				}
			}
			return ids;
		}

		static uint GetUserFriendlyPortId(string port) 
        {
            var s = port;
            return uint.Parse(s.Substring(4));
        }
	}
}
