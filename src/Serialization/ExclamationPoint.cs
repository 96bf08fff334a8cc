namespace EVRALIX.Serialization
{
    /// <summary>The end-of-record mark: written after its tag, it adds no bytes.</summary>
    public sealed class ExclamationPoint
    {
        public static readonly ExclamationPoint ExpectedEOA = new ExclamationPoint();
        private ExclamationPoint() { }
    }
}
