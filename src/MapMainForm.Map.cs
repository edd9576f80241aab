/*
 * Runs the map page of the instrument form. The constructor reads settings, loads the nav data and
 * routes, builds the map layers, starts the simulator link and a one-second timer, then shows the
 * map page. Each tick copies the aircraft's position and heading from the link, redraws the own
 * ship, and re-centres the view, ring and heading line through ApplyZoom. ShowPage switches which
 * panel is visible and rewrites the soft-key labels for that page. pageName records the page, so
 * each line from the link is handled for the page currently shown.
 */
using System;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TatukGIS.NDK;
using Utility;

public sealed partial class MapMainForm
{
    // The range of each zoom level in km: zooming in (a higher level) shows less.
    private static readonly double[] ZoomRanges = { 200, 100, 50, 20, 10, 5, 2 };

    private string pageName = string.Empty;
    private bool ready;
    private bool dragDisabled;
    private double aircraftLat, aircraftLon, aircraftHeading;
    /// <summary>
    /// Index into ZoomRanges, so it must stay within 0 to 6.
    /// </summary>
    private int zoomLevel;
    private bool northUp;
    private string chartFile, titles;
    private bool chartShown, rangeRingShown, headingLineShown, airportsShown, vorShown, ndbShown, intersectionsShown;
    private TGIS_LayerVector rangeRingLayer, rangeRingLabelLayer, headingLineLayer, headingLineLabelLayer;
    private TGIS_LayerVector airportSymbolLayer, airportIdentLayer, airportNameLayer, vorLayer, ndbLayer, intersectionLayer, routeLayer, ownShip;
    private bool directToActive;
    private double directToLat, directToLon, directFromLat, directFromLon;
    private string directToName = string.Empty, directFromName = string.Empty;
    private bool routeActive, readoutUnderlined;
    private string activeRouteId = string.Empty, navigationMode = string.Empty;
    private SimLink simLink;

    /// <summary>
    /// Win32 imports from user32.dll: ReleaseCapture gives up the mouse capture, and SendMessage
    /// delivers a window message and waits until it has been handled.
    /// </summary>
    [DllImport("user32.dll")]
    private static extern bool ReleaseCapture();

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

    public MapMainForm()
    {
        InitializeComponent();
        string section = StringResolver.GetString(2080219323);
        // int.Parse throws on a non-numeric setting, and the value must lie in 0 to 6 or ApplyZoom
        // fails on ZoomRanges. The default of 2 gives a 50 km range.
        zoomLevel = int.Parse(IniFiles.ReadInstrumentIni(section, StringResolver.GetString(2080223926), "2"));
        // The north-up flag is read from the section named by the map page's string, not from
        // section. bool.Parse accepts only true or false, in any letter case.
        northUp = bool.Parse(IniFiles.ReadInstrumentIni(StringResolver.GetString(2080220875), StringResolver.GetString(2080220035), "True"));
        // The default chart name is also the value ShowPage treats as no chart, so the CHART key
        // appears only when another chart is configured.
        chartFile = IniFiles.ReadInstrumentIni(section, "Chart", StringResolver.GetString(2080219660));
        titles = IniFiles.ReadInstrumentIni(section, "Titles", StringResolver.GetString(2080220533));
        dragDisabled = bool.Parse(IniFiles.ReadInstrumentIni(section, "DragDisabled", "False"));
        // LoadNavData must come before BuildLayers, which takes the map extent, the graticule and
        // the category layers from navData rows. BuildLayers in turn creates the layers that
        // ApplyZoom and the tick draw into.
        LoadNavData();
        LoadRoutes();
        BuildLayers();
        // Each line from the link goes to HandleCommand with the page shown when the line arrives
        // and an empty button.
        simLink = new SimLink(IniFiles.ReadInstrumentIni(section, "SimHost", "127.0.0.1"),
            int.Parse(IniFiles.ReadInstrumentIni(section, "SimPort", "5150")),
            line => HandleCommand(pageName, string.Empty, line));
        simLink.Start();
        mapTimer.Start();
        // The aircraft fields are still 0 here, so the first view is centred on latitude 0,
        // longitude 0 until the first tick supplies a position.
        ApplyZoom(zoomLevel);
        ShowPage(StringResolver.GetString(2080220875));
        ready = true;
    }

