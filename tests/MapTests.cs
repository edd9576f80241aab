/*
 * Tests of the moving-map instrument, each driving a Gps harness by clicking numeric key ids,
 * reading private members by name through Get<T> and labels through Label. Map state is checked on
 * the viewer's extent, rotation and layer activity. Values that must survive a restart are checked
 * twice: in the instrument ini after the first harness is disposed, then in a second harness built
 * with true. The last two tests exercise SimLink over a loopback socket and IniFiles on its own.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using TatukGIS.NDK;
using TatukGIS.NDK.WinForms;
using Utility;
using Xunit;

public class MapTests
{
    [Fact]
    public void ZoomIsClampedWrittenAndRestoredAfterARestart()
    {
        // The second argument seeds the setting that the ini is later read under, starting zoom at
        // 5, so two presses of the same key must stop at 6: the first reaches it and the second is
        // clamped.
        using (Gps gps = new Gps(false, "2080223926=5"))
        {
            gps.Click(2080225574);
            gps.Click(2080225574);
            Assert.Equal(6, gps.Get<int>("zoomLevel"));
        }
        // Read after the using block, so the value must already be in the ini once the harness is
        // disposed.
        Assert.Equal("6", IniFiles.ReadInstrumentIni("2080219323", "2080223926", null));
        // A new harness built with true must pick up the 6 written above rather than starting
        // over.
        using (Gps gps = new Gps(true))
        {
            Assert.Equal(6, gps.Get<int>("zoomLevel"));
            TGIS_Extent closest = gps.Get<TGIS_ViewerWnd>("mapViewer").VisibleExtent;
            // Six presses take zoom from 6 to 0; the seventh checks the lower bound holds.
            for (int i = 0; i < 7; i++)
            {
                gps.Click(2080225589);
            }
            Assert.Equal(0, gps.Get<int>("zoomLevel"));
            // Precision 0 rounds the ratio, so the widest zoom only has to show about 100 times
            // the closest extent's YMax.
            Assert.Equal(100, gps.Get<TGIS_ViewerWnd>("mapViewer").VisibleExtent.YMax / closest.YMax, 0);
        }
        Assert.Equal("0", IniFiles.ReadInstrumentIni("2080219323", "2080223926", null));
    }

    [Fact]
    public void ChartTurnsNorthUpAndIsIgnoredWithoutAChart()
    {
        using (Gps gps = new Gps())
        {
            TGIS_LayerAbstract chart = gps.Get<TGIS_ViewerWnd>("mapViewer").Items[1];
            // Starting from north-up, this key turns it off, so the chart key below is seen
            // forcing it back on.
            gps.Click(2080227219);
            Assert.False(gps.Get<bool>("northUp"));
            gps.Click(2080227123);
            Assert.True(chart.Active);
            Assert.True(gps.Get<bool>("northUp"));
            Assert.Equal(string.Empty, gps.Label("leftLabel4"));
            // With the chart shown the same key must leave north-up on.
            gps.Click(2080227219);
            Assert.True(gps.Get<bool>("northUp"));
            gps.Click(2080227123);
            Assert.False(chart.Active);
            Assert.Equal("2080226680", gps.Label("leftLabel4"));
        }
        // With this chart setting the chart key must leave layer 1 inactive.
        using (Gps gps = new Gps(false, "Chart=2080219660"))
        {
            Assert.Equal(string.Empty, gps.Label("leftLabel1"));
            gps.Click(2080227123);
            Assert.False(gps.Get<TGIS_ViewerWnd>("mapViewer").Items[1].Active);
        }
    }

    [Fact]
    public void TrackUpTurnsTheMapAndIsRestoredAfterARestart()
    {
        using (Gps gps = new Gps())
        {
            // Heading 90 is the value the rotation should match once the map turns.
            gps.At(51.47, -0.46, 90);
            // North-up keeps rotation at 0 whatever the heading.
            Assert.Equal(0, gps.Get<TGIS_ViewerWnd>("mapViewer").RotationAngle);
            gps.Click(2080227219);
            Assert.Equal("2080226573", gps.Label("leftLabel4"));
            Assert.Equal(90, gps.Get<TGIS_ViewerWnd>("mapViewer").RotationAngle);
        }
        // The mode is persisted as the text "False", as read from the ini.
        Assert.Equal("False", IniFiles.ReadInstrumentIni("2080220875", "2080220035", null));
        using (Gps gps = new Gps(true))
        {
            Assert.False(gps.Get<bool>("northUp"));
            Assert.Equal("2080226573", gps.Label("leftLabel4"));
        }
    }

    [Fact]
    public void CategoryLayersToggleAndTheRingCycles()
    {
        using (Gps gps = new Gps())
        {
            // Keys and layers are paired by index: each press must hide its layer while its points
            // stay loaded.
            int[] keys = { 2080227002, 2080225619, 2080225640, 2080225537 };
            string[] layers = { "airportSymbolLayer", "vorLayer", "ndbLayer", "intersectionLayer" };
            for (int i = 0; i < keys.Length; i++)
            {
                gps.Click(keys[i]);
                Assert.False(gps.Get<TGIS_LayerVector>(layers[i]).Active);
                Assert.NotEmpty(gps.Get<TGIS_LayerVector>(layers[i]).Points);
            }
            // After the loop the airport ident and name layers are hidden along with the symbols.
            Assert.False(gps.Get<TGIS_LayerVector>("airportIdentLayer").Active);
            Assert.False(gps.Get<TGIS_LayerVector>("airportNameLayer").Active);
            // Each press moves one step through this cycle: range ring with its labels, heading
            // line with its labels, then none.
            string[] shown = { "rangeRingLayer rangeRingLabelLayer", "headingLineLayer headingLineLabelLayer", string.Empty };
            foreach (string expected in shown)
            {
                gps.Click(2080226981);
                Assert.Equal(expected, string.Join(" ", new[] { "rangeRingLayer", "rangeRingLabelLayer", "headingLineLayer", "headingLineLabelLayer" }.Where(l => gps.Get<TGIS_LayerVector>(l).Active)));
            }
        }
    }

    [Fact]
    public void PositionAndKeysComeFromTheSimulator()
    {
        using (Gps gps = new Gps())
        {
            gps.At(51.47, -0.46, 90);
            // Only the second fix should count: the view centres on it within 3 decimals and
            // ownShip's X is its longitude.
            gps.At(51.5, -0.4, 80);
            TGIS_Extent extent = gps.Get<TGIS_ViewerWnd>("mapViewer").VisibleExtent;
            Assert.Equal(51.5, (extent.YMin + extent.YMax) / 2, 3);
            Assert.Equal(-0.4, (extent.XMin + extent.XMax) / 2, 3);
            Assert.Equal(-0.4, gps.Get<TGIS_LayerVector>("ownShip").Points[0].Key.X);
            gps.Send("2080225695");
            // A key sent through the simulator is handled asynchronously, so the test waits for
            // zoom to reach 3 instead of checking at once.
            gps.Until(() => gps.Get<int>("zoomLevel") == 3);
        }
    }

    [Fact]
    public void SimLinkSplitsPositionsFromKeysAndSendsCommands()
    {
        List<string> keys = new List<string>();
        // Port 0 lets the system pick a free port, which is read back for the link.
        TcpListener simulator = new TcpListener(IPAddress.Loopback, 0);
        simulator.Start();
        SimLink link = new SimLink("127.0.0.1", ((IPEndPoint)simulator.LocalEndpoint).Port, keys.Add);
        // Sent before Start, so it never arrives: the first line read at the end is "tune".
        link.Send("dropped while unconnected");
        link.Start();
        using (TcpClient program = simulator.AcceptTcpClient())
        {
            StreamWriter writer = new StreamWriter(program.GetStream()) { AutoFlush = true };
            // Only "1.5 -2.5 3" is taken as a position; "K" and the two-number "1 2" both reach
            // the key callback.
            writer.Write("1.5 -2.5 3\nK\n1 2\n");
            // Polls up to 100 times 50 ms, about 5 seconds, for both keys to arrive.
            for (int i = 0; i < 100 && keys.Count < 2; i++)
            {
                Thread.Sleep(50);
            }
            Assert.Equal(new[] { "K", "1 2" }, keys);
            // The position line's second number is the longitude.
            Assert.Equal(-2.5, link.Longitude);
            link.Send("tune");
            Assert.Equal("tune", new StreamReader(program.GetStream()).ReadLine());
        }
        link.Stop();
        simulator.Stop();
    }

    [Fact]
    public void IniValuesRoundTripAndMissingOnesGiveTheDefault()
    {
        // Deleting the file first makes the first read fall back to the default.
        File.Delete(Path.Combine(Gps.Folder, "Instrument.ini"));
        Assert.Equal("d", IniFiles.ReadInstrumentIni("s", "k", "d"));
        IniFiles.WriteInstrumentIni("s", "k", "1");
        // Writing the same key in a second section must not touch the first section's value.
        IniFiles.WriteInstrumentIni("t", "k", "2");
        IniFiles.WriteInstrumentIni("s", "k", "3");
        Assert.Equal("3", IniFiles.ReadInstrumentIni("s", "k", "d"));
        Assert.Equal("2", IniFiles.ReadInstrumentIni("t", "k", "d"));
        // A known section with an unknown key still gives the default.
        Assert.Equal("d", IniFiles.ReadInstrumentIni("t", "j", "d"));
    }
}
