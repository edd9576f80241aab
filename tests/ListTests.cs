/*
 * Drives the waypoint, direct and nearest pages through bezel clicks, simulator lines and direct
 * handler calls. Each test starts on a fresh program whose aircraft position is usually set first,
 * since nearest lists depend on it. The asserts read grid rows, labels and fields by reflection,
 * so they check the search, sort, category and direct-to state as the program holds it.
 */
using System.Windows.Forms;
using PerpetuumSoft.Framework.Drawing;
using Label = System.Windows.Forms.Label;
using TatukGIS.NDK;
using Xunit;

public class ListTests
{
    /// <summary>
    /// The first cell of the selected row. A grid with no current row throws here instead of
    /// returning an empty string.
    /// </summary>
    private static string Current(Gps gps, string grid)
    {
        return gps.Get<DataGridView>(grid).CurrentRow.Cells[0].Value.ToString();
    }

    [Fact]
    public void WaypointSearchSortNearestAndDirectTo()
    {
        using (Gps gps = new Gps())
        {
            gps.At(51.47, -0.46);
            gps.Click(2080226883);
            foreach (string letter in new[] { "E", "G", "L" })
            {
                // A letter sent over the link arrives on SimLink's thread. Until therefore pumps
                // the message loop until the pending label shows the letter, so the next click
                // cannot run ahead of it.
                gps.Send(letter);
                gps.Until(() => gps.Get<Label>("waypointPendingLabel").Text == letter);
                gps.Click(2080225729);
            }
            Assert.Equal("EGLC", Current(gps, "waypointGrid"));
            // One click drops the last letter, taking the search from "EGL" to "EG".
            gps.Click(2080225757);
            Assert.Equal("EG", gps.Get<Label>("waypointSearchLabel").Text);
            Assert.Equal("EGGW", Current(gps, "waypointGrid"));
            gps.Click(2080226873);
            Assert.Equal("EGLL", Current(gps, "waypointGrid"));
            gps.Click(2080225666);
            Assert.Equal("EGSS", Current(gps, "waypointGrid"));
            gps.Click(2080225782);
            gps.Click(2080226848);
            Assert.True(gps.Get<Label>("waypointsByNameLabel").Visible);
            Assert.False(gps.Get<Label>("waypointsByIdentLabel").Visible);
            Assert.Equal("EGLL", Current(gps, "waypointGrid"));
            // With the name order selected, the sixth row holds CHT.
            Assert.Equal("CHT", gps.Get<DataGridView>("waypointGrid").Rows[5].Cells[0].Value);
            gps.Click(2080226873);
            foreach (string letter in new[] { "L", "O" })
            {
                // Key calls HandleCommand directly on this thread, so unlike Send above no wait is
                // needed.
                gps.Key(letter);
                gps.Click(2080225729);
            }
            Assert.Equal("LOGAN", Current(gps, "waypointGrid"));
            gps.Click(2080226848);
            Assert.True(gps.Get<Label>("waypointsByIdentLabel").Visible);
            Assert.Equal("LOGAN", Current(gps, "waypointGrid"));
            gps.Click(2080226827);
            Assert.Equal("2080220875", gps.Page);
            Assert.True(gps.Get<bool>("directToActive"));
            // Starting direct-to adds exactly one route line, and cancelling it below leaves none.
            Assert.Single(gps.Get<TGIS_LayerVector>("routeLayer").Lines);
            Assert.StartsWith("LOGAN 07", gps.Label("leftLabel3"));
            gps.Click(2080227299);
            // The same key yields Yes here, while leftLabel3 shows the direct-to text, and No
            // below, once that label has been cleared.
            Assert.Equal(FontStyleMode.Yes, gps.Get<PerpetuumSoft.Instrumentation.Model.Label>("leftLabel3").Font.Underline);
            gps.Click(2080226848);
            Assert.False(gps.Get<bool>("directToActive"));
            Assert.Empty(gps.Get<TGIS_LayerVector>("routeLayer").Lines);
            Assert.Equal(string.Empty, gps.Label("leftLabel3"));
            gps.Click(2080227299);
            Assert.Equal(FontStyleMode.No, gps.Get<PerpetuumSoft.Instrumentation.Model.Label>("leftLabel3").Font.Underline);
        }
    }

