/*
 * Spherical-earth helpers work in degrees and convert through ToRadians and ToDegrees.
 * HaversineDistance gives the great-circle distance, InitialBearing the starting compass bearing,
 * and DestinationPoint the point reached from a start, a bearing and a distance. Program starts
 * the Windows Forms application by running MapMainForm.
 */
using System;
using System.Windows.Forms;

public static class GeoMath
{
    /// <summary>
    /// 两点距离
    /// </summary>
    /// <param name="lat_a">纬度1</param>
    /// <param name="lng_a">经度1</param>
    /// <param name="lat_b">纬度2</param>
    /// <param name="lng_b">经度2</param>
    /// <returns>返回距离 单位 km</returns>
    public static double HaversineDistance(double lat_a, double lng_a, double lat_b, double lng_b)
    {
        // The result carries this radius's unit, so distances come back in kilometres.
        double R = 6372.8;    //地球半径(km)
        double dLat = ToRadians(lat_b - lat_a);
        double dLon = ToRadians(lng_b - lng_a);
        lat_a = ToRadians(lat_a);
        lat_b = ToRadians(lat_b);
        // x is the haversine of the central angle, and y recovers that angle in radians as
        // 2·asin(√x).
        double x = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Sin(dLon / 2) * Math.Sin(dLon / 2) * Math.Cos(lat_a) * Math.Cos(lat_b);
        double y = 2 * Math.Asin(Math.Sqrt(x));
        return (R * y);
    }
    /// <summary>
    /// 根据两点间的经纬度计算方位角
    /// </summary>
    /// <returns>方位角 单位 度</returns>
    public static double InitialBearing(double lat_a, double lng_a, double lat_b, double lng_b)
    {
        double dLon = ToRadians(lng_b - lng_a);
        lat_a = ToRadians(lat_a);
        lat_b = ToRadians(lat_b);
        double dsin = Math.Sin(dLon) * Math.Cos(lat_b);
        double dcos = Math.Cos(lat_a) * Math.Sin(lat_b) - Math.Sin(lat_a) * Math.Cos(lat_b) * Math.Cos(dLon);
        double bearing = ToDegrees(Math.Atan2(dsin, dcos));
        // Atan2 yields -180 to 180, so a negative value is shifted by 360. For example, -90
        // becomes 270, giving a 0 to 360 bearing clockwise from north.
        if (bearing < 0)
        { return 180d + (180d + bearing); }
        else
        {
            return bearing;//地理方位角
        }
    }
    public static double ToRadians(double d)
    {
        // The factor approximates π/180, and ToDegrees uses a rounded 180/π, so a round trip is
        // close but not exact.
        return d * 0.0174532925;
    }

    public static double ToDegrees(double d)
    {
        return d * 57.2957795;
    }

	public static double[] DestinationPoint(double lat, double lon, double brng, double distance, string world_or_earth)
    {
        // world_or_earth must equal one of the two constants, otherwise radius stays 0. distance is
        // read in that radius's unit: miles for world, kilometres for earth.
        double radius = 0;//Earth radius(mile or km)
        if (world_or_earth == MapConfig.world)
        {
            radius = 3959;//(Earth radius mile)
        }
        else if (world_or_earth == MapConfig.earth)
        {
            radius = 6371;//(Earth radius km)
        }
        // distance/radius is the angular distance δ, and lat2 = asin(sin lat·cos δ + cos lat·sin
        // δ·cos brng).
        double lat2 = ToDegrees(Math.Asin((Math.Sin((ToRadians(lat)))) * (Math.Cos(distance / radius))
                                 + (Math.Cos(ToRadians(lat))) * (Math.Sin(distance / radius)) * (Math.Cos(ToRadians(brng))))
                           );
        // lon2 is not wrapped, so it can fall outside -180 to 180.
        double lon2 = ToDegrees(ToRadians(lon) + Math.Atan2(Math.Sin(ToRadians(brng))
                           * Math.Sin(distance / radius) * Math.Cos(ToRadians(lat)),
                             Math.Cos(distance / radius) - Math.Sin(ToRadians(lat))
                           * Math.Sin(ToRadians(lat2))));
        // The result is in degrees, with latitude first and longitude second.
        return new double[] { lat2, lon2 };
    }
}

internal static class Program
{
    [STAThread]
    private static void Main()
    {
        // These settings are applied before any form is created.
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new MapMainForm());
    }
}
