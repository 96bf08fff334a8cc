/*
 * Maps strings back to ProcedureLevel and InputType members by checking every member's string
 * value in declaration order, with a fixed default when nothing matches; GetStringValue reads that
 * string from a StringValueAttribute on the enum field.
 */
using System;
using EVRALIX.Enums;
using JetBrains.Annotations;

namespace EVRALIX.Project.Diagnostics
{
  class ProcedureLevelClass
  {
    public static ProcedureLevel FromStringValue([NotNull] string value)
    {
      foreach (ProcedureLevel pl in Enum.GetValues(typeof(ProcedureLevel)))
      {
        if (value == pl.GetStringValue())
          return pl;
      }
      // An unmatched string yields Level1 rather than an exception.
      return ProcedureLevel.Level1;
    }
  }

  static class InputTypeExtensions
  {
    [NotNull]
    public static string GetStringValue([NotNull] this InputType type)
    {
      // Looks up the enum field named after the member and reads its StringValueAttribute; a
      // member without one gives an empty string.
      StringValueAttribute[] attribute = (StringValueAttribute[])type.GetType().GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
      return attribute.Length > 0 ? attribute[0].StringValue : string.Empty;
    }
  }

  class InputTypeClass
  {
    [NotNull]
    public static InputType FromStringValue([NotNull] string value)
    {
      foreach (InputType inputType in Enum.GetValues(typeof( InputType )))
      {
        if (inputType.GetStringValue() == value)
          return inputType;
        }
      // Unmatched strings fall back to Collection.
      return InputType.Collection;
    }
  }
}
