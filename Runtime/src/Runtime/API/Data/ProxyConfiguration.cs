/*
 * Proxy settings for a connection, serialized with the discriminators "None", "SOCKS5" and "HTTP".
 * Each variant validates its own fields into a ConnectionConfiguration validation context. It adds
 * one failure per broken rule without stopping at the first, so a single call can report several
 * problems.
 */
using System.Text.Json.Serialization;
using FluentValidation;

namespace Runtime.API.Data;

[JsonDerivedType(typeof(None), "None")]
[JsonDerivedType(typeof(Socks5), "SOCKS5")]
[JsonDerivedType(typeof(Http), "HTTP")]
public abstract class ProxyConfiguration
{
   public abstract void Validate(ValidationContext<ConnectionConfiguration> context);

   public class Http : ProxyConfiguration
   {
      private readonly string _address;
      private readonly int _port;
      private readonly string _username;
      private readonly string _password;
      private readonly bool _isPasswordSet;

      /// <summary>
      /// Used by the JSON serializer, so IsPasswordSet round-trips as stored, independent of
      /// whether Password itself holds text.
      /// </summary>
      [JsonConstructor]
      public Http(string address, int port, string username, string password, bool isPasswordSet)
      {
         _address = address;
         _port = port;
         _username = username;
         _password = password;
         _isPasswordSet = isPasswordSet;
      }

      /// <summary>
      /// Derives IsPasswordSet from the password: null or "" gives false, and any other text gives
      /// true.
      /// </summary>
      public Http(string address, int port, string username, string password)
      {
         _address = address;
         _port = port;
         _username = username;
         _password = password;
         _isPasswordSet = !string.IsNullOrEmpty(password);
      }

      public string Address => _address;

      public int Port => _port;

      public string Username => _username;

      public string Password => _password;

      public bool IsPasswordSet => _isPasswordSet;

      public override void Validate(ValidationContext<ConnectionConfiguration> context)
      {
         if (string.IsNullOrEmpty(Address) || Address.Length > 1000)
         {
            context.AddFailure(Strings.Condition_InvalidServerAddress);
         }

         if (Port < 1 || Port > 65535)
         {
            context.AddFailure(Strings.Condition_InvalidProxyPort);
         }

         // Username and Password may be empty but not null, and each may be at most 1000
         // characters. An empty Address fails instead, because the address must hold text.
         if (Username is null || Username.Length > 1000)
         {
            context.AddFailure(Strings.Condition_InvalidUsername);
         }

         if (Password is null || Password.Length > 1000)
         {
            context.AddFailure(Strings.Condition_InvalidPassword);
         }
      }
   }

   public class None : ProxyConfiguration
   {
      public override void Validate(ValidationContext<ConnectionConfiguration> context) { }
   }

   public class Socks5 : ProxyConfiguration
   {
      private readonly string _address;
      private readonly int _port;

      public Socks5(string address, int port)
      {
         _address = address;
         _port = port;
      }

      public string Address => _address;

      public int Port => _port;

      /// <summary>
      /// Uses the same address and port rules as Http: port 0 or 70000 fails, while 1080 passes.
      /// There are no credentials to check.
      /// </summary>
      public override void Validate(ValidationContext<ConnectionConfiguration> context)
      {
         if (string.IsNullOrEmpty(Address) || Address.Length > 1000)
         {
            context.AddFailure(Strings.Condition_InvalidServerAddress);
         }

         if (Port < 1 || Port > 65535)
         {
            context.AddFailure(Strings.Condition_InvalidProxyPort);
         }
      }
   }
}
