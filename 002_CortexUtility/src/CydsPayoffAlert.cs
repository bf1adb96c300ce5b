using System;
namespace CortexUtility
{
    /// <summary>
    /// Value type, so assigning or passing an alert copies it, and changing the copy leaves the
    /// original as it was. CyEnabled is a string, so any check against it is a text comparison.
    /// </summary>
    public struct CydsPayoffAlert
    {
        /// <summary>
        /// Holds the name of the alert
        /// </summary>
        public string CyAlertName;
        /// <summary>
        /// Value at which the alert is raised
        /// </summary>
        public double CyAlertValue;
        /// <summary>
        /// String that represents the alert
        /// </summary>
        public string CyAlertCondition;
        /// <summary>
        /// Used to either enable or disbale the alert
        /// </summary>
        public string CyEnabled;
    }
    /// <summary>
    /// /CydsPayoff structure for holding Indicator and weight for signal strategy
    /// </summary>
    public struct CydsSignalStrategy
    {
        /// <summary>
        /// Name of the indicator that is to be used for the calculation of signal
        /// </summary>
        public string CyIndicatorName;
        /// <summary>
        /// Weightage for the indicator in the final calulation
        /// </summary>
        public double CyStrategyWeight;
        /// <summary>
        /// Signal Strategy that will be used for the calculation of signal
        /// </summary>
        public string CyIndincatorSignal;
    }
    /// <summary>
    /// Multicast group, local interface and port kept as one value; the strings are not parsed or
    /// checked here, and MulticastPort is an int with no range limit.
    /// </summary>
    public struct RuntimeVariables
    {
        public string MulticastIp;
        public string MulticastLocalIp;
        public int MulticastPort;
    }
    /// <summary>
    /// Numbering starts at 1, so default(NetworkMode) is 0 and matches neither member.
    /// </summary>
    public enum NetworkMode { Multicast = 1, Tcp = 2 };
}
