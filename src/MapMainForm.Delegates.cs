/*
 * Declares private delegate signatures for the partial MapMainForm class: callbacks that carry
 * coordinates, a colour, an integer, command strings, a numeric triple, a single value or text,
 * plus several parameterless notifications.
 */
using System.Drawing;
using System.Windows.Forms;
using TatukGIS.NDK;

public sealed partial class MapMainForm : Form
{
    private delegate void CoordinateHandler(double lat, double lon);
    private delegate void ColorHandler(Color a);
    /// <summary>
    /// This is the only delegate with a return value: it builds a TGIS_Point from a
    /// latitude/longitude pair.
    /// </summary>
    private delegate TGIS_Point PointFactory(double lat, double lon);
    private delegate void IndexHandler(int alt);
    private delegate void NotifyHandler();
    private delegate void HandleCommandDelegate(string page, string button, string key);
    private delegate void ValueTripleHandler(double distance, double heading, double speed);
    private delegate void SimpleHandler();
    private delegate void ActionHandler();
    private delegate void ValueHandler(double live_time);
    private delegate void TextHandler(string notam);
}
