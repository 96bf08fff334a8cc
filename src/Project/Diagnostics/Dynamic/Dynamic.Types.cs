/*
 * Models the state of a diagnostic sequence simulation as plain data holders. DiagSeqSim bundles
 * an InferenceEngine, a WeightingEngine, a usage type and a status. ExpressEntity, ExpressHierID
 * and ResourceFunc form an inheritance chain of integer identifiers whose parameterless
 * constructors take default values from ResourceArrays. InferenceEngine keeps sorted integer lists
 * of proven and suspected functions and failure modes. WeightingEngine holds WeightEntry records,
 * and TryGetWeight reads one entry's final weight back into a caller's variable.
 */
namespace EVRALIX.Project.Diagnostics.Dynamic
{
    using System;
    using System.Collections.Generic;


    /// <summary>
    /// Neither engine is created here, so both stay null until a caller assigns them.
    /// </summary>
    internal class DiagSeqSim
    {
        public InferenceEngine InferenceEngine { get; set; }
        public WeightingEngine WeightingEngine { get; set; }
        public EVRALIX.Project.Diagnostics.Dynamic.Enums.UsageType UsageType { get; set; }
        public EVRALIX.Project.Diagnostics.Dynamic.Enums.SimStatus Status { get; set; }
    }

    internal class DiagStudyWeight
    {
        public String Abbrivation { get; set; }

        public EVRALIX.Project.Diagnostics.Dynamic.Enums.WeightType WeightType { get; set; }

        public EVRALIX.Project.Diagnostics.Dynamic.Enums.DomainType DomainType { get; set; }
    }

    /// <summary>
    /// A parameterless construction takes its ID from ResourceArrays element 1, and the copy
    /// constructor copies only ID.
    /// </summary>
    internal class ExpressEntity
    {
        public Int32 ID { get; set; }

        public ExpressEntity()
        {
            this.ID = ResourceArrays.GetInt32Element(1);
        }
        public ExpressEntity(ExpressEntity source)
        {
            this.ID = source.ID;
        }

        public ExpressEntity(Int32 id)
        {
            this.ID = id;
        }
    }
    
    internal class ExpressHierID : ExpressEntity
    {
        
        /// <summary>
        /// HierID and DataID have private setters, so whichever constructor ran fixes them; the
        /// copy constructor copies ID through the base before copying both.
        /// </summary>
        public Int32 HierID { get; private set; }

        public Int32 DataID { get; private set; }

        public ExpressHierID()
        {
            this.HierID = ResourceArrays.GetInt32Element(1);
            this.DataID = ResourceArrays.GetInt32Element(1);
        }
        public ExpressHierID(ExpressHierID source) : base(source)
        {
            this.DataID = source.DataID;
            this.HierID = source.HierID;
        }

        public ExpressHierID(Int32 id, Int32 hierID, Int32 dataID) : base(id)
        {
            this.HierID = hierID;
            this.DataID = dataID;
        }
    }
    internal class InferenceEngine
    {
        public bool IsTrackingSuspects { get; set; }

        /// <summary>
        /// Derived on each read, so it follows the list's size: true only while FunctionsProven
        /// holds more entries than the value read from element 1.
        /// </summary>
        public bool IsTrackingProvenFunctions
        {
            get
            {
                return (this.FunctionsProven.Count > ResourceArrays.GetInt32Element(1));
            }
        }

        public bool IncludeTestsForNonSuspFuncs { get; set; }

        public EVRALIX.Collections.SortedIntList FunctionsProven { get; private set; }

        public EVRALIX.Collections.SortedIntList FunctionsSuspected { get; private set; }

        public EVRALIX.Collections.SortedIntList FailureModesProven { get; private set; }

        public EVRALIX.Collections.SortedIntList FailureModesSuspected { get; private set; }

