/*
 * Says whether limits are Defined (0), Referenced (1) or PdelCriteria (2).
 */
namespace EVRALIX.Project.Tests.Results
{
   enum LimitsType
   {
      Defined,
      Referenced,
        PdelCriteria
    }
}
