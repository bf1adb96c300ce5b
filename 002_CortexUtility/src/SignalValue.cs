/*
 * Tracks signal data in three 1000-entry arrays: cross counts, last threshold line and trend text,
 * plus CyIndex.
 */
namespace CortexUtility
{
    public class SignalValue
    {
        public int CyIndex;
        public int[] CrossCount;
        public double[] LastThresholdLine;
        public string[] Trend;

        public SignalValue()
        {
            CyIndex = 0;
            CrossCount = new int[1000];
            LastThresholdLine = new double[1000];
            Trend = new string[1000];
        }
    }
}
