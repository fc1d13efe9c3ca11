/*
 * Asks the given strategy to find an IP starting from startIP, and returns true only when it
 * reports IPFound. An Error result is logged with the address, the token and the error code the
 * strategy returned. Any other result, or any exception thrown during the lookup or the logging,
 * is swallowed and yields false.
 */
using System;
using System.Linq;
using System.Net;
using Runtime;
using Serilog;

internal sealed class FreeIpChecker : IFreeIPChecker
{
    public bool ExistsIP(
      IPAddress startIP,
      string token,
      IPAddress subnetMask,
      IFindIPStrategy strategy)
    {
        bool returnValue = false;
        try
        {
            int num;
            byte[] data;
            FindIPResultCode findIpResultCode = strategy.FindIP(startIP, out num, out data);
            if (findIpResultCode == FindIPResultCode.IPFound)
            {
                returnValue = true;
            }
            else if (findIpResultCode == FindIPResultCode.Error)
            {
                Serilog.ILogger logger = Log.Logger;
                string str1 = "RuntimeServiceClient initialization Failed(";
                string? str2 = startIP?.ToString();
                string token1 = token;
                string str3 = ") errorCode=";
                string str4 = num.ToString();
                string?[] items = new string?[6]
                {
          str1,
          str2,
          ").  Token=",
          token1,
          null,
          null
                };
                // Slots 4 and 5 finish the message after the token. string.Concat treats a null
                // address in slot 1 as an empty string.
                items[4] = str3;
                items[5] = str4;
                logger.Error(string.Concat(items));
            }
        }
        catch (Exception)
        {
        }
        return returnValue;
    }
}
