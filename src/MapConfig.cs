/// <summary>The unit names that GeoMath.DestinationPoint reads: world for miles, earth for km.</summary>
public static class MapConfig
{
    public static readonly string world = "world";
    public static readonly string earth = "earth";
}