    [Fact]
    public void NearestIsWithinTheRadiusOnly()
    {
        using (Gps gps = new Gps())
        {
            // Within radius 100, the point 51.47, -0.46 gives EGLL. From 50, -3 nothing lies
            // within the radius, so an empty string comes back rather than null.
            Assert.Equal("EGLL", gps.Call("FindNearest", 51.47, -0.46, 100.0));
            Assert.Equal(string.Empty, gps.Call("FindNearest", 50.0, -3.0, 100.0));
            gps.Click(2080226883);
            gps.Click(2080225666);
            gps.Click(2080226873);
            Assert.Equal("BIG", Current(gps, "waypointGrid"));
        }
    }

    [Fact]
    public void DirectPageCategoriesSearchSortGoAndAnEmptyList()
    {
        using (Gps gps = new Gps())
        {
            gps.At(51.47, -0.46);
            gps.Click(2080226827);
            Assert.Equal("2080227104", gps.Page);
            Assert.Equal("EGGW", Current(gps, "pointGrid"));
            gps.Click(2080226907);
            Assert.Equal("2080220006", gps.Get<Label>("categoryLabel").Text);
            gps.Key("B");
            gps.Click(2080225729);
            // The search "B" leaves three points in the current category.
            Assert.Equal(3, gps.Get<int>("pointCount"));
            gps.Click(2080226848);
            Assert.True(gps.Get<Label>("pointsByNameLabel").Visible);
            Assert.Equal(string.Empty, gps.Get<Label>("pointSearchLabel").Text);
            Assert.Equal("BIG", Current(gps, "pointGrid"));
            gps.Click(2080225666);
            Assert.Equal("BNN", Current(gps, "pointGrid"));
            gps.Click(2080226827);
            Assert.Equal("2080220875", gps.Page);
            Assert.Equal("BNN", gps.Get<string>("directToName"));
            gps.Click(2080226827);
            gps.Click(2080226883);
            gps.Key("Z");
            gps.Click(2080225729);
            // "Z" matches nothing, and going from the empty list neither starts direct-to nor
            // draws a route line.
            Assert.Equal(0, gps.Get<int>("pointCount"));
            gps.Click(2080226827);
            Assert.False(gps.Get<bool>("directToActive"));
            Assert.Empty(gps.Get<TGIS_LayerVector>("routeLayer").Lines);
            gps.Click(2080226931);
            gps.Click(2080227038);
            Assert.Equal("2080220875", gps.Page);
        }
    }

    [Fact]
    public void NearestListsTitlesTuningAndDirectTo()
    {
        using (Gps gps = new Gps())
        {
            gps.At(51.47, -0.46);
            gps.Click(2080226931);
            Assert.Equal("2080227190", gps.Get<Label>("nearestTitleLabel").Text);
            Assert.Equal("EGLL", Current(gps, "nearestGrid"));
            gps.Click(2080227123);
            gps.Click(2080225619);
            Assert.Equal("2080226169", gps.Get<Label>("nearestTitleLabel").Text);
            Assert.True(gps.Get<DataGridView>("nearestFrequencyGrid").Visible);
            Assert.Equal("OCK", Current(gps, "nearestFrequencyGrid"));
            gps.Click(2080227123);
            gps.Click(2080227275);
            gps.Click(2080225640);
            gps.Click(2080227299);
            // These are the next three lines the program wrote to the simulator, read in order.
            // Each read gives up after two seconds.
            Assert.Equal("2080226221115.30", gps.Received());
            Assert.Equal("2080225868115.30", gps.Received());
            Assert.Equal("2080225887277", gps.Received());
            gps.Click(2080225666);
            Assert.Equal("EPM", Current(gps, "nearestFrequencyGrid"));
            gps.Click(2080226827);
            Assert.True(gps.Get<bool>("directToActive"));
            Assert.Equal("EPM", gps.Get<string>("directToName"));
        }
        // An extra Titles line in the zoom section changes the titles shown on the nearest page.
        using (Gps gps = new Gps(false, "Titles=other"))
        {
            gps.Click(2080226931);
            Assert.Equal("2080227085", gps.Get<Label>("nearestTitleLabel").Text);
            gps.Click(2080225537);
            Assert.Equal("2080226185", gps.Get<Label>("nearestTitleLabel").Text);
        }
    }

    [Fact]
    public void FrequencyFormats()
    {
        using (Gps gps = new Gps())
        {
            // VHF frequencies keep two decimals, so 113.9 becomes "113.90", while ADF drops the
            // fraction, so 316.4 becomes "316".
            Assert.Equal("113.90", gps.Call("FormatVhf", 113.9));
            Assert.Equal("316", gps.Call("FormatAdf", 316.4));
        }
    }
}
