/*
 * Server choice for a connection, serialized with the discriminators "Public" and "Private"; only
 * the private variant carries an address and has checks.
 */
using System.Text.Json.Serialization;
using FluentValidation;

namespace Runtime.API.Data;

[JsonDerivedType(typeof(Public), "Public")]
[JsonDerivedType(typeof(Private), "Private")]
public interface IServerConfiguration
{
   void Validate(ValidationContext<ConnectionConfiguration> context);

   public class Private : IServerConfiguration
   {
      private readonly string _serverAddress;

      public Private(string serverAddress)
      {
         _serverAddress = serverAddress;
      }

      public string ServerAddress => _serverAddress;

      public void Validate(ValidationContext<ConnectionConfiguration> context)
      {
         // An address must be non-null, non-empty and at most 1000 characters; its format is not
         // checked.
         if (string.IsNullOrEmpty(ServerAddress) || ServerAddress.Length > 1000)
         {
            context.AddFailure(Strings.Condition_InvalidServerAddress);
         }
      }
   }

   public class Public : IServerConfiguration
   {
      /// <summary>
      /// Keeps this instance when the other side is also Public and otherwise takes the other, so a
      /// Private address replaces it without validation.
      /// </summary>
      public IServerConfiguration Patch(IServerConfiguration other)
      {
         if (other is Public)
         {
            return this;
         }

         return other;
      }

      public void Validate(ValidationContext<ConnectionConfiguration> context) { }
   }
}
