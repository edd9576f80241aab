/*
 * Checks the page shown at start, the page each bezel key leads to, and what a click off the keys
 * does with frame dragging disabled or enabled. Every test starts from a fresh Gps with new
 * settings.
 */
using System;
using System.Windows.Forms;
using Xunit;

public class BezelTests
{
    [Fact]
    public void StartsOnTheMapPage()
    {
        using (Gps gps = new Gps())
        {
            Assert.Equal("2080220875", gps.Page);
            Assert.True(gps.Get<Control>("mapViewer").Visible);
            Assert.Equal("2080219978", gps.Label("leftLabel6"));
        }
    }

    [Fact]
    public void BezelKeysChangeThePage()
    {
        using (Gps gps = new Gps())
        {
            gps.Click(2080226883);
            Assert.Equal("2080226608", gps.Page);
            Assert.True(gps.Get<Control>("waypointGrid").Visible);
            // On this page leftLabel6 is emptied rather than left holding the map page's text.
            Assert.Equal(string.Empty, gps.Label("leftLabel6"));
            gps.Click(2080226907);
            Assert.Equal("2080226422", gps.Page);
            Assert.Equal("2080226314", gps.Label("leftLabel5"));
            gps.Click(2080226931);
            Assert.Equal("2080227172", gps.Page);
            gps.Click(2080227243);
            Assert.Equal("2080220875", gps.Page);
            gps.Click(2080226827);
            Assert.Equal("2080227104", gps.Page);
            Assert.True(gps.Get<Control>("pointGrid").Visible);
        }
    }

    [Fact]
    public void FrameDragShowsNoWhenDisabledElseCallsWindows()
    {
        // The extra DragDisabled line goes into the zoom's ini section ahead of the default
        // settings.
        using (Gps gps = new Gps(false, "DragDisabled=True"))
        {
            gps.Click(1, 1);
            Assert.Equal(Cursors.No, Cursor.Current);
            Assert.Equal("2080220875", gps.Page);
        }
        using (Gps gps = new Gps())
        {
            // With dragging enabled, the click reaches a native call that cannot be found here, so
            // either exception counts as proof that the call was made. A null exception fails with
            // the message "no call".
            Exception e = Record.Exception(() => gps.Click(1, 1));
            Assert.True(e is DllNotFoundException || e is EntryPointNotFoundException, e == null ? "no call" : e.ToString());
        }
    }
}
