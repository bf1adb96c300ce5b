/*
 * Holds the settings tree that XmlSerializer reads and writes, with root element AppSettings and
 * no namespace; AppSettings wraps a single StrategySettings.
 */
using System;
using System.Xml.Serialization;

namespace quarovel
{
    [XmlRoot("AppSettings", Namespace = "", IsNullable = false)]
    public class AppSettings
    {
       public StrategySettings StrategySettings = new StrategySettings();      
    }

    /// <summary>
    ///  StrategySettings being used in AppSettings class
    /// </summary>
    [Serializable]
    public class StrategySettings
    {
        /// <summary>
        /// Has no initializer, so Cost is null until it is set or loaded.
        /// </summary>
        public SerializableDictionary<string, decimal> Cost;
        /// <summary>
        /// Month defaults come from the clock at construction; stored values, when present, replace
        /// them on deserialization.
        /// </summary>
        public DateTime CurrentMonth = DateTime.Now;
        public DateTime NearMonth = DateTime.Now.AddMonths(1);
        public DateTime FarMonth = DateTime.Now.AddMonths(2);
        /// <summary>
        /// Layout strings in the "name,visible,width|" format of SaveColumnLayout; empty means no
        /// saved layout.
        /// </summary>
        public string MarketWatchColumns =string.Empty;
        public string StrategyWatchColumns=string.Empty;
        public string StrategyReportColumns= string.Empty;
        public string TradeDisplayColumns= string.Empty;
        public string PendingOrdersColumns= string.Empty;
        public string CompleteOrdersColumns= string.Empty;
        public string NetPositionColumns= string.Empty;
        public bool ShowHideMtmWindow=false;
        public bool ShowHideIndexBox=false;
    }
}
