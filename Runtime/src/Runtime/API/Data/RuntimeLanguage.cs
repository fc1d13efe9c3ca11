/*
 * Names the nine languages the runtime accepts and checks a name against them; constructing a
 * RuntimeLanguage does not call that check.
 */
namespace Runtime.API.Data;

public class RuntimeLanguage
{
   public static readonly string CHINESE = "Chinese";
   public static readonly string FRENCH = "French";
   public static readonly string GERMAN = "German";
   public static readonly string ENGLISH = "English";
   public static readonly string ITALIAN = "Italian";
   public static readonly string JAPANESE = "Japanese";
   public static readonly string KOREAN = "Korean";
   public static readonly string PORTUGUESE = "Portuguese";
   public static readonly string SPANISH = "Spanish";
   private static IReadOnlySet<string> _supportedLanguages = new HashSet<string>
   {
      CHINESE,
      FRENCH,
      GERMAN,
      ENGLISH,
      ITALIAN,
      JAPANESE,
      KOREAN,
      PORTUGUESE,
      SPANISH
   };
   private readonly string _language;

   public RuntimeLanguage(string language)
   {
      _language = language;
   }

   public string Language => _language;

   /// <summary>
   /// Uses the HashSet's default ordinal comparer, so the match is exact and case-sensitive:
   /// "German" passes, while "german" and null return false.
   /// </summary>
   public static bool IsSupported(string language)
   {
      return _supportedLanguages.Contains(language);
   }
}
