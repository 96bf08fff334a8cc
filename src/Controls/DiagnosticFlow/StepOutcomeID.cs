/*
 * Packs a step and one of its outcomes into a single 64-bit key, with the outcome number in the
 * upper 32 bits and the step's ID below it.
 */
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Controls.DiagnosticFlow
{
    public class StepOutcomeID
    {
        public AbstractStep Step { get; set; }
        public int OutcomeID { get; set; }
        public long CheckID
        {
            get
            {
                if (this.Step == null)
                {
                    return ((long)this.OutcomeID) << 32;
                }
                else
                {
                    // For OutcomeID 2 and step ID 5 this gives 0x0000000200000005; with no step,
                    // the low half stays zero.
                    return (((long)this.OutcomeID) << 32) | ((long)this.Step.ID);
                }
            }
        }

        public StepOutcomeID(AbstractStep step, int outcomeId)
        {
            this.Step = step;
            this.OutcomeID = outcomeId;
        }

    }
}