        /// <summary>
        /// All four lists are created here, so none is null after construction; both flags are true
        /// only when element 1 is nonzero.
        /// </summary>
        public InferenceEngine()
        {
            this.IsTrackingSuspects = ResourceArrays.GetInt32Element(1) != 0;
            this.FailureModesProven = new EVRALIX.Collections.SortedIntList();
            this.FunctionsSuspected = new EVRALIX.Collections.SortedIntList();
            this.FunctionsProven = new EVRALIX.Collections.SortedIntList();
            this.IncludeTestsForNonSuspFuncs = ResourceArrays.GetInt32Element(1) != 0;
            this.FailureModesSuspected = new EVRALIX.Collections.SortedIntList();
        }

        public void ProcessFunctions(ProjectData data)
        {
        }
    }
    internal class ResourceFunc : ExpressHierID
    {
        
        public Int32 FunctionID { get; private set; }

        public Int32 ItemID { get; private set; }

        public Int32 ObjectID { get; private set; }

        public Boolean Used { get; set; }

        /// <summary>
        /// The base constructors run first, so ID, HierID and DataID also get their ResourceArrays
        /// defaults; of the members set here, only Used can change afterwards.
        /// </summary>
        public ResourceFunc()
        {
            this.FunctionID = ResourceArrays.GetInt32Element(1);
            this.ItemID = ResourceArrays.GetInt32Element(1);
            this.ObjectID = ResourceArrays.GetInt32Element(1);
            this.Used = ResourceArrays.GetInt32Element(1) != 0;
        }
    }

    internal class WeightingEngine
    {
        public EVRALIX.Project.Diagnostics.Dynamic.Enums.WeightingType WeightType
        {
            get;
            set;
        }

        public List<WeightingEngine.WeightEntry> Weightings
        {
            get; 
            set;
        }

        public WeightingEngine()
        {
            Weightings = new List<WeightingEngine.WeightEntry>();
        }

        /// <summary>
        /// Looks up by position in Weightings, not by the WeightEntry.Index field, and writes
        /// weight only on the success path, so every other path leaves the caller's value
        /// untouched.
        /// </summary>
        public bool TryGetWeight(ref double weight, int index)
        {
            double current = weight;
            // An incoming weight exactly equal (==) to the double from element 6 skips the lookup
            // and gets the element 1 result.
            double unset = ResourceArrays.GetDoubleElement(6);

            if (current != unset)
            {
                int count = Weightings.Count;

                if (count != 0)
                {
                    // The index must lie from the element 1 value up to Count minus the element 0
                    // value, inclusive; anything outside returns the element 1 result.
                    if (index < ResourceArrays.GetInt32Element(1))
                    {
                        return ResourceArrays.GetInt32Element(1) != 0;
                    }
                    if (index > (this.Weightings.Count - ResourceArrays.GetInt32Element(0)))
                    {
                        return ResourceArrays.GetInt32Element(1) != 0;
                    }
                    weight = Weightings[index].FinalWeight;
                    return ResourceArrays.GetInt32Element(0) != 0;
                }
            }
            return ResourceArrays.GetInt32Element(1) != 0;
        }

        /// <summary>
        /// Being a struct, an entry read from Weightings is a copy, and setting a property straight
        /// on Weightings[i] does not compile.
        /// </summary>
        public struct WeightEntry
        {
            private double baseWeight;
            private double adjustedWeight;
            private double finalWeight;
            private int index;

            public double BaseWeight
            {
                get
                {
                    return this.baseWeight;
                }
                set
                {
                    this.baseWeight = value;
                }
            }

            public double AdjustedWeight
            {
                get
                {
                    return this.adjustedWeight;
                }
                set
                {
                    this.adjustedWeight = value;
                }
            }

            public double FinalWeight
            {
                get
                {
                    return this.finalWeight;
                }
                set
                {
                    this.finalWeight = value;
                }
            }

            public int Index
            {
                get
                {
                    return this.index;
                }
                set
                {
                    this.index = value;
                }
            }

            public WeightEntry(double baseWeight, double adjustedWeight, double finalWeight, int index)
                : this()
            {
                this.BaseWeight = baseWeight;
                this.AdjustedWeight = adjustedWeight;
                this.FinalWeight = finalWeight;
                this.Index = index;
            }
        }
    }
}
