/*
 * Tests of route editing, built from key clicks through the NewRoute helper and checked through
 * the leg and route grids, the page id and labels. Legs flattens the leg grid so a whole route
 * compares as one string.
 */
using System.Windows.Forms;
using TatukGIS.NDK;
using Xunit;

public class RouteTests
{
    private static string Legs(Gps gps)
    {
        string legs = string.Empty;
        foreach (DataGridViewRow row in gps.Get<DataGridView>("legGrid").Rows)
        {
            // Each leg becomes number:ident:column 6; column 6 is a running total, as the last
            // leg's 125 matches the route total in the route grid.
            legs += row.Cells[0].Value + ":" + row.Cells[1].Value + ":" + row.Cells[6].Value + " ";
        }
        return legs.Trim();
    }

    /// <summary>A new route of the airports in rows first, second... of the picker, saved, on the RTE EDIT page.</summary>
    private static void NewRoute(Gps gps, params int[] rows)
    {
        gps.Click(2080226907);
        gps.Click(2080226873);
        gps.Click(2080227038);
        foreach (int row in rows)
        {
            // A row of 0 confirms without pressing the moving key.
            for (int i = 0; i < row; i++)
            {
                gps.Click(2080225666);
            }
            gps.Click(2080227038);
        }
        gps.Click(2080226827);
    }

    [Fact]
    public void NewRouteLegsAreSavedWithCoursesAndTotals()
    {
        using (Gps gps = new Gps())
        {
            NewRoute(gps, 0, 1, 2);
            Assert.Equal("2080226355", gps.Page);
            // The totals are cumulative: 0 at the start, 81.8 after EGKK and 125 after EGLC.
            Assert.Equal("1:EGGW:0 2:EGKK:81.8 3:EGLC:125", Legs(gps));
            Assert.Equal("171", gps.Get<DataGridView>("legGrid").Rows[1].Cells[4].Value.ToString());
            gps.Click(2080226907);
            DataGridViewRow route = gps.Get<DataGridView>("routeGrid").CurrentRow;
            // The route list shows the name from first to last ident, the leg count and the total.
            Assert.Equal("EGGW-EGLC 3 125", route.Cells[1].Value + " " + route.Cells[2].Value + " " + route.Cells[3].Value);
        }
        using (Gps gps = new Gps(true))
        {
            gps.Click(2080226907);
            gps.Click(2080227038);
            // A harness built with true must reload the saved legs unchanged.
            Assert.Equal("1:EGGW:0 2:EGKK:81.8 3:EGLC:125", Legs(gps));
        }
    }

    [Fact]
    public void InsertGoesAfterTheCurrentLegOrIntoAnEmptyRoute()
    {
        using (Gps gps = new Gps())
        {
            // With no rows this saves an empty route, the case where an insert has no current leg.
            NewRoute(gps);
            gps.Click(2080226873);
            Assert.Equal("2080226514", gps.Label("rightLabel6"));
            gps.Click(2080227038);
            Assert.Equal("2080226355", gps.Page);
            Assert.Equal("1:EGGW:0", Legs(gps));
            gps.Click(2080227038);
            gps.Click(2080225666);
            gps.Click(2080227038);
            gps.Click(2080226827);
            gps.Click(2080226873);
            gps.Click(2080225666);
            gps.Click(2080225666);
            gps.Click(2080227038);
            // The later insert landed after EGLC, and the totals run 50.4 then 93.7, so each new
            // leg adds to the one before.
            Assert.Equal("1:EGGW:0 2:EGLC:50.4 3:EGKK:93.7", Legs(gps));
        }
    }

    [Fact]
    public void DeletingALegRenumbersAndTotalsAgain()
    {
        using (Gps gps = new Gps())
        {
            NewRoute(gps, 0, 1, 2);
            gps.Click(2080225666);
            // Deleting the middle leg renumbers EGLC to 2 and recomputes its total from 125 to the
            // direct 50.4.
            gps.Click(2080226848);
            Assert.Equal("1:EGGW:0 2:EGLC:50.4", Legs(gps));
            Assert.Equal(2, gps.Get<int>("legCount"));
        }
    }

    [Fact]
    public void ActiveRouteShowsOnTheMapAndIsNotDeleted()
    {
        using (Gps gps = new Gps())
        {
            NewRoute(gps, 0, 1);
            NewRoute(gps, 2, 1);
            gps.Click(2080226907);
            // After this key the current row's first cell is "1", so the first route is the one
            // activated below.
            gps.Click(2080225782);
            Assert.Equal("1", gps.Get<DataGridView>("routeGrid").CurrentRow.Cells[0].Value);
            gps.Click(2080226981);
            Assert.Equal("2080220875", gps.Page);
            // The two-leg route EGGW-EGKK gives two points on the route layer.
            Assert.Equal(2, gps.Get<TGIS_LayerVector>("routeLayer").Points.Count);
            Assert.Equal("2080220742 EGGW-EGKK", gps.Label("leftLabel3"));
            gps.Click(2080226907);
            Assert.Equal(string.Empty, gps.Label("leftLabel5"));
            Assert.Equal(string.Empty, gps.Label("rightLabel6"));
            // Delete is pressed on the active route and the count stays 2.
            gps.Click(2080226848);
            Assert.Equal(2, gps.Get<int>("routeCount"));
            gps.Click(2080225666);
            Assert.Equal("2080226343", gps.Label("rightLabel6"));
            gps.Click(2080225782);
            Assert.Equal(string.Empty, gps.Label("rightLabel5"));
            // This deactivates the route, clearing its lines from the map, after which delete
            // lowers the count to 1.
            gps.Click(2080227002);
            Assert.False(gps.Get<bool>("routeActive"));
            Assert.Equal("2080226314", gps.Label("leftLabel5"));
            Assert.Empty(gps.Get<TGIS_LayerVector>("routeLayer").Lines);
            gps.Click(2080226848);
            Assert.Equal(1, gps.Get<int>("routeCount"));
        }
    }
}
