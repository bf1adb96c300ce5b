/*
 * Wraps one market-data transport per instance and republishes its data through events. The first
 * constructor builds a multicast receiver and the second builds a TCP receiver, each given this
 * object plus the shared contract, latest-data and one-minute OHLC dictionaries. The expected
 * order of calls is construct, register symbols (multicast only), start, then Dispose. The Start
 * overloads and Dispose act on whichever transport exists.
 */
using System;
using System.Collections.Generic;
using CortexUtility;

namespace DataReceiver
{
    public class BroadcastReceiver : IDisposable
    {
        /// <summary>
        /// Set only by the multicast constructor; stays null when the TCP constructor is used.
        /// </summary>
        private MulticastReceiver _multicastReceiver;
        /// <summary>
        /// Set only by the TCP constructor; stays null when the multicast constructor is used.
        /// </summary>
        private TcpReceiver _tcpReceiver;
        private readonly Logger _cygvLogger;

        public event BcastNewsEvent BcastNewsUpdate;
        public event IndexBroadcast IndexUpdate;
        public event BcastDataEvent BcastDataUpdate;
        public event OhlcEvent OhlcUpdate;
        public event StringEventhandler AlertString;
        public event BcastSpreadEvent BcastSpreadupdate;
        /// <summary>
        /// Each On* method copies the event delegate into a local before the null check, so a
        /// handler removed on another thread between the check and the call cannot cause a null
        /// invocation.
        /// </summary>
        protected internal virtual void OnBcastSpreadupdate(StBcastSpread fvbcastspread)
        {
            var handler = BcastSpreadupdate;
            if (handler != null) handler(fvbcastspread);
        }

        protected internal virtual void OnOhlcUpdate(StOhlc cyfvohcl)
        {
            var handler = OhlcUpdate;
            if (handler != null) handler(cyfvohcl);
        }

        protected internal virtual void OnBcastDataUpdate(StBcastData cyfvbcast)
        {
            var handler = BcastDataUpdate;
            if (handler != null) handler(cyfvbcast);
        }

        protected internal virtual void OnBcastNewsUpdate(NsecashmarketTc6501 cyfvNews)
        {
            var handler = BcastNewsUpdate;
            if (handler != null) handler(cyfvNews);
        }

        protected internal virtual void OnIndexUpdate(StBcastIndex cyfvIndex)
        {
            IndexBroadcast handler = IndexUpdate;
            if (handler != null) handler(cyfvIndex);
        }

        protected internal virtual void OnAlertString(string cyfvstring)
        {
            StringEventhandler handler = AlertString;
            if (handler != null) handler(cyfvstring);
        }

        /// <summary>
        /// Multicast mode: the thread count and runtime-variable array are passed only to the
        /// multicast receiver.
        /// </summary>
        public BroadcastReceiver(Dictionary<EXCHANGE, Dictionary<int, StContract>> cygvNsecontracts, Dictionary<EXCHANGE, Dictionary<long, StContract>> spreadContracts, Dictionary<int, StBcastData> cygvLatestBcastdata, Dictionary<long, StBcastSpread> latestSpreadData, Dictionary<int, StOhlc> cygvOneMinuteOhlc, int numberOfExchangeMcastThreads, RuntimeVariables[] cygvRtvars, Logger cygvLogger, bool cygvAccessDatabase)
        {
            _cygvLogger = cygvLogger;
            if (_tcpReceiver != null)
            {
                _tcpReceiver.StopTcpReceiver();
                _tcpReceiver = null;
            }
            if (_multicastReceiver == null)
            {
                _multicastReceiver = new MulticastReceiver(this, numberOfExchangeMcastThreads, cygvRtvars, cygvLatestBcastdata, latestSpreadData, cygvLogger, cygvNsecontracts, spreadContracts, cygvOneMinuteOhlc, cygvAccessDatabase);
            }
        }

        /// <summary>
        /// TCP mode: actAsServer is forwarded to the TCP receiver, which receives no spread
        /// dictionaries.
        /// </summary>
        public BroadcastReceiver(Dictionary<EXCHANGE, Dictionary<int, StContract>> cygvNsecontracts, Dictionary<EXCHANGE, Dictionary<long, StContract>> spreadContracts, Dictionary<int, StBcastData> cygvLatestBcastdata, Dictionary<long, StBcastSpread> latestSpreadData, Dictionary<int, StOhlc> cygvOneMinuteOhlc, Logger cygvLogger, bool cygvAccessDatabase, bool actAsServer)
        {
            _cygvLogger = cygvLogger;
            if (_multicastReceiver != null)
            {
                _multicastReceiver.StopMulticastReceiver();
                _multicastReceiver = null;
            }
            if (_tcpReceiver == null)
            {
                _tcpReceiver = new TcpReceiver(this, cygvNsecontracts, cygvLatestBcastdata, cygvOneMinuteOhlc, cygvLogger, cygvAccessDatabase, actAsServer);
            }
        }

        /// <summary>
        /// Symbols can be registered only in multicast mode; on a TCP instance this call does
        /// nothing.
        /// </summary>
        public void RegisterSymbol(IEnumerable<StContract> cyfvContract)
        {
            if (_multicastReceiver != null) _multicastReceiver.RegisterSymbol(cyfvContract);
        }

        /// <summary>
        /// Multicast start; on a TCP-mode instance it only writes a log line.
        /// </summary>
        public void StartBroadcastReceiver()
        {
            if (_multicastReceiver != null)
            {
                _multicastReceiver.StartMulticastReceiver();
            }
            else
            {
                _cygvLogger.Write("The multicast server cannot be started, it seems like you have not initialized the multicast receiver object!!!");
            }
        }

        /// <summary>
        /// TCP start with the given endpoint; on a multicast-mode instance it only writes a log
        /// line.
        /// </summary>
        public void StartBroadcastReceiver(string ipAdress, int port)
        {
            if (_tcpReceiver != null)
            {
                _tcpReceiver.StartTcpReceiver(ipAdress, port);
            }
            else
            {
                _cygvLogger.Write("The tcp server cannot be started, it seems like you have not initialized the tcp receiver object!!!");
            }
        }

        /// <summary>
        /// Stops whichever receiver exists and nulls its field, so a second Dispose does nothing
        /// and later Start calls only log.
        /// </summary>
        public void Dispose()
        {
            if (_multicastReceiver != null)
            {
                _multicastReceiver.StopMulticastReceiver();
                _multicastReceiver = null;
            }
            if (_tcpReceiver != null)
            {
                _tcpReceiver.StopTcpReceiver();
                _tcpReceiver = null;
            }
        }
    }
}
