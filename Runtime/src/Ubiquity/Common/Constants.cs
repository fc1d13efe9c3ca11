/*
 * Length limits and an email validation period in minutes, shared within the assembly.
 */
namespace Ubiquity.Common;

internal class Constants
{
    public const int DomainNameMaxLength = 60;
    public const int PasswordMaxLength = 32;
    public const int DirectoryItemNameMaxLength = 90;
    public const int EmailValidationTimePeriodMinutes = 60;
}
