using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using TatukGIS.NDK;

public sealed partial class MapMainForm
{
    // Tables Route (Id, Name, Legs, Distance) and Leg (Seq, Ident, Lat, Lon, Course, Distance, Total, RouteId).
    private readonly DataSet routeData = new DataSet("Routes");
    private int routeCount, legCount;
    private string editedRouteId = string.Empty, pickerMode = string.Empty, insertAfterLeg = string.Empty;

    private static string RoutesPath
    {
        get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "routes.xml"); }
    }

    private void LoadRoutes()
    {
        DataTable routes = routeData.Tables.Add("Route");
        routes.Columns.Add("Id");
        routes.Columns.Add("Name");
        routes.Columns.Add("Legs", typeof(int));
        routes.Columns.Add("Distance", typeof(double));
        DataTable legs = routeData.Tables.Add("Leg");
        legs.Columns.Add("Seq", typeof(int));
        legs.Columns.Add("Ident");
        foreach (string column in new[] { "Lat", "Lon", "Course", "Distance", "Total" })
        {
            legs.Columns.Add(column, typeof(double));
        }
        legs.Columns.Add("RouteId");
        if (File.Exists(RoutesPath))
        {
            routeData.ReadXml(RoutesPath);
        }
        routeGrid.DataSource = routes;
        routeCount = routes.Rows.Count;
    }

    private DataRow RouteRow(string routeId)
    {
        return routeData.Tables["Route"].Rows.Cast<DataRow>().First(r => (string)r["Id"] == routeId);
    }

    /// <summary>The legs of a route by Seq.</summary>
    private List<DataRow> Legs(string routeId)
    {
        return routeData.Tables["Leg"].Rows.Cast<DataRow>().Where(r => (string)r["RouteId"] == routeId).OrderBy(r => (int)r["Seq"]).ToList();
    }

    /// <summary>Adds a new empty route as the last row of routeGrid.</summary>
    private void AddRoute()
    {
        int id = 1;
        foreach (DataRow row in routeData.Tables["Route"].Rows)
        {
            id = Math.Max(id, int.Parse((string)row["Id"]) + 1);
        }
        routeData.Tables["Route"].Rows.Add(id.ToString(), string.Empty, 0, 0.0d);
        routeCount = routeGrid.Rows.Count;
    }

    /// <summary>Deletes a route and its legs, unless it is the active route.</summary>
    private void DeleteRoute(string routeId)
    {
        if (routeActive && activeRouteId == routeId)
        {
            return;
        }
        foreach (DataRow leg in Legs(routeId))
        {
            leg.Delete();
        }
        RouteRow(routeId).Delete();
        routeData.AcceptChanges();
        routeData.WriteXml(RoutesPath);
        routeCount = routeGrid.Rows.Count;
    }

    /// <summary>Renumbers the legs 1..n and computes each one's course, distance and total from the previous leg.</summary>
    private void ComputeLegs(string routeId)
    {
        List<DataRow> legs = Legs(routeId);
        double total = 0;
        for (int i = 0; i < legs.Count; i++)
        {
            double course = 0, distance = 0;
            if (i > 0)
            {
                course = GeoMath.InitialBearing((double)legs[i - 1]["Lat"], (double)legs[i - 1]["Lon"], (double)legs[i]["Lat"], (double)legs[i]["Lon"]);
                distance = GeoMath.HaversineDistance((double)legs[i - 1]["Lat"], (double)legs[i - 1]["Lon"], (double)legs[i]["Lat"], (double)legs[i]["Lon"]);
            }
            total += distance;
            legs[i]["Seq"] = i + 1;
            legs[i]["Course"] = Math.Round(course);
            legs[i]["Distance"] = Math.Round(distance, 1);
            legs[i]["Total"] = Math.Round(total, 1);
        }
    }

    /// <summary>Updates the route's row from its legs and saves the routes.</summary>
    private void SaveRoute(string routeId)
    {
        List<DataRow> legs = Legs(routeId);
        DataRow route = RouteRow(routeId);
        route["Name"] = legs.Count == 0 ? string.Empty : legs[0]["Ident"] + "-" + legs[legs.Count - 1]["Ident"];
        route["Legs"] = legs.Count;
        route["Distance"] = legs.Count == 0 ? 0.0d : legs[legs.Count - 1]["Total"];
        routeData.WriteXml(RoutesPath);
    }

    /// <summary>Reloads the route list and selects a route.</summary>
    private void SelectRoute(string routeId)
    {
        routeCount = routeGrid.Rows.Count;
        foreach (System.Windows.Forms.DataGridViewRow row in routeGrid.Rows)
        {
            if (row.Cells[0].Value.ToString() == routeId)
            {
                routeGrid.CurrentCell = row.Cells[0];
            }
        }
    }

    /// <summary>Lists a route's legs in legGrid.</summary>
    private void ListLegs(string routeId)
    {
        DataTable legs = routeData.Tables["Leg"].Clone();
        foreach (DataRow leg in Legs(routeId))
        {
            legs.ImportRow(leg);
        }
        legGrid.DataSource = legs;
        legCount = legs.Rows.Count;
    }

    /// <summary>Draws the route's legs into the route layer.</summary>
    private void DrawRoute(string routeId, bool draw)
    {
        if (draw)
        {
            List<DataRow> legs = Legs(routeId);
            TGIS_Point[] points = legs.Select(leg => new TGIS_Point((double)leg["Lon"], (double)leg["Lat"])).ToArray();
            routeLayer.AddLine(points);
            for (int i = 0; i < points.Length; i++)
            {
                routeLayer.AddPoint(points[i], (string)legs[i]["Ident"]);
            }
        }
    }

    /// <summary>Appends a leg to a route.</summary>
    private void AppendLeg(string routeId, string ident, string lat, string lon)
    {
        routeData.Tables["Leg"].Rows.Add(Legs(routeId).Count + 1, ident, double.Parse(lat), double.Parse(lon), 0.0d, 0.0d, 0.0d, routeId);
    }

    /// <summary>Inserts a leg after leg number after; a route with no legs takes it first.</summary>
    private void InsertLeg(string routeId, string after, string ident, string lat, string lon)
    {
        int seq;
        int.TryParse(after, out seq);
        foreach (DataRow leg in Legs(routeId))
        {
            if ((int)leg["Seq"] > seq)
            {
                leg["Seq"] = (int)leg["Seq"] + 1;
            }
        }
        routeData.Tables["Leg"].Rows.Add(seq + 1, ident, double.Parse(lat), double.Parse(lon), 0.0d, 0.0d, 0.0d, routeId);
    }

    /// <summary>Deletes a leg, then renumbers, lists and saves the route.</summary>
    private void DeleteLeg(string routeId, string seq)
    {
        foreach (DataRow leg in Legs(routeId))
        {
            if (leg["Seq"].ToString() == seq)
            {
                leg.Delete();
            }
        }
        routeData.AcceptChanges();
        ComputeLegs(routeId);
        ListLegs(routeId);
        SaveRoute(routeId);
    }
}