    private void mapTimer_Tick(object sender, EventArgs e)
    {
        aircraftLat = simLink.Latitude;
        aircraftLon = simLink.Longitude;
        aircraftHeading = simLink.Heading;
        // In north-up mode the first call turns the map back to 0° and re-centres it. The second
        // draws the own ship along the heading without rotating the map. Both calls re-centre, so
        // ApplyZoom runs twice per tick. In track-up mode the single call turns the map to the
        // heading.
        if (northUp)
        {
            ShowPosition(aircraftLat, aircraftLon, 0.0d, true);
            ShowPosition(aircraftLat, aircraftLon, aircraftHeading, true, false);
        }
        else
        {
            ShowPosition(aircraftLat, aircraftLon, aircraftHeading, true);
        }
        RefreshDisplay();
    }

    private void RefreshDisplay()
    {
        diagram.Invalidate();
        mapViewer.Invalidate();
    }

    /// <summary>Shows a page with its soft-key labels and loads what it lists.</summary>
    private void ShowPage(string page)
    {
        string map = StringResolver.GetString(2080220875);
        string route = StringResolver.GetString(2080226422);
        string routeAdd = StringResolver.GetString(2080226520);
        string direct = StringResolver.GetString(2080227104);
        string edit = StringResolver.GetString(2080226355);
        string nearest = StringResolver.GetString(2080227172);
        bool picker = page == routeAdd || page == direct;
        pageName = page;
        mapViewer.Visible = page == map;
        waypointPanel.Visible = page == StringResolver.GetString(2080226608);
        routeGrid.Parent.Visible = page == route;
        legGrid.Parent.Visible = page == edit;
        pickerPanel.Visible = picker;
        nearestPanel.Visible = page == nearest;
        // All twelve labels are cleared first, so nothing from the previous page remains before
        // this page sets its own.
        foreach (PerpetuumSoft.Instrumentation.Model.Label label in new[] { leftLabel1, leftLabel2, leftLabel3, leftLabel4, leftLabel5, leftLabel6, rightLabel1, rightLabel2, rightLabel3, rightLabel4, rightLabel5, rightLabel6 })
        {
            label.Text = string.Empty;
        }
        if (page == map || page == nearest)
        {
            leftLabel6.Text = StringResolver.GetString(2080219978);
            rightLabel1.Text = StringResolver.GetString(2080220006);
            rightLabel2.Text = StringResolver.GetString(2080219984);
            rightLabel3.Text = StringResolver.GetString(2080226602);
        }
        // The direct key shows on every page except edit and the pickers, and the picker branch
        // below sets rightLabel4 itself.
        if (page != edit && !picker)
        {
            rightLabel4.Text = direct;
        }
        if (page == map)
        {
            if (chartFile != StringResolver.GetString(2080219660))
            {
                leftLabel1.Text = "CHART";
            }
            // leftLabel4, which shows one of two strings depending on northUp, stays empty while
            // the chart is shown.
            if (!chartShown)
            {
                leftLabel4.Text = northUp ? StringResolver.GetString(2080226680) : StringResolver.GetString(2080226573);
            }
            leftLabel5.Text = "RING";
            if (directToActive)
            {
                rightLabel5.Text = "CLEAR";
                ShowDirectToReadout(directFromLat, directFromLon, directToLat, directToLon);
            }
            else if (routeActive)
            {
                // RouteRow uses First, so activeRouteId must name an existing route or this line
                // throws.
                leftLabel3.Text = navigationMode + " " + RouteRow(activeRouteId)["Name"];
            }
        }
        else if (page == StringResolver.GetString(2080226608))
        {
            rightLabel5.Text = "SORT";
        }
        else if (page == route)
        {
            routeCount = routeGrid.Rows.Count;
            if (routeActive)
            {
                leftLabel6.Text = "STOP";
            }
            else
            {
                leftLabel5.Text = StringResolver.GetString(2080226314);
            }
            // rightLabel5 and rightLabel6 are set unless the selected route row is the active
            // route.
            if (!routeActive || routeGrid.CurrentRow == null || activeRouteId != routeGrid.CurrentRow.Cells[0].Value.ToString())
            {
                rightLabel6.Text = StringResolver.GetString(2080226343);
                rightLabel5.Text = StringResolver.GetString(2080226349);
            }
        }
        else if (page == edit)
        {
            rightLabel5.Text = StringResolver.GetString(2080226349);
            rightLabel6.Text = StringResolver.GetString(2080226508);
            ListLegs(editedRouteId);
        }
        else if (picker)
        {
            rightLabel5.Text = "SORT";
            if (page == routeAdd)
            {
                rightLabel4.Text = "SAVE";
                rightLabel6.Text = pickerMode == StringResolver.GetString(2080226464) ? StringResolver.GetString(2080226514) : StringResolver.GetString(2080226508);
            }
            else
            {
                rightLabel4.Text = direct;
                rightLabel6.Text = map;
            }
            // The picker filters on the name column when the by-name label is visible, and on the
            // ident column otherwise.
            ListPoints(categoryLabel.Text, pointsByNameLabel.Visible ? StringResolver.GetString(2080226162) : StringResolver.GetString(2080227167));
        }
        else if (page == nearest)
        {
            nearestTitleLabel.Text = titles == StringResolver.GetString(2080220533) ? StringResolver.GetString(2080227190) : StringResolver.GetString(2080227085);
            ListNearest(StringResolver.GetString(2080219978));
        }
        RefreshDisplay();
    }

