/*
 * Turns market broadcast ticks into derived data: price-change colours for the five depth levels,
 * per-instrument one-minute OHLC bars, option implied volatility and greeks, and optional SQLite
 * market-info rows. update_ohlc_datastructure builds a key from exchange and token and passes the
 * tick to cyf_update_timeDependent_struct. That method keeps bars in the shared one-minute
 * dictionary, inserts a market-info row on an instrument's first tick, updates the row each time a
 * bar closes, and reports each closed bar to the parent receiver. update_option_calculations reads
 * the option and its underlying from the shared latest-broadcast dictionary and writes the
 * computed greeks back into it.
 */
using System;
using System.Collections.Generic;
using CortexUtility;
using System.Data;
using System.Data.SQLite;

namespace DataReceiver
{
    internal class BroadcastUtility
    {
        /// <summary>
        /// Receiver that is notified through OnOhlcUpdate each time a bar closes.
        /// </summary>
        private readonly BroadcastReceiver _cygvParent;
        /// <summary>
        /// Latest broadcast per hashed exchange/token key, shared with the caller; the option
        /// calculation reads the underlying's price and the option's contract details from here.
        /// </summary>
        private readonly Dictionary<int, StBcastData> _cygvLatestBcastdata;
        /// <summary>
        /// Reference point for contract Expiry, which is treated as seconds counted from this
        /// moment.
        /// </summary>
        private DateTime _cygvNseBasetime = new DateTime(1980, 1, 1, 0, 0, 0);
        /// <summary>
        /// Contracts by exchange and then by hashed key; used only to fill the text columns of the
        /// market-info table.
        /// </summary>
        private readonly Dictionary<EXCHANGE, Dictionary<int, StContract>> _cygvNsecontracts;
        private readonly Logger _cygvLogger;
        /// <summary>
        /// One-minute bars per hashed key, shared with the caller and filled by
        /// update_ohlc_datastructure.
        /// </summary>
        private readonly Dictionary<int, StOhlc> _cygvOneMinuteOhlc;
        /// <summary>
        /// When false, the OHLC code skips every database insert and update.
        /// </summary>
        private readonly bool _cygvAccessDatabase;
        public BroadcastUtility(BroadcastReceiver cygvParent,
            Dictionary<EXCHANGE, Dictionary<int, StContract>> cygvNsecontracts, Dictionary<int, StBcastData> cygvLatestBcastdata, Dictionary<int, StOhlc> cygvOneMinuteOhlc, Logger cygvLogger, bool cygvAccessDatabase)
        {
            _cygvParent = cygvParent;
            _cygvNsecontracts = cygvNsecontracts;
            _cygvLatestBcastdata = cygvLatestBcastdata;
            _cygvOneMinuteOhlc = cygvOneMinuteOhlc;
            _cygvLogger = cygvLogger;
            _cygvAccessDatabase = cygvAccessDatabase;

        }
        /// <summary>
        /// Colours each of the five buy and sell depth levels by comparing the previous tick with
        /// the new one. The difference is previous minus current, so a rise gives Blue, a fall
        /// gives Red and no change gives Black. For example, a best buy of 100 followed by 105
        /// gives -5, which is Blue.
        /// </summary>
        internal void cyf_set_cell_color(StBcastData cyfvPreviousData, StBcastData cyfvData)
        {
            for (var i = 0; i < 5; i++)
            {
                var lvBuyChange = cyfvPreviousData.BestbuyPrice[i] - cyfvData.BestbuyPrice[i];
                if (lvBuyChange < 0)
                    cyfvData.BestBuyColor[i] = System.Drawing.Color.Blue;
                else if (lvBuyChange > 0)
                {
                    cyfvData.BestBuyColor[i] = System.Drawing.Color.Red;
                }
                else
                {
                    cyfvData.BestBuyColor[i] = System.Drawing.Color.Black;
                }

                var lvSellChange = cyfvPreviousData.BestsellPrice[i] - cyfvData.BestsellPrice[i];
                if (lvSellChange < 0)
                    cyfvData.BestSellColor[i] = System.Drawing.Color.Blue;
                else if (lvSellChange > 0)
                {
                    cyfvData.BestSellColor[i] = System.Drawing.Color.Red;
                }
                else
                {
                    cyfvData.BestSellColor[i] = System.Drawing.Color.Black;
                }
            }

        }
        /// <summary>
        /// Same five-level colouring as the StBcastData overload, applied to spread depth.
        /// </summary>
        internal void cyf_set_cell_color(StBcastSpread cyfvPreviousData, StBcastSpread cyfvData)
        {
            for (var i = 0; i < 5; i++)
            {
                var lvBuyChange = cyfvPreviousData.BestbuyPrice[i] - cyfvData.BestbuyPrice[i];
                if (lvBuyChange < 0)
                    cyfvData.BestBuyColor[i] = System.Drawing.Color.Blue;
                else if (lvBuyChange > 0)
                {
                    cyfvData.BestBuyColor[i] = System.Drawing.Color.Red;
                }
                else
                {
                    cyfvData.BestBuyColor[i] = System.Drawing.Color.Black;
                }

                var lvSellChange = cyfvPreviousData.BestsellPrice[i] - cyfvData.BestsellPrice[i];
                if (lvSellChange < 0)
                    cyfvData.BestSellColor[i] = System.Drawing.Color.Blue;
                else if (lvSellChange > 0)
                {
                    cyfvData.BestSellColor[i] = System.Drawing.Color.Red;
                }
                else
                {
                    cyfvData.BestSellColor[i] = System.Drawing.Color.Black;
                }
            }

        }
        /// <summary>
        /// Adds the first market-info row for an instrument, keyed by cyfvKey and stamped with
        /// today's date. It is called while the bar has only slot CyIndex, so both prices and both
        /// volumes come from that one slot and the change columns start at 0.
        /// </summary>
        internal void cyf_insertMarketInfo_table(StOhlc cylvData, StContract cyfvContract, int cyfvKey)
        {
            var previousPrice = cylvData.CyClose[cylvData.CyIndex];
            var currPrice = cylvData.CyClose[cylvData.CyIndex];
            var change = currPrice - previousPrice;
            double changepercent = 0;
            double volumePercent = 0;
            var previousVolume = cylvData.CyVolume[cylvData.CyIndex];
            var currVolume = cylvData.CyVolume[cylvData.CyIndex];
            var volumeChange = previousVolume - currVolume;
            if (currPrice > 0)
            {
                changepercent = ((currPrice - previousPrice) / currPrice) * 100;
            }
            if (previousVolume > 0)
            {
                volumePercent = (volumeChange / previousVolume) * 100;
            }
            // Each call opens its own connection to the local database file and closes it before
            // returning on the commit and error paths.
            SQLiteConnection m_dbConnectionMarketInfo = new SQLiteConnection("data source=cortexplus.dbf;Password=DB_PASSWORD_PLACEHOLDER");
            m_dbConnectionMarketInfo.Open();
            SQLiteCommand cmd = m_dbConnectionMarketInfo.CreateCommand();
            cmd.CommandType = CommandType.Text;
            try
            {
                using (var trans = m_dbConnectionMarketInfo.BeginTransaction())
                {
                    // Exchange, series and symbol go in as parameters, and the symbol fills both
                    // InstrumentName and CompanyName. The numeric values are written directly into
                    // the SQL text.
                    var cmdString = " INSERT INTO marketWiseInfo (EXCHANGE,Series,InstrumentName, " +
                                    "CompanyName, LastPrice,LastClosePrice, Change, " +
                                    "ChangePercentage, Volume, VolumeChange, VolumeChangePercentage, " +
                                    "FiftyTwoWeekHigh, FiftyTwoWeekLow, LastUpdateTime, Key) Values " +
                                    "(@parameter,@parameter1,@parameter2,@parameter3," +
                                    "" + previousPrice + "," + currPrice + "," + change + "," + changepercent +
                                    "," + currVolume + ","
                                    + volumeChange + "," + volumePercent + "," + cylvData.CyHigh[cylvData.CyIndex] + "," + cylvData.CyClose[cylvData.CyIndex] + ",date('now')," + cyfvKey + ")";
                    cmd.CommandText = cmdString;
                    cmd.Parameters.Add(new SQLiteParameter("@parameter", cyfvContract.ExchangeString));
                    cmd.Parameters.Add(new SQLiteParameter("@parameter1", cyfvContract.Series));
                    cmd.Parameters.Add(new SQLiteParameter("@parameter2", cyfvContract.Symbol));
                    cmd.Parameters.Add(new SQLiteParameter("@parameter3", cyfvContract.Symbol));
                    int count = cmd.ExecuteNonQuery();
                    // Exactly one inserted row is expected; any other count is rolled back.
                    if (count != 1)
                    {
                        trans.Rollback();
                        return;
                    }
                    trans.Commit();
                    cmd.Dispose();
                    m_dbConnectionMarketInfo.Close();
                    m_dbConnectionMarketInfo.Dispose();
                }
            }
            catch (Exception ex)
            {
                _cygvLogger.Write("Market info insert failed: " + ex.Message);
                cmd.Dispose();
                m_dbConnectionMarketInfo.Close();
                m_dbConnectionMarketInfo.Dispose();
            }
        }
        /// <summary>
        /// Refreshes today's market-info row from the two most recently completed bars. CyIndex-1
        /// is the bar that just closed and CyIndex-2 is the bar before it; the bar at CyIndex is
        /// still open. For example, closes of 100 then 105 give Change 5 and ChangePercentage
        /// 5/105*100 ≈ 4.76.
        /// </summary>
        internal void cyf_updateMarketInfo_table(StOhlc cyfvData, StContract cyfvContract)
        {
            // At least two completed bars are needed before there is anything to compare.
            if (cyfvData.CyIndex < 2)
                return;
            double volumePercent = 0;
            var previousPrice = cyfvData.CyClose[cyfvData.CyIndex - 2];
            var currPrice = cyfvData.CyClose[cyfvData.CyIndex - 1];
            var change = currPrice - previousPrice;
            // An unchanged close or a zero close leaves the row as it is, and so does a bar with
            // zero volume.
            if (change == 0 || currPrice == 0)
                return;
            double changepercent = 0;
            var previousVolume = cyfvData.CyVolume[cyfvData.CyIndex - 2];
            var currVolume = cyfvData.CyVolume[cyfvData.CyIndex - 1];
            if (currVolume == 0)
                return;
            // Previous minus current, so a positive VolumeChange means volume fell from one bar to
            // the next.
            var volumeChange = previousVolume - currVolume;
            if (currPrice > 0)
                changepercent = ((currPrice - previousPrice) / currPrice) * 100;
            if (previousVolume > 0)
                volumePercent = (volumeChange / previousVolume) * 100;
            var m_dbConnectionMarketInfo = new SQLiteConnection("data source=cortexplus.dbf;Password=DB_PASSWORD_PLACEHOLDER");
            m_dbConnectionMarketInfo.Open();
            var cmd = m_dbConnectionMarketInfo.CreateCommand();
            try
            {
                using (var trans = m_dbConnectionMarketInfo.BeginTransaction())
                {
                    var cmdString = "UPDATE marketWiseInfo set LastPrice=" + previousPrice +
                                    ",LastClosePrice=" + currPrice +
                                    ", Change=" + change + ", ChangePercentage=" + changepercent + ",Volume=" + currVolume +
                                    ",VolumeChange=" + volumeChange +
                                    ", VolumeChangePercentage=" + volumePercent + " WHERE " +
                                    "(date(LastUpdateTime)=date('now')) AND InstrumentName=@symbol "
                                    + "AND Series=@series AND EXCHANGE=@exchange";
                    cmd.CommandText = cmdString;
                    cmd.Parameters.Add(new SQLiteParameter("@symbol", cyfvContract.Symbol));
                    cmd.Parameters.Add(new SQLiteParameter("@series", cyfvContract.Series));
                    cmd.Parameters.Add(new SQLiteParameter("@exchange", cyfvContract.ExchangeString));
                    int count = cmd.ExecuteNonQuery();
                    // If no row matches today, or more than one does, nothing is changed.
                    if (count != 1)
                    {
                        trans.Rollback();
                        cmd.Dispose();
                        m_dbConnectionMarketInfo.Close();
                        m_dbConnectionMarketInfo.Dispose();
                        return;
                    }
                    trans.Commit();
                    cmd.Dispose();
                    m_dbConnectionMarketInfo.Close();

                }
            }
            catch (Exception ex)
            {
                _cygvLogger.Write("Market info update failed: " + ex.Message);
                if (cmd != null)
                    cmd.Dispose();
                m_dbConnectionMarketInfo.Close();
                m_dbConnectionMarketInfo.Dispose();
            }

        }
        /// <summary>
        /// Builds time bars for one instrument in cyfvOhcl. Prices are LastTradePrice divided by
        /// the contract Divisor. Timing uses the local clock against LastUpdateTime, not the packet
        /// time. A new bar starts once at least timeInterval seconds have passed.
        /// </summary>
        internal void cyf_update_timeDependent_struct(EXCHANGE fvExchange, Dictionary<int, StOhlc> cyfvOhcl, int timeInterval, int cylvKey, StBcastData cyfvData)
        {
            // The first tick for a key creates bar 0 with open, high, low and close all equal to
            // the tick price. Its volume slot holds the day's cumulative volume.
            if (!cyfvOhcl.ContainsKey(cylvKey))
            {
                var lvOhlc = new StOhlc(0) { CyKey = cylvKey };
                lvOhlc.CyTime[0] = cyfvData.PakcetTime;
                lvOhlc.CyOpen[0] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                lvOhlc.CyHigh[0] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                lvOhlc.CyLow[0] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                lvOhlc.CyClose[0] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                lvOhlc.CyVolume[0] = cyfvData.VolumeTradedToday;
                cyfvOhcl.Add(cylvKey, lvOhlc);
                lvOhlc.LastUpdateTime = DateTime.Now;
                if (_cygvAccessDatabase)
                {
                    cyf_insertMarketInfo_table(lvOhlc, _cygvNsecontracts[fvExchange][cylvKey], cylvKey);
                }
            }
            else
            {
                var lvOhlc = cyfvOhcl[cylvKey];
                var lvNtime = DateTime.Now;
                var lvLasTime = lvNtime.Subtract(lvOhlc.LastUpdateTime);
                // Every later tick widens the high and low of the bar still forming.
                if (lvOhlc.CyHigh[lvOhlc.CyIndex] < (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor) lvOhlc.CyHigh[lvOhlc.CyIndex] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                if (lvOhlc.CyLow[lvOhlc.CyIndex] > (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor) lvOhlc.CyLow[lvOhlc.CyIndex] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                // The interval has elapsed, so the current bar is closed with this tick's time and
                // price.
                if (lvLasTime.TotalSeconds >= timeInterval)
                {
                    lvOhlc.CyTime[lvOhlc.CyIndex] = cyfvData.PakcetTime;
                    lvOhlc.CyClose[lvOhlc.CyIndex] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                    // While a bar is forming, its volume slot holds the cumulative volume at its
                    // start. Subtracting turns that into the bar's own volume: for example, 12,500
                    // now minus 10,000 at the open gives 2,500.
                    lvOhlc.CyVolume[lvOhlc.CyIndex] = cyfvData.VolumeTradedToday - lvOhlc.CyVolume[lvOhlc.CyIndex];
                    lvOhlc.CyIndex = lvOhlc.CyIndex + 1;
                    // When the index reaches capacity, the bar arrays are grown by 100 slots so
                    // the new bar has room.
                    if (lvOhlc.CyIndex == lvOhlc.CyOpen.Length)
                    {
                        Array.Resize(ref lvOhlc.CyTime, lvOhlc.CyTime.Length + 100);
                        Array.Resize(ref lvOhlc.CyOpen, lvOhlc.CyOpen.Length + 100);
                        Array.Resize(ref lvOhlc.CyHigh, lvOhlc.CyHigh.Length + 100);
                        Array.Resize(ref lvOhlc.CyLow, lvOhlc.CyLow.Length + 100);
                        Array.Resize(ref lvOhlc.CyClose, lvOhlc.CyClose.Length + 100);
                        Array.Resize(ref lvOhlc.CyStrategyName, lvOhlc.CyClose.Length + 100);
                        Array.Resize(ref lvOhlc.CyStrategyProbability, lvOhlc.CyClose.Length + 100);
                        Array.Resize(ref lvOhlc.CyVolume, lvOhlc.CyVolume.Length + 100);
                    }
                    lvOhlc.LastUpdateTime = DateTime.Now;
                    // Opens the next bar from the same tick. Its close stays unset until that bar
                    // closes.
                    lvOhlc.CyOpen[lvOhlc.CyIndex] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                    lvOhlc.CyHigh[lvOhlc.CyIndex] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                    lvOhlc.CyLow[lvOhlc.CyIndex] = (double)cyfvData.LastTradePrice / (double)cyfvData.ContractDetails.Divisor;
                    lvOhlc.CyVolume[lvOhlc.CyIndex] = cyfvData.VolumeTradedToday;
                    // Called after CyIndex has moved on, so the update compares the bar that just
                    // closed with the one before it.
                    if (_cygvAccessDatabase)
                    {
                        cyf_updateMarketInfo_table(lvOhlc, _cygvNsecontracts[fvExchange][cylvKey]);
                    }
                }
                // The bar is written back so that changes to CyIndex and LastUpdateTime stay in
                // the dictionary even if StOhlc is copied by value.
                cyfvOhcl[cylvKey] = lvOhlc;
                // The parent is told only when a bar closes, not on every tick.
                if (lvLasTime.TotalSeconds >= timeInterval)
                {
                    _cygvParent.OnOhlcUpdate(lvOhlc);
                }

            }

        }
        /// <summary>
        /// Puts a tick into a one-minute bar: the exchange and token are hashed into a key and the
        /// interval is fixed at 60 seconds.
        /// </summary>
        internal void update_ohlc_datastructure(EXCHANGE fvExchange, StBcastData cylvData)
        {
            var lvOneMinukey = UtilityMain.ReturnHashcodeGivenExngToken((int)cylvData.Exchange, cylvData.Token);
            cyf_update_timeDependent_struct(fvExchange, _cygvOneMinuteOhlc, 60, lvOneMinukey, cylvData);
        }
        /// <summary>
        /// Computes implied volatility and greeks for NSE F&amp;O and currency options. The call
        /// needs latest data for both the option and its underlying, found through UlToken. The
        /// results go into cyfvBcast, which is passed by ref, and into the latest-data dictionary.
        /// </summary>
        internal void update_option_calculations(ref StBcastData cyfvBcast, int cyfvKey)
        {
            if ((cyfvBcast.Exchange != EXCHANGE.NSEFO) && (cyfvBcast.Exchange != EXCHANGE.NSECUR))
                return;
            // Only series of more than three characters that begin with "OPT" are treated as
            // options.
            if (cyfvBcast.ContractDetails.Series.Length <= 3) return;
            if (cyfvBcast.ContractDetails.Series.Substring(0, 3) != "OPT") return;
            var ulHashKey = UtilityMain.ReturnHashcodeGivenExngToken((int)cyfvBcast.ContractDetails.Exchange, cyfvBcast.ContractDetails.UlToken);
            // Without a latest tick for both the underlying and the option itself, nothing is
            // calculated.
            if (!_cygvLatestBcastdata.ContainsKey(ulHashKey)) return;
            if (!_cygvLatestBcastdata.ContainsKey(cyfvKey)) return;
            double time2expiry;
            // Spot and option price are raw LastTradePrice values, not divided by the Divisor.
            var spot = _cygvLatestBcastdata[ulHashKey].LastTradePrice;
            var strike = _cygvLatestBcastdata[cyfvKey].ContractDetails.Strike;
            TimeSpan lvTimeLeft;
            var lvExpiryDate = _cygvNseBasetime.AddSeconds(_cygvLatestBcastdata[cyfvKey].ContractDetails.Expiry);
            // Expiry is taken as 12 hours after the stored timestamp.
            lvExpiryDate = lvExpiryDate.AddHours(12);
            lvTimeLeft = lvExpiryDate.Subtract(DateTime.Now);
            // Time to expiry counts whole days over 365, with a floor of one day. For example, 30
            // days left gives 30/365 ≈ 0.0822, and 0 days or fewer gives 1/365.
            if (lvTimeLeft.Days > 0)
                time2expiry = lvTimeLeft.Days / 365.0;
            else
                time2expiry = (1 / 365.0);
            var lvOptPrice = (double)cyfvBcast.LastTradePrice;
            // The first character of OptionTp selects call formulas for 'C'; any other value uses
            // the put formulas. The rate argument is 0 in both branches.
            if (_cygvLatestBcastdata[cyfvKey].ContractDetails.OptionTp[0] == 'C')
            {
                cyfvBcast.ImpliedVol = CoreFunctions.implied_volatility(lvOptPrice, spot, strike, time2expiry, 0, 'C');
                cyfvBcast.Delta = -CoreFunctions.CDELTA(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol);
                cyfvBcast.Gamma = CoreFunctions.GAMMA(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol);
                // Vega is multiplied by 100 and divided by the contract Divisor.
                cyfvBcast.Vega = CoreFunctions.VEGA(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol) * 100 / cyfvBcast.ContractDetails.Divisor;
                cyfvBcast.Theta = CoreFunctions.CTHETA(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol);
                cyfvBcast.Rho = CoreFunctions.CRHO(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol);
            }
            else
            {
                cyfvBcast.ImpliedVol = CoreFunctions.implied_volatility(lvOptPrice, spot, strike, time2expiry, 0, 'P');
                cyfvBcast.Delta = -CoreFunctions.PDELTA(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol);
                cyfvBcast.Gamma = CoreFunctions.GAMMA(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol);
                cyfvBcast.Vega = CoreFunctions.VEGA(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol) * 100 / (cyfvBcast.ContractDetails.Divisor);
                cyfvBcast.Theta = CoreFunctions.PTHETA(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol);
                cyfvBcast.Rho = CoreFunctions.PRHO(spot, strike, time2expiry, 0, cyfvBcast.ImpliedVol);
            }
            // Stores the computed values back, replacing the dictionary's entry for this key with
            // the updated tick.
            _cygvLatestBcastdata[cyfvKey] = cyfvBcast;
        }

    }
}
