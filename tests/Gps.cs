using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Model;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The program as Program.Main starts it, with fresh settings, shown and driven through its own handlers.</summary>
internal sealed class Gps : IDisposable
{
    public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
    public readonly MapMainForm Form;
    // The simulator: a listener on a loopback port that the program connects to.
    private readonly TcpListener simulator = new TcpListener(IPAddress.Loopback, 0);
    private TcpClient link;
    private StreamReader fromProgram;
    private StreamWriter toProgram;

    /// <summary>Starts the program; settings are extra lines of the zoom's ini section.</summary>
    public Gps(bool keepFiles = false, params string[] settings)
    {
        simulator.Start();
        if (!keepFiles)
        {
            File.Delete(Path.Combine(Folder, "routes.xml"));
            List<string> lines = new List<string> { "[2080219323]" };
            lines.AddRange(settings);
            lines.AddRange(new[] { "2080223926=2", "Chart=chart.png", "Titles=2080220533", "[2080220875]", "2080220035=True" });
            File.WriteAllLines(Path.Combine(Folder, "Instrument.ini"), lines);
        }
        Utility.IniFiles.WriteInstrumentIni("2080219323", "SimPort", ((IPEndPoint)simulator.LocalEndpoint).Port.ToString());
        Form = new MapMainForm();
        Form.Show();
        Application.DoEvents();
    }

    /// <summary>A line from the simulator to the program.</summary>
    public void Send(string line)
    {
        if (link == null)
        {
            link = simulator.AcceptTcpClient();
            fromProgram = new StreamReader(link.GetStream());
            toProgram = new StreamWriter(link.GetStream()) { AutoFlush = true };
        }
        toProgram.WriteLine(line);
    }

    /// <summary>The next line that the program sends to the simulator.</summary>
    public string Received()
    {
        link.ReceiveTimeout = 2000;
        return fromProgram.ReadLine();
    }

    /// <summary>Puts the aircraft at a position and waits until the program has it.</summary>
    public void At(double lat, double lon, double heading = 0)
    {
        Send(FormattableString.Invariant($"{lat} {lon} {heading}"));
        Until(() => Get<double>("aircraftLat") == lat && Get<double>("aircraftLon") == lon && Get<double>("aircraftHeading") == heading);
    }

    /// <summary>Runs the program's message loop until the condition holds, for ten seconds at most.</summary>
    public void Until(Func<bool> condition)
    {
        for (int i = 0; i < 200 && !condition(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
        Assert.True(condition());
    }

    public string Page { get { return Get<string>("pageName"); } }

    public T Get<T>(string name)
    {
        return (T)typeof(MapMainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
    }

    public object Call(string name, params object[] args)
    {
        foreach (MethodInfo method in typeof(MapMainForm).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance))
        {
            if (method.Name == name && method.GetParameters().Length == args.Length)
            {
                try
                {
                    return method.Invoke(Form, args);
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }
            }
        }
        throw new MissingMethodException(name);
    }

    /// <summary>A left click on the bezel element of that id, through the widget's MouseDown.</summary>
    public void Click(int id)
    {
        Widget diagram = Get<Widget>("diagram");
        Element key = diagram.Elements.Find(e => e.Name == StringResolver.GetString(id));
        Click(key.Bounds.X + 5, key.Bounds.Y + 5);
    }

    public void Click(int x, int y)
    {
        Widget diagram = Get<Widget>("diagram");
        try
        {
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(diagram, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }
        catch (TargetInvocationException e)
        {
            throw e.InnerException;
        }
        Application.DoEvents();
    }

    /// <summary>A key press or character as the simulator sends it.</summary>
    public void Key(string key)
    {
        Call("HandleCommand", Page, string.Empty, key);
    }

    public string Label(string name)
    {
        return Get<Element>(name).Text;
    }

    public void Dispose()
    {
        Form.Dispose();
        if (link != null)
        {
            link.Close();
        }
        simulator.Stop();
    }
}
