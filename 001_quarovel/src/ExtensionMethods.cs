using System;
using System.Windows.Forms;
using System.Reflection;
using System.Linq;

namespace quarovel
{
    /// <summary>
    /// optimize datagridview repaint
    /// column width and visible save and load custom defined functions
    /// </summary>
    public static class ExtensionMethods
    {
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            // DoubleBuffered is a protected property of Control, so it is reached by reflection
            // with NonPublic instance binding flags.
            Type dgvType = dgv.GetType();
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered",
                 BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, setting, null);
        }

        public static void SaveColumnLayout(this DataGridView dgv,AppSettings appSettings)
        {
            // Each column adds its name, visibility and width with a trailing bar, e.g. a visible
            // column Ltp of width 80 gives "Ltp,True,80|".
            string columnLayout = dgv.Columns.Cast<DataGridViewColumn>().Aggregate("", (current, gridColumn) => current + (gridColumn.Name + "," + gridColumn.Visible + "," + gridColumn.Width + "|"));

            // A grid whose name matches no case has its layout dropped, yet the settings file is
            // still written.
            switch (dgv.Name)
            {
                case "logicsetDataGridView":
                    appSettings.StrategySettings.StrategyWatchColumns= columnLayout;
                    break;
                case "strategyWiseReportDataGridView":
                    appSettings.StrategySettings.StrategyReportColumns = columnLayout;
                    break;
                case "marketWatchDataGridView":
                    appSettings.StrategySettings.MarketWatchColumns = columnLayout;
                    break;
                case "tradeDisplayDataGridView":
                    appSettings.StrategySettings.TradeDisplayColumns = columnLayout;
                    break;
                case "pendingOrdersDatagridview":
                   appSettings.StrategySettings.PendingOrdersColumns = columnLayout;
                    break;
                case "completeOrdersDatagridview":
                   appSettings.StrategySettings.CompleteOrdersColumns = columnLayout;
                    break;
                case "instrumentWiseReportDataGridView":
                   appSettings.StrategySettings.NetPositionColumns = columnLayout;
                    break;
            }

            // Every save rewrites the entire settings file, including the other grids' layouts
            // held in appSettings.
            Global.XmlWrite(appSettings, Application.StartupPath + @"\Res\usersettings.xml");
        }

        public static void LoadColumnLayout(this DataGridView dgv,AppSettings appSettings)
        {
           // For an unmatched grid name this stays empty, so the loop below finds nothing to
           // apply.
           var columnData = string.Empty;
            switch (dgv.Name)
            {
                case "logicsetDataGridView":
                    columnData = appSettings.StrategySettings.StrategyWatchColumns;
                    break;
                case "strategyWiseReportDataGridView":
                   columnData = appSettings.StrategySettings.StrategyReportColumns;
                    break;
                case "marketWatchDataGridView":
                    columnData = appSettings.StrategySettings.MarketWatchColumns;
                    break;
                case "tradeDisplayDataGridView":
                    columnData = appSettings.StrategySettings.TradeDisplayColumns;
                    break;
                case "pendingOrdersDatagridview":
                    columnData = appSettings.StrategySettings.PendingOrdersColumns;
                    break;
                case "completeOrdersDatagridview":
                    columnData = appSettings.StrategySettings.CompleteOrdersColumns;
                    break;
                case "instrumentWiseReportDataGridView":
                    columnData = appSettings.StrategySettings.NetPositionColumns;
                    break;
            }

            // The trailing bar leaves an empty last element, which the length check skips.
            var columns = columnData.Split('|');

            foreach (var s in columns)
            {
                if (s.Length > 0)
                {
                    var info = s.Split(',');
                    // Entries with fewer than three parts, or naming a column the grid no longer
                    // has, are ignored. Columns are looked up by name, so their order may differ
                    // from when they were saved.
                    if (info.Length > 2 && dgv.Columns.Contains(info[0]))
                    {
                        // Values come back in the form SaveColumnLayout wrote them, "True" or
                        // "False" and an integer width; other text makes these conversions throw.
                        dgv.Columns[info[0]].Visible = Convert.ToBoolean(info[1]);
                        dgv.Columns[info[0]].Width = Convert.ToInt32(info[2]);
                    }
                }
            }
        }
    }
}
