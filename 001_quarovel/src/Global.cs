using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using CortexUtility;

namespace quarovel
{
    public static class Global
    {
        public static string Appname = "quarovel";
        public static string HeaderText = "quarovel";

        /// <summary>
        /// The first contract of each product id, per exchange; the keys exist from the start.
        /// </summary>
        public static Dictionary<EXCHANGE, Dictionary<int, StContract>> Products = new Dictionary<EXCHANGE, Dictionary<int, StContract>>
        {
            { EXCHANGE.NSECUR, new Dictionary<int, StContract>() },
            { EXCHANGE.BSEFO, new Dictionary<int, StContract>() },
            { EXCHANGE.BSECUR, new Dictionary<int, StContract>() }
        };

        /// <summary>
        /// A missing file leaves the settings as they are.
        /// </summary>
        public static void XmlRead(ref AppSettings appSettings, string fileName)
        {
            if (!File.Exists(fileName)) return;
            using (var reader = new StreamReader(fileName))
                appSettings = (AppSettings)new XmlSerializer(typeof(AppSettings)).Deserialize(reader);
        }

        public static void XmlWrite(AppSettings appSettings, string fileName)
        {
            using (var writer = new StreamWriter(fileName))
                new XmlSerializer(typeof(AppSettings)).Serialize(writer, appSettings);
        }
    }

    public static class IndexSettings
    {
        public static List<string> SelectIndexList = new List<string>();
    }

    public static class MelvetorUtility
    {
        public static int Lcm(int a, int b)
        {
            int x = a, y = b;
            while (y != 0)
            {
                var t = x % y;
                x = y;
                y = t;
            }
            return x == 0 ? 0 : a / x * b;
        }
    }
}
