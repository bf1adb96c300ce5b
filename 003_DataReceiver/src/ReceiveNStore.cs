/*
 * Receives UDP multicast datagrams and copies each one, unchanged, into a shared circular buffer.
 * The constructor parses the group address, binds a socket with address reuse enabled to the local
 * address and the group port, and joins the group. Only when every one of those steps succeeds
 * will the receive loop run. start_thread_to_listen_socket does not return while initialized, so
 * it needs a thread of its own. It records that thread so stop_multicasting_and_close_socket can
 * abort it before leaving the group and closing the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CortexUtility;

namespace DataReceiver
{
    public class ReceiveNStore
    {
        bool CorrectInit = false;

        readonly string _multicastip;
        readonly string _multicastlocalip; 
        readonly int _multicastport;
        readonly Cirbuffer _databuff;
        /// <summary>
        /// Passed by ref to Receive, which overwrites it with each datagram's sender. After the
        /// first packet it no longer holds the group endpoint.
        /// </summary>
        IPAddress _ipaddress;
        IPEndPoint _ipendpoint;
        UdpClient _udpSocket;
        Thread _thisthread;
        readonly Logger _cygvLogger;

        public ReceiveNStore(string cyfvMulticastip, string cfvMulticastLocalIp, int cyfvPort, Cirbuffer cyfvBuff, Logger cygvLogger)
        {
            _multicastip = cyfvMulticastip;
            _multicastport = cyfvPort;
            _multicastlocalip = cfvMulticastLocalIp;
            _databuff = cyfvBuff;
            _cygvLogger = cygvLogger;

            // The socket is built in the constructor; a failure is logged, closes the socket and
            // leaves CorrectInit false, so the listener loop never runs.
            initialize_socket_to_receive_data();
        }

        void initialize_socket_to_receive_data()
        {
            try
            {
                _ipaddress = IPAddress.Parse(_multicastip);
                
                _ipendpoint = new IPEndPoint(_ipaddress, _multicastport);

                _udpSocket = new UdpClient();

                // Must be set before Bind, because the option only affects a later bind. It lets
                // other sockets on the same host bind the same port.
                _udpSocket.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                _udpSocket.Client.Bind(new IPEndPoint(IPAddress.Parse(_multicastlocalip), _multicastport));

                _udpSocket.JoinMulticastGroup(_ipaddress);

                CorrectInit = true;
            }
            catch (Exception exception)
            {
                _cygvLogger.Write("Could not initialize socket : " + exception.Message + " \n Stack Trace" + exception.StackTrace);
                if (_udpSocket != null)
                    _udpSocket.Close();
            }
             
        }

        public void start_thread_to_listen_socket()
        {
            _thisthread = Thread.CurrentThread;

            if (CorrectInit)
            {
                while (true)
                {
                    try
                    {
                        // Blocks until a datagram arrives and returns that datagram's whole
                        // payload as a new array.
                        var data = _udpSocket.Receive(ref _ipendpoint);
                        _databuff.write_to_buffer(data);
                    }
                    catch (SocketException sockEx)
                    {
                        // A socket error is logged and receiving goes on. Any other exception type
                        // leaves the loop and the method.
                        _cygvLogger.Write("Socket exception :: " + sockEx.Message);
                    }
                }
            }
            else
            {
                _cygvLogger.Write("Socket exception :: Could not initialized Socket and hence could not receive data");
            }
            
            
        }

        public void stop_multicasting_and_close_socket()
        {
            try
            {
                // Aborting first stops the receive loop; if start was never called the thread
                // field is null and there is nothing to abort.
                if (_thisthread != null)
                    _thisthread.Abort();
                _udpSocket.DropMulticastGroup(_ipaddress);
                _udpSocket.Ttl = 1;
                _udpSocket.Client.Close();
                _udpSocket.Close();
            }
            catch (Exception exception)
            {
                _cygvLogger.Write("Could not stop Multi cast and close socket :: " + exception.Message + " \n stack trace :" + exception.StackTrace);
            }
            
        }

    }
} 
