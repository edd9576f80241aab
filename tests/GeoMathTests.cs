/*
 * Checks distance, initial bearing and destination point against one-degree steps whose results
 * are known.
 */
using Xunit;

public class GeoMathTests
{
    [Fact]
    public void OneDegreeOfLatitudeIsAbout111Km()
    {
        // The expected 111.2 is one degree on a sphere of radius 6371 km (2π·6371/360 ≈ 111.19),
        // rounded to one decimal.
        Assert.Equal(111.2, GeoMath.HaversineDistance(51, 0, 52, 0), 1);
    }

    [Theory]
    [InlineData(1, 0, 0)]
    [InlineData(0, 1, 90)]
    [InlineData(-1, 0, 180)]
    [InlineData(0, -1, 270)]
    [InlineData(1, 1, 45)]
    [InlineData(-1, -1, 225)]
    public void BearingFromTheOriginInEachQuadrant(double lat, double lon, double bearing)
    {
        // Precision 0 compares whole degrees, so the 1,1 case passes even though its bearing is
        // about 44.996°. West must come out as 270, not −90.
        Assert.Equal(bearing, GeoMath.InitialBearing(0, 0, lat, lon), 0);
    }

    [Fact]
    public void BearingEastAcrossTheDateLine()
    {
        // Going from 179 to −179 is two degrees eastward across the date line, so the bearing is
        // 90.
        Assert.Equal(90, GeoMath.InitialBearing(0, 179, 0, -179), 0);
        Assert.Equal(270, GeoMath.InitialBearing(0, -179, 0, 179), 0);
    }

    [Fact]
    public void DestinationPointInKmAndMiles()
    {
        double[] north = GeoMath.DestinationPoint(51, 0, 0, 111.19, MapConfig.earth);
        Assert.Equal(52, north[0], 2);
        Assert.Equal(0, north[1], 6);
        double[] east = GeoMath.DestinationPoint(0, 10, 90, 69.1, MapConfig.world);
        Assert.Equal(0, east[0], 6);
        Assert.Equal(11, east[1], 2);
    }

    [Fact]
    public void DestinationPointOfAnUnknownUnitIsNoNumber()
    {
        Assert.True(double.IsNaN(GeoMath.DestinationPoint(51, 0, 0, 10, "mars")[0]));
    }
}
