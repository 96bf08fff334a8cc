using System;
using System.Linq;

namespace EVRALIX.Project.Requirements
{
    #region Enum
    /// <summary>
    /// typ of requiremnet from life cycle perspective. defined enum RequirementTypes. If more types will needed add values and generate text table language resource for UI also!!
    /// </summary>
    public enum RequirementType
    {
        /// <summary>
        /// The numeric values are stored in binary project files as a byte, so new members must go
        /// at the end and existing ones must keep their values.
        /// </summary>
        EngineeringRequirement = 0,
        RegulationRequirement,
        CommitmentRequirement,
        AssuranceRequirement,
        HumanFactorsRequirement,
        Other
    }

    /// <summary>
    ///  extend class of normal enum and get an shortdiscription for UI with help of GetStringValue-function
    /// </summary>
    internal static class RequirementTypeExtensions
    {
        /// <summary>
        /// string short discription of enum
        /// </summary>
        /// <param name="a">enum</param>
        /// <returns>short discription of enum value</returns>
        public static string GetStringValue(this RequirementType a)
        {
            // Looks up the StringValue attribute on the enum field by its member name. A value
            // with no named member makes GetField return null, and this line then fails.
            EVRALIX.Enums.StringValueAttribute[] values = (EVRALIX.Enums.StringValueAttribute[])
                (typeof(RequirementType).GetField(a.ToString()).GetCustomAttributes(typeof(Enums.StringValueAttribute), 
                    true));
            if (values.Length > 0) {
                return values[0].StringValue;
            } else {
                // A member without the attribute yields an empty string. ParseRequirementType
                // cannot tell such members apart.
                return "";
            }
        }

    }
    #endregion


    #region class
    internal class RequirementTypeClass
    {
        /// <summary>
        /// get RequirementType enum value from short disription by compraing language to resource. 
        /// </summary>
        /// <param name="a">short discription</param>
        /// <returns>requirementType enmum value</returns>
        public static RequirementType ParseRequirementType(string a)
        {
            // The first member whose text matches wins, so duplicate attribute texts always
            // resolve to the earlier member.
            foreach (RequirementType req in Enum.GetValues(typeof(RequirementType))) {
                if (req.GetStringValue().Equals(a)) {
                    return req;
                }
            }

            // Any text that matches no member, including null, maps to the default type.
            return RequirementType.EngineeringRequirement;
        }
    }
    #endregion
} // of namespace