    /// <summary>The map layers: graticule, chart, the four categories, ring and heading line, route, own ship.</summary>
    private void BuildLayers()
    {
        // The bounds start inverted so that the first row replaces them. With no rows they stay
        // inverted, and the graticule loops below draw nothing.
        double minLat = 90, maxLat = -90, minLon = 180, maxLon = -180;
        foreach (DataRow row in navData.Rows)
        {
            minLat = Math.Min(minLat, (double)row[2]);
            maxLat = Math.Max(maxLat, (double)row[2]);
            minLon = Math.Min(minLon, (double)row[3]);
            maxLon = Math.Max(maxLon, (double)row[3]);
        }
        TGIS_LayerVector graticule = Layer("graticule", Color.DimGray);
        // Draws whole-degree lines with a 2° margin. Rows spanning latitude 47.3 to 49.8 give
        // parallels 45 through 52, which is eight lines.
        for (double lon = Math.Floor(minLon) - 2; lon <= Math.Ceiling(maxLon) + 2; lon++)
        {
            graticule.AddLine(new TGIS_Point(lon, Math.Floor(minLat) - 2), new TGIS_Point(lon, Math.Ceiling(maxLat) + 2));
        }
        for (double lat = Math.Floor(minLat) - 2; lat <= Math.Ceiling(maxLat) + 2; lat++)
        {
            graticule.AddLine(new TGIS_Point(Math.Floor(minLon) - 2, lat), new TGIS_Point(Math.Ceiling(maxLon) + 2, lat));
        }
        // The chart is fitted to the nav data's bounding box, without the margin, and starts
        // inactive.
        mapViewer.Add(new TGIS_LayerPixel(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, chartFile),
            new TGIS_Extent(minLon, minLat, maxLon, maxLat)) { Name = "chart", Active = false });
        airportSymbolLayer = CategoryLayer(2080219978, -1, Color.Cyan);
        airportIdentLayer = CategoryLayer(2080219978, 0, Color.Cyan);
        airportNameLayer = CategoryLayer(2080219978, 1, Color.Cyan);
        vorLayer = CategoryLayer(2080220006, 0, Color.Lime);
        ndbLayer = CategoryLayer(2080219984, 0, Color.Orange);
        intersectionLayer = CategoryLayer(2080226602, 0, Color.Yellow);
        rangeRingLayer = Layer("ring", Color.White);
        rangeRingLabelLayer = Layer("ring label", Color.White);
        headingLineLayer = Layer("heading line", Color.White);
        headingLineLabelLayer = Layer("heading label", Color.White);
        // The ring and heading line start hidden, though ApplyZoom still fills them.
        foreach (TGIS_LayerVector layer in new[] { rangeRingLayer, rangeRingLabelLayer, headingLineLayer, headingLineLabelLayer })
        {
            layer.Active = false;
        }
        routeLayer = Layer("route", Color.Magenta);
        ownShip = Layer("own ship", Color.White);
    }

    private TGIS_LayerVector Layer(string name, Color color)
    {
        TGIS_LayerVector layer = new TGIS_LayerVector { Name = name, Color = color };
        mapViewer.Add(layer);
        return layer;
    }

    /// <summary>The points of a category: symbols (column -1), idents (0) or names (1, on a second line).</summary>
    private TGIS_LayerVector CategoryLayer(int category, int column, Color color)
    {
        TGIS_LayerVector layer = Layer(StringResolver.GetString(category), color);
        foreach (DataRow row in navData.Rows)
        {
            if ((string)row[4] == layer.Name)
            {
                // Points are (longitude, latitude). Symbols get no label, names get a leading line
                // break so they sit under the ident, and idents are used as they are.
                layer.AddPoint(new TGIS_Point((double)row[3], (double)row[2]), column < 0 ? null : (column == 1 ? "\n" : string.Empty) + row[column]);
            }
        }
        return layer;
    }

    /// <summary>Applies a zoom level round the aircraft and rebuilds the ring and heading line.</summary>
    private void ApplyZoom(int level)
    {
        double range = ZoomRanges[level];
        // The points range km due north and due east of the aircraft give the half-height and
        // half-width, and the extent mirrors them about the aircraft. With the aircraft at
        // longitude 8.0 and the east point at 8.7, the view spans 7.3 to 8.7.
        double[] north = GeoMath.DestinationPoint(aircraftLat, aircraftLon, 0, range, MapConfig.earth);
        double[] east = GeoMath.DestinationPoint(aircraftLat, aircraftLon, 90, range, MapConfig.earth);
        mapViewer.VisibleExtent = new TGIS_Extent(2 * aircraftLon - east[1], 2 * aircraftLat - north[0], east[1], north[0]);
        string label = range.ToString(CultureInfo.InvariantCulture) + " km";
        // Holds 37 points at 0°, 10° … 360°; the last repeats the first so the line closes the
        // ring.
        TGIS_Point[] ring = new TGIS_Point[37];
        for (int i = 0; i < ring.Length; i++)
        {
            double[] point = GeoMath.DestinationPoint(aircraftLat, aircraftLon, i * 10, range, MapConfig.earth);
            ring[i] = new TGIS_Point(point[1], point[0]);
        }
        double[] end = GeoMath.DestinationPoint(aircraftLat, aircraftLon, aircraftHeading, range, MapConfig.earth);
        foreach (TGIS_LayerVector layer in new[] { rangeRingLayer, rangeRingLabelLayer, headingLineLayer, headingLineLabelLayer })
        {
            // The layers are cleared first so that each call replaces the ring and heading line
            // rather than adding to them.
            layer.Clear();
        }
        rangeRingLayer.AddLine(ring);
        // Both labels show the range, one at the ring's north point and one at the heading line's
        // end.
        rangeRingLabelLayer.AddPoint(ring[0], label);
        headingLineLayer.AddLine(new TGIS_Point(aircraftLon, aircraftLat), new TGIS_Point(end[1], end[0]));
        headingLineLabelLayer.AddPoint(new TGIS_Point(end[1], end[0]), label);
        mapViewer.Invalidate();
    }

    private void ShowPosition(double lat, double lon, double angle, bool center)
    {
        ShowPosition(lat, lon, angle, center, true);
    }

    /// <summary>
    /// Draws the own ship at lat, lon with heading angle. With rotateMap the map turns so that
    /// angle points up (track up); without it the map stays (north up). center keeps the map,
    /// the ring and the heading line round the aircraft.
    /// </summary>
    private void ShowPosition(double lat, double lon, double angle, bool center, bool rotateMap)
    {
        if (rotateMap)
        {
            mapViewer.RotationAngle = angle;
        }
        // The nose line is one eighth of the range, which is 6.25 km at the 50 km level.
        double[] nose = GeoMath.DestinationPoint(lat, lon, angle, ZoomRanges[zoomLevel] / 8, MapConfig.earth);
        ownShip.Clear();
        ownShip.AddPoint(new TGIS_Point(lon, lat), null);
        ownShip.AddLine(new TGIS_Point(lon, lat), new TGIS_Point(nose[1], nose[0]));
        if (center)
        {
            // ApplyZoom centres on the aircraft fields, not on lat and lon, so the view stays on
            // the aircraft whatever coordinates were passed in.
            ApplyZoom(zoomLevel);
        }
    }
}
