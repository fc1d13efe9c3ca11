/*
 * Version string and optional feature names of the runtime; the features stay an IEnumerable, so a
 * lazy source is re-run on each enumeration.
 */
namespace Runtime.API.Data;

public class RuntimeInfo
{
   private readonly string _version;
   private readonly IEnumerable<string> _optionalFeatures;

   public RuntimeInfo(string version, IEnumerable<string> optionalFeatures)
   {
      _version = version;
      _optionalFeatures = optionalFeatures;
   }

   public string Version => _version;

   public IEnumerable<string> OptionalFeatures => _optionalFeatures;
}
