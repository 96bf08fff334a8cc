/*
 * Defines internal enums used by the dynamic diagnostics code, all with explicit numeric values
 * and no string attributes. Most are plain numbered sequences. ChosenStatus and SuspStatus are
 * sbyte-backed, DomainType uses sparse values, and ProvStatus and UsageType are built from
 * single-bit values, though only UsageType is marked [Flags].
 */
using System;

namespace EVRALIX.Project.Diagnostics.Dynamic.Enums
{
    internal enum BestMethod : int
    {
        MethodOne = 0,
        MethodTwo = 1,
        MethodThree = 2,
        MethodFour = 3,
        MethodFive = 4,
        MethodSix = 5,
        MethodSeven = 6,
        MethodEight = 7,
    }

    /// <summary>
    /// Sbyte-backed. Apart from Unchosen (0), every member is negative, from -1 to -10.
    /// </summary>
    internal enum ChosenStatus : sbyte
    {
        Unchosen = 0,
        ChosenMinusOne = -1,
        ChosenMinusTwo = -2,
        ChosenMinusThree = -3,
        ChosenMinusFour = -4,
        ChosenMinusFive = -5,
        ChosenMinusSix = -6,
        ChosenMinusSeven = -7,
        ChosenMinusEight = -8,
        ChosenMinusNine = -9,
        ChosenMinusTen = -10,
    }

    internal enum DiagStudyScope : int
    {
        Unscoped = 0,
        LocalScope = 1,
        RegionalScope = 2,
        SystemScope = 3,
        ExtendedScope = 4,
        GlobalScope = 5,
    }

    /// <summary>
    /// Values are sparse (1, 10, 20, 30 to 32, then groups from 100 to 400), so code cannot step
    /// through members by adding 1.
    /// </summary>
    internal enum DomainType : int
    {
        Undefined = 0,
        Primary = 1,
        Secondary = 10,
        Tertiary = 20,
        Quaternary = 30,
        QuaternaryAlt = 31,
        QuaternaryExtra = 32,
        Domain100 = 100,
        Domain101 = 101,
        Domain102 = 102,
        Domain103 = 103,
        Domain120 = 120,
        Domain121 = 121,
        Domain122 = 122,
        Domain123 = 123,
        Domain200 = 200,
        Domain201 = 201,
        Domain202 = 202,
        Domain203 = 203,
        Domain220 = 220,
        Domain221 = 221,
        Domain222 = 222,
        Domain223 = 223,
        Domain300 = 300,
        Domain400 = 400,
    }

    internal enum OutcomeType : int
    {
        OutcomeNone = 0,
        OutcomeOne = 1,
        OutcomeTwo = 2,
    }

    /// <summary>
    /// Not marked [Flags], yet the first members are single bits and the mixed ones are unions of
    /// them. ProvMixedSix is 2|4, ProvMixedSixtyFive is 64|1, ProvMixedOneFortySet is 128|8|4 =
    /// 140, ProvMixedOneFortyTwo adds 2 for 142, and ProvMixedTwoOhOneSet is 128|64|8|1 = 201.
    /// Unnamed unions print as plain numbers.
    /// </summary>
    internal enum ProvStatus : int
    {
        ProvNone = 0,
        ProvBitOne = 1,
        ProvBitTwo = 2,
        ProvBitFour = 4,
        ProvBitEight = 8,
        ProvBitSixteen = 16,
        ProvBitThirtyTwo = 32,
        ProvBitSixtyFour = 64,
        ProvBitOneTwentyEight = 128,
        ProvMixedSix = 6,
        ProvMixedTwoOhOneSet = 201,
        ProvMixedSixtyFive = 65,
        ProvMixedOneFortySet = 140,
        ProvMixedOneFortyTwo = 142,
    }

    internal enum SimStatus : int
    {
        SimIdle = 0,
        SimRunning = 1,
        SimComplete = 2,
    }

    /// <summary>
    /// Sbyte-backed with values 0 to 6.
    /// </summary>
    internal enum SuspStatus : sbyte
    {
        SuspectNone = 0,
        SuspectOne = 1,
        SuspectTwo = 2,
        SuspectThree = 3,
        SuspectFour = 4,
        SuspectFive = 5,
        SuspectSix = 6,
    }

    internal enum TestTopoType : int
    {
        TopoNone = 0,
        TopoSerial = 1,
        TopoParallel = 2,
    }

    internal enum TestUsageType : int
    {
        UsageNone = 0,
        UsageOne = 1,
        UsageTwo = 2,
        UsageThree = 3,
        UsageFour = 4,
    }

    /// <summary>
    /// Marked [Flags], so values combine. For example, UsageFlagOne | UsageFlagFour is 5 and prints
    /// as both names; UsageFlagNone (0) is the empty set.
    /// </summary>
    [Flags]
    internal enum UsageType : int
    {
        UsageFlagNone = 0,
        UsageFlagOne = 1,
        UsageFlagTwo = 2,
        UsageFlagFour = 4,
        UsageFlagEight = 8,
        UsageFlagSixteen = 16,
        UsageFlagThirtyTwo = 32,
    }

    internal enum WeightType : int
    {
        WeightNone = 0,
        WeightOne = 1,
        WeightTwo = 2,
        WeightThree = 3,
        WeightFour = 4,
        WeightFive = 5,
        WeightSix = 6,
        WeightSeven = 7,
        WeightEight = 8,
    }

    internal enum WeightingType : int
    {
        WeightingNone = 0,
        WeightingOne = 1,
        WeightingTwo = 2,
    }
}
