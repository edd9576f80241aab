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

    private string layerName = string.Empty;
    private bool du;
    private bool dragDisabled;
    // Aircraft latitude, longitude and heading.
    private double bv, bw, cn;
    private int cm;
    private bool ft;
    private string cu, cw;
    private bool dr, dp, dq, dk, dm, dl, dn;
    private TGIS_LayerVector ei, ek, ej, el, eh, en, em, eg, ef, eo, co, ownShip;
    // Direct-to: target cf, cg, ch and start cj, ck, ci.
    private bool hx;
    private double cf, cg, cj, ck;
    private string ch = string.Empty, ci = string.Empty;
    private bool hy, ga;
    private string hz = string.Empty, ia = string.Empty;
    private SimLink an;

    [DllImport("user32.dll")]
    private static extern bool ReleaseCapture();

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

    public MapMainForm()
    {
        InitializeComponent();
        string section = StringResolver.GetString(2080219323);
        cm = int.Parse(IniFiles.ReadInstrumentIni(section, StringResolver.GetString(2080223926), "2"));
        ft = bool.Parse(IniFiles.ReadInstrumentIni(StringResolver.GetString(2080220875), StringResolver.GetString(2080220035), "True"));
        cu = IniFiles.ReadInstrumentIni(section, "Chart", StringResolver.GetString(2080219660));
        cw = IniFiles.ReadInstrumentIni(section, "Titles", StringResolver.GetString(2080220533));
        dragDisabled = bool.Parse(IniFiles.ReadInstrumentIni(section, "DragDisabled", "False"));
        LoadNavData();
        LoadRoutes();
        BuildLayers();
        an = new SimLink(IniFiles.ReadInstrumentIni(section, "SimHost", "127.0.0.1"),
            int.Parse(IniFiles.ReadInstrumentIni(section, "SimPort", "5150")),
            line => HandleCommand(layerName, string.Empty, line));
        an.Start();
        ed.Start();
        li(cm);
        li(StringResolver.GetString(2080220875));
        du = true;
    }

    private void ed_Tick(object sender, EventArgs e)
    {
        bv = an.Latitude;
        bw = an.Longitude;
        cn = an.Heading;
        if (ft)
        {
            li(bv, bw, 0.0d, true);
            li(bv, bw, cn, true, false);
        }
        else
        {
            li(bv, bw, cn, true);
        }
        RefreshDisplay();
    }

    private void RefreshDisplay()
    {
        diagram.Invalidate();
        mapViewer.Invalidate();
    }

    /// <summary>Shows a page with its soft-key labels and loads what it lists.</summary>
    private void li(string page)
    {
        string map = StringResolver.GetString(2080220875);
        string route = StringResolver.GetString(2080226422);
        string routeAdd = StringResolver.GetString(2080226520);
        string direct = StringResolver.GetString(2080227104);
        string edit = StringResolver.GetString(2080226355);
        string nearest = StringResolver.GetString(2080227172);
        bool picker = page == routeAdd || page == direct;
        layerName = page;
        mapViewer.Visible = page == map;
        waypointPanel.Visible = page == StringResolver.GetString(2080226608);
        js.Parent.Visible = page == route;
        jx.Parent.Visible = page == edit;
        pickerPanel.Visible = picker;
        nearestPanel.Visible = page == nearest;
        foreach (PerpetuumSoft.Instrumentation.Model.Label label in new[] { ew, ex, ey, fa, fl, fm, fn, fo, fp, ff, fg, fi })
        {
            label.Text = string.Empty;
        }
        if (page == map || page == nearest)
        {
            fm.Text = StringResolver.GetString(2080219978);
            fn.Text = StringResolver.GetString(2080220006);
            fo.Text = StringResolver.GetString(2080219984);
            fp.Text = StringResolver.GetString(2080226602);
        }
        if (page != edit && !picker)
        {
            ff.Text = direct;
        }
        if (page == map)
        {
            if (cu != StringResolver.GetString(2080219660))
            {
                ew.Text = "CHART";
            }
            if (!dr)
            {
                fa.Text = ft ? StringResolver.GetString(2080226680) : StringResolver.GetString(2080226573);
            }
            fl.Text = "RING";
            if (hx)
            {
                fg.Text = "CLEAR";
                li(cj, ck, cf, cg);
            }
            else if (hy)
            {
                ey.Text = ia + " " + RouteRow(hz)["Name"];
            }
        }
        else if (page == StringResolver.GetString(2080226608))
        {
            fg.Text = "SORT";
        }
        else if (page == route)
        {
            dy = js.Rows.Count;
            if (hy)
            {
                fm.Text = "STOP";
            }
            else
            {
                fl.Text = StringResolver.GetString(2080226314);
            }
            if (!hy || js.CurrentRow == null || hz != js.CurrentRow.Cells[0].Value.ToString())
            {
                fi.Text = StringResolver.GetString(2080226343);
                fg.Text = StringResolver.GetString(2080226349);
            }
        }
        else if (page == edit)
        {
            fg.Text = StringResolver.GetString(2080226349);
            fi.Text = StringResolver.GetString(2080226508);
            ln(ib);
        }
        else if (picker)
        {
            fg.Text = "SORT";
            if (page == routeAdd)
            {
                ff.Text = "SAVE";
                fi.Text = dv == StringResolver.GetString(2080226464) ? StringResolver.GetString(2080226514) : StringResolver.GetString(2080226508);
            }
            else
            {
                ff.Text = direct;
                fi.Text = map;
            }
            ln(ko.Text, kh.Visible ? StringResolver.GetString(2080226162) : StringResolver.GetString(2080227167));
        }
        else if (page == nearest)
        {
            kv.Text = cw == StringResolver.GetString(2080220533) ? StringResolver.GetString(2080227190) : StringResolver.GetString(2080227085);
            lq(StringResolver.GetString(2080219978));
        }
        RefreshDisplay();
    }

    /// <summary>The map layers: graticule, chart, the four categories, ring and heading line, route, own ship.</summary>
    private void BuildLayers()
    {
        double minLat = 90, maxLat = -90, minLon = 180, maxLon = -180;
        foreach (DataRow row in navData.Rows)
        {
            minLat = Math.Min(minLat, (double)row[2]);
            maxLat = Math.Max(maxLat, (double)row[2]);
            minLon = Math.Min(minLon, (double)row[3]);
            maxLon = Math.Max(maxLon, (double)row[3]);
        }
        TGIS_LayerVector graticule = Layer("graticule", Color.DimGray);
        for (double lon = Math.Floor(minLon) - 2; lon <= Math.Ceiling(maxLon) + 2; lon++)
        {
            graticule.AddLine(new TGIS_Point(lon, Math.Floor(minLat) - 2), new TGIS_Point(lon, Math.Ceiling(maxLat) + 2));
        }
        for (double lat = Math.Floor(minLat) - 2; lat <= Math.Ceiling(maxLat) + 2; lat++)
        {
            graticule.AddLine(new TGIS_Point(Math.Floor(minLon) - 2, lat), new TGIS_Point(Math.Ceiling(maxLon) + 2, lat));
        }
        mapViewer.Add(new TGIS_LayerPixel(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, cu),
            new TGIS_Extent(minLon, minLat, maxLon, maxLat)) { Name = "chart", Active = false });
        eh = CategoryLayer(2080219978, -1, Color.Cyan);
        en = CategoryLayer(2080219978, 0, Color.Cyan);
        em = CategoryLayer(2080219978, 1, Color.Cyan);
        eg = CategoryLayer(2080220006, 0, Color.Lime);
        ef = CategoryLayer(2080219984, 0, Color.Orange);
        eo = CategoryLayer(2080226602, 0, Color.Yellow);
        ei = Layer("ring", Color.White);
        ek = Layer("ring label", Color.White);
        ej = Layer("heading line", Color.White);
        el = Layer("heading label", Color.White);
        foreach (TGIS_LayerVector layer in new[] { ei, ek, ej, el })
        {
            layer.Active = false;
        }
        co = Layer("route", Color.Magenta);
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
                layer.AddPoint(new TGIS_Point((double)row[3], (double)row[2]), column < 0 ? null : (column == 1 ? "\n" : string.Empty) + row[column]);
            }
        }
        return layer;
    }

    /// <summary>Applies a zoom level round the aircraft and rebuilds the ring and heading line.</summary>
    private void li(int level)
    {
        double range = ZoomRanges[level];
        double[] north = GeoMath.DestinationPoint(bv, bw, 0, range, MapConfig.earth);
        double[] east = GeoMath.DestinationPoint(bv, bw, 90, range, MapConfig.earth);
        mapViewer.VisibleExtent = new TGIS_Extent(2 * bw - east[1], 2 * bv - north[0], east[1], north[0]);
        string label = range.ToString(CultureInfo.InvariantCulture) + " km";
        TGIS_Point[] ring = new TGIS_Point[37];
        for (int i = 0; i < ring.Length; i++)
        {
            double[] point = GeoMath.DestinationPoint(bv, bw, i * 10, range, MapConfig.earth);
            ring[i] = new TGIS_Point(point[1], point[0]);
        }
        double[] end = GeoMath.DestinationPoint(bv, bw, cn, range, MapConfig.earth);
        foreach (TGIS_LayerVector layer in new[] { ei, ek, ej, el })
        {
            layer.Clear();
        }
        ei.AddLine(ring);
        ek.AddPoint(ring[0], label);
        ej.AddLine(new TGIS_Point(bw, bv), new TGIS_Point(end[1], end[0]));
        el.AddPoint(new TGIS_Point(end[1], end[0]), label);
        mapViewer.Invalidate();
    }

    private void li(double lat, double lon, double angle, bool center)
    {
        li(lat, lon, angle, center, true);
    }

    /// <summary>
    /// Draws the own ship at lat, lon with heading angle. With rotateMap the map turns so that
    /// angle points up (track up); without it the map stays (north up). center keeps the map,
    /// the ring and the heading line round the aircraft.
    /// </summary>
    private void li(double lat, double lon, double angle, bool center, bool rotateMap)
    {
        if (rotateMap)
        {
            mapViewer.RotationAngle = angle;
        }
        double[] nose = GeoMath.DestinationPoint(lat, lon, angle, ZoomRanges[cm] / 8, MapConfig.earth);
        ownShip.Clear();
        ownShip.AddPoint(new TGIS_Point(lon, lat), null);
        ownShip.AddLine(new TGIS_Point(lon, lat), new TGIS_Point(nose[1], nose[0]));
        if (center)
        {
            li(cm);
        }
    }
}
