/*
 * Maps InstructionType values to and from the text of their StringValueAttribute by reflection;
 * FromStringValue compares sValue against GetStringValue of each enum value in turn and returns
 * the first match.
 */
namespace EVRALIX.Project.Instructions
{
  using System;

  internal static class InstructionTypeExtensions
  {
    public static string GetStringValue(this InstructionType value)
    {
      var enums = value.GetType()
                       .GetField(value.ToString())
                       .GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);
      // A value without the attribute yields an empty string.
      return (enums.Length < 1) ? String.Empty : ((EVRALIX.Enums.StringValueAttribute)enums[0]).StringValue;
    }
  }

  internal class InstructionTypeClass
  {
    public static InstructionType FromStringValue(string sValue)
    {
      foreach (InstructionType type in System.Enum.GetValues(typeof(InstructionType)))
      {
        if (type.GetStringValue().Equals(sValue))
        {
          return type;
        }
      }
      // With no match the enum's zero value is returned.
      return default(InstructionType);
    }
  }
}
