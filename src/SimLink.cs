/*
 * Keeps a TCP link to the simulator on one background thread. Run connects, publishes the writer,
 * feeds each trimmed line to Receive until the stream ends or fails, then clears the link and
 * retries after three seconds until Stop is called. Receive stores positions under gate for the
 * property getters and passes every other line to the callback. Send and Stop may run on any
 * thread, and they share gate with Run, so the writer is used only while a connection holds it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// The link to the flight simulator: a background thread connects by TCP, and connects again
/// a few seconds after the simulator goes away. A line "lat lon heading" is the aircraft's
/// position; every other line is a key press, handed on to keyPressed from this thread.
/// </summary>
public sealed class SimLink
{
    private readonly string host;
    private readonly int port;
    private readonly Action<string> keyPressed;
    private readonly object gate = new object();
    private TcpClient client;
    private StreamWriter writer;
    private bool stopped;
    private double latitude, longitude, heading;

    public SimLink(string host, int port, Action<string> keyPressed)
    {
        this.host = host;
        this.port = port;
        this.keyPressed = keyPressed;
    }

    public double Latitude { get { lock (gate) { return latitude; } } }
    public double Longitude { get { lock (gate) { return longitude; } } }
    public double Heading { get { lock (gate) { return heading; } } }

    public void Start()
    {
        new Thread(Run) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Closing the client under gate ends a read that is waiting in Run, and the exception filter
    /// there catches it. With stopped set, the loop then exits without the three-second sleep.
    /// </summary>
    public void Stop()
    {
        lock (gate)
        {
            stopped = true;
            if (client != null)
            {
                client.Close();
            }
        }
    }

    /// <summary>Sends one command line to the simulator, or drops it while unconnected.</summary>
    public void Send(string command)
    {
        lock (gate)
        {
            if (writer != null)
            {
                writer.WriteLine(command);
            }
        }
    }

    private void Run()
    {
        while (!stopped)
        {
            try
            {
                // A refused or unreachable connection throws SocketException here, which skips
                // straight to the cleanup and the retry.
                TcpClient connection = new TcpClient(host, port);
                StreamReader reader = new StreamReader(connection.GetStream());
                lock (gate)
                {
                    client = connection;
                    writer = new StreamWriter(connection.GetStream()) { AutoFlush = true };
                }
                string line;
                while (!stopped && (line = reader.ReadLine()) != null)
                {
                    Receive(line.Trim());
                }
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
            }
            // Reached after every pass: end of stream (ReadLine gives null), a caught failure, or
            // a stop. Setting writer to null makes Send drop lines until the next connection.
            lock (gate)
            {
                writer = null;
                if (client != null)
                {
                    client.Close();
                    client = null;
                }
            }
            if (!stopped)
            {
                Thread.Sleep(3000);
            }
        }
    }

    private void Receive(string line)
    {
        string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        double lat, lon, hdg;
        // Exactly three invariant-format numbers, such as "51.47 -0.46 90", make a position.
        // "51,47 -0,46 90" fails to parse, and four tokens fail the count, so both go to
        // keyPressed.
        if (parts.Length == 3
            && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
            && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lon)
            && double.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out hdg))
        {
            lock (gate)
            {
                latitude = lat;
                longitude = lon;
                heading = hdg;
            }
        }
        else if (line.Length > 0)
        {
            // Blank lines are skipped here, since Run has already trimmed them to empty.
            keyPressed(line);
        }
    }
}
