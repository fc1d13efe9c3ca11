/*
 * Port choice for a connection, serialized polymorphically with the discriminators "Auto" and
 * "Forced"; each variant validates itself into the FluentValidation context of a
 * ConnectionConfiguration.
 */
using System.Text.Json.Serialization;
using FluentValidation;

namespace Runtime.API.Data;

[JsonDerivedType(typeof(Auto), "Auto")]
[JsonDerivedType(typeof(Forced), "Forced")]
public interface IPortConfiguration
{
   void Validate(ValidationContext<ConnectionConfiguration> context);

   public class Auto : IPortConfiguration
   {
      public void Validate(ValidationContext<ConnectionConfiguration> context) { }
   }

   public class Forced : IPortConfiguration
   {
      private readonly int? _port;

      public Forced(int? port)
      {
         _port = port;
      }

      public int? Port => _port;

      public void Validate(ValidationContext<ConnectionConfiguration> context)
      {
         // Both checks run. A null Port adds PortRequired and then, since null matches no case,
         // InvalidPort as well. A value of 8080 adds only InvalidPort, while 80, 443 and 5935
         // pass.
         if (!Port.HasValue)
         {
            context.AddFailure(Strings.Condition_PortRequired);
         }

         switch (Port)
         {
            case 80:
            case 443:
            case 5935:
               break;
            default:
               context.AddFailure(Strings.Condition_InvalidPort);
               break;
         }
      }
   }
}
