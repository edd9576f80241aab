using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TatukGIS.NDK;

public sealed partial class MapMainForm
{
    // navdata.csv in the column order of the grids: Ident, Name, Lat, Lon, Type, Freq.
    private readonly DataTable navData = new DataTable();
    private string pendingKey = string.Empty;
    private int pointCount, nearestCount;

    private void LoadNavData()
    {
        navData.Columns.Add(StringResolver.GetString(2080227167));
        navData.Columns.Add(StringResolver.GetString(2080226162));
        navData.Columns.Add("Lat", typeof(double));
        navData.Columns.Add("Lon", typeof(double));
        navData.Columns.Add("Type");
        navData.Columns.Add("Freq", typeof(double));
        foreach (string line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "navdata.csv")).Skip(1))
        {
            // Ident,Name,Type,Lat,Lon,Freq
            string[] cells = line.Split(',');
            navData.Rows.Add(cells[0], cells[1], double.Parse(cells[3], CultureInfo.InvariantCulture),
                double.Parse(cells[4], CultureInfo.InvariantCulture), cells[2],
                cells[5].Length == 0 ? (object)DBNull.Value : double.Parse(cells[5], CultureInfo.InvariantCulture));
        }
        // Columns of its own, so that the grid keeps them, and their sort, when it is first shown.
        waypointGrid.AutoGenerateColumns = false;
        foreach (DataColumn column in navData.Columns)
        {
            waypointGrid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column.ColumnName, HeaderText = column.ColumnName });
        }
        waypointGrid.DataSource = navData;
        waypointGrid.Sort(waypointGrid.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
    }

    /// <summary>Selects the first waypoint whose ident starts with text.</summary>
    private void SelectByIdent(string text)
    {
        SelectFirst(waypointGrid, 0, text);
    }

    /// <summary>Selects the first waypoint whose name starts with text.</summary>
    private void SelectByName(string text)
    {
        SelectFirst(waypointGrid, 1, text);
    }

    private static void SelectFirst(DataGridView grid, int column, string text)
    {
        foreach (DataGridViewRow row in grid.Rows)
        {
            if (row.Cells[column].Value.ToString().StartsWith(text, StringComparison.OrdinalIgnoreCase))
            {
                grid.CurrentCell = row.Cells[0];
                return;
            }
        }
    }

    /// <summary>A one-letter or one-digit key becomes the pending character of the search.</summary>
    private void EnterCharacter(string button, string key)
    {
        if (key.Length == 1 && char.IsLetterOrDigit(key[0]))
        {
            if (pageName == StringResolver.GetString(2080226608))
            {
                waypointPendingLabel.Text = key;
            }
            else
            {
                pointPendingLabel.Text = key;
            }
            pendingKey = key;
        }
    }

    /// <summary>The ident of the nearest point within radiusKm, or "".</summary>
    private string FindNearest(double lat, double lon, double radiusKm)
    {
        string nearest = string.Empty;
        double best = radiusKm;
        foreach (DataRow row in navData.Rows)
        {
            double distance = GeoMath.HaversineDistance(lat, lon, (double)row[2], (double)row[3]);
            if (distance <= best)
            {
                best = distance;
                nearest = (string)row[0];
            }
        }
        return nearest;
    }

    /// <summary>Lists the points of a category whose filter column starts with the search text, sorted by it.</summary>
    private void ListPoints(string category, string filter)
    {
        DataTable points = navData.Clone();
        foreach (DataRow row in navData.Rows.Cast<DataRow>()
            .Where(r => (string)r[4] == category && r[filter].ToString().StartsWith(pointSearchLabel.Text, StringComparison.OrdinalIgnoreCase))
            .OrderBy(r => r[filter].ToString(), StringComparer.Ordinal))
        {
            points.ImportRow(row);
        }
        pointGrid.DataSource = points;
        pointCount = points.Rows.Count;
    }

    /// <summary>The nearest 20 points of a category from the aircraft, with frequencies for VOR and NDB.</summary>
    private void ListNearest(string category)
    {
        bool tuned = category == StringResolver.GetString(2080220006) || category == StringResolver.GetString(2080219984);
        DataTable nearest = new DataTable();
        nearest.Columns.Add(StringResolver.GetString(2080227167));
        nearest.Columns.Add(StringResolver.GetString(2080226162));
        if (tuned)
        {
            nearest.Columns.Add("Freq", typeof(double));
        }
        nearest.Columns.Add("Distance", typeof(double));
        nearest.Columns.Add("Lat", typeof(double));
        nearest.Columns.Add("Lon", typeof(double));
        foreach (var point in navData.Rows.Cast<DataRow>().Where(r => (string)r[4] == category)
            .Select(r => new { Row = r, Distance = GeoMath.HaversineDistance(aircraftLat, aircraftLon, (double)r[2], (double)r[3]) })
            .OrderBy(p => p.Distance).Take(20))
        {
            DataRow row = point.Row;
            List<object> cells = new List<object> { row[0], row[1] };
            if (tuned)
            {
                cells.Add(row[5]);
            }
            cells.Add(Math.Round(point.Distance, 1));
            cells.Add(row[2]);
            cells.Add(row[3]);
            nearest.Rows.Add(cells.ToArray());
        }
        DataGridView grid = tuned ? nearestFrequencyGrid : nearestGrid;
        grid.DataSource = nearest;
        nearestGrid.Visible = !tuned;
        nearestFrequencyGrid.Visible = tuned;
        nearestCount = nearest.Rows.Count;
        bool vor = category == StringResolver.GetString(2080220006);
        leftLabel1.Text = vor ? StringResolver.GetString(2080226221) : string.Empty;
        leftLabel2.Text = vor ? StringResolver.GetString(2080225868) : string.Empty;
        leftLabel3.Text = category == StringResolver.GetString(2080219984) ? StringResolver.GetString(2080225887) : string.Empty;
    }

    /// <summary>A VHF frequency in MHz.</summary>
    private string FormatVhf(double frequency)
    {
        return frequency.ToString("0.00", CultureInfo.InvariantCulture);
    }

    /// <summary>An ADF frequency in kHz.</summary>
    private string FormatAdf(double frequency)
    {
        return frequency.ToString("0", CultureInfo.InvariantCulture);
    }

    /// <summary>Clears the route layer and ends the direct-to.</summary>
    private void ClearDirectTo()
    {
        routeLayer.Clear();
        directToActive = false;
    }

    /// <summary>Draws the direct-to line with its two names.</summary>
    private void DrawDirectTo(string fromName, string toName, double fromLat, double fromLon, double toLat, double toLon, TGIS_LayerVector layer)
    {
        layer.AddLine(new TGIS_Point(fromLon, fromLat), new TGIS_Point(toLon, toLat));
        layer.AddPoint(new TGIS_Point(fromLon, fromLat), fromName);
        layer.AddPoint(new TGIS_Point(toLon, toLat), toName);
    }

    /// <summary>Shows the direct-to's target, course and distance as the nav readout.</summary>
    private void ShowDirectToReadout(double fromLat, double fromLon, double toLat, double toLon)
    {
        leftLabel3.Text = directToName + " " + GeoMath.InitialBearing(fromLat, fromLon, toLat, toLon).ToString("000", CultureInfo.InvariantCulture)
            + "° " + GeoMath.HaversineDistance(fromLat, fromLon, toLat, toLon).ToString("0.0", CultureInfo.InvariantCulture) + " km";
    }
}
