/*
 * Runs a minimal SMTP server on loopback for tests that send mail. The constructor starts a
 * listener on a free port, exposed by Port, and runs Serve on a background thread. Serve handles
 * one client at a time: it greets, answers 250 to other commands, keeps the text after DATA up to
 * a lone dot in Messages, and closes on QUIT or end of stream. Dispose stops the listener, which
 * ends Serve's blocking accept with an exception it swallows. Readers should lock Messages, as
 * Serve does when adding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ALSARA.Tests
{
    /// <summary>
    /// A local SMTP listener on a free loopback port that keeps every message it is sent.
    /// </summary>
    public class SmtpSink : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free port; Port reads it back after Start.
        /// </summary>
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Messages = new List<string>();

        public SmtpSink()
        {
            _listener.Start();
            // A background thread does not keep the test process alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        void Serve()
        {
            try
            {
                while (true)
                {
                    using (var client = _listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        var reader = new StreamReader(stream, Encoding.ASCII);
                        // AutoFlush sends each reply before the next read; SMTP lines end in CRLF.
                        var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                        writer.WriteLine("220 sink");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            var command = line.ToUpperInvariant();
                            if (command.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 go on");
                                var message = new StringBuilder();
                                // A line of a single dot ends the message; it is not stored.
                                while ((line = reader.ReadLine()) != null && line != ".")
                                    message.AppendLine(line);
                                // The lock guards against tests reading while this thread adds.
                                lock (Messages)
                                    Messages.Add(message.ToString());
                                writer.WriteLine("250 kept");
                            }
                            else if (command.StartsWith("QUIT"))
                            {
                                writer.WriteLine("221 bye");
                                // Leaves the command loop; the using blocks close this client and
                                // the outer loop waits for the next one.
                                break;
                            }
                            else
                            {
                                writer.WriteLine("250 ok");
                            }
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
