/*
 * Defines three mutable structs whose public fields carry an index row, a news row and an alert
 * entry. Being value types, they are copied whole on assignment or when passed without ref, so a
 * change to a copy leaves the original unchanged.
 */
using System;

namespace CortexUtility
{
    /// <summary>
    /// A default instance holds null strings, zero integers and Color.Empty, not empty text.
    /// </summary>
    public struct CydsIndexContent
    {
        public Int32 CyDisplayIndex;
        public string CyExchangeName;
        public string CyValue;
        public string CyValueChange;
        public string CyValuePerChange;
        public string CyDate;
        public string CyIndexSymbol;
        public System.Drawing.Color CyColor;
        public Int32 CyKey;
    }

    public struct CydsNewsContent
    {
        public Int32 CyDisplayIndex;
        public string CySymbol;
        public string CyCompanyName;
        public string CyDate;
        public string CySource;
        public string CyNewsContent;
        public string CyHyperlink;
        public System.Drawing.Color CyColorNews;

    }

    public struct CydsGeneralAlert
    {
        public int CyKey;
        public string CyContractName;
        public AlertType CyAlertType;
        public AlertCondition CyAlertCond;
        public double CyAlertValue;
    }
}
