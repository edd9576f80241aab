using System.Windows.Forms;
using PerpetuumSoft.Framework.Drawing;
using Label = System.Windows.Forms.Label;
using TatukGIS.NDK;
using Xunit;

public class ListTests
{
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
                gps.Send(letter);
                gps.Until(() => gps.Get<Label>("kq").Text == letter);
                gps.Click(2080225729);
            }
            Assert.Equal("EGLC", Current(gps, "it"));
            gps.Click(2080225757);
            Assert.Equal("EG", gps.Get<Label>("iw").Text);
            Assert.Equal("EGGW", Current(gps, "it"));
            gps.Click(2080226873);
            Assert.Equal("EGLL", Current(gps, "it"));
            gps.Click(2080225666);
            Assert.Equal("EGSS", Current(gps, "it"));
            gps.Click(2080225782);
            gps.Click(2080226848);
            Assert.True(gps.Get<Label>("ix").Visible);
            Assert.False(gps.Get<Label>("iy").Visible);
            Assert.Equal("EGLL", Current(gps, "it"));
            Assert.Equal("CHT", gps.Get<DataGridView>("it").Rows[5].Cells[0].Value);
            gps.Click(2080226873);
            foreach (string letter in new[] { "L", "O" })
            {
                gps.Key(letter);
                gps.Click(2080225729);
            }
            Assert.Equal("LOGAN", Current(gps, "it"));
            gps.Click(2080226848);
            Assert.True(gps.Get<Label>("iy").Visible);
            Assert.Equal("LOGAN", Current(gps, "it"));
            gps.Click(2080226827);
            Assert.Equal("2080220875", gps.Page);
            Assert.True(gps.Get<bool>("hx"));
            Assert.Single(gps.Get<TGIS_LayerVector>("co").Lines);
            Assert.StartsWith("LOGAN 07", gps.Label("ey"));
            gps.Click(2080227299);
            Assert.Equal(FontStyleMode.Yes, gps.Get<PerpetuumSoft.Instrumentation.Model.Label>("ey").Font.Underline);
            gps.Click(2080226848);
            Assert.False(gps.Get<bool>("hx"));
            Assert.Empty(gps.Get<TGIS_LayerVector>("co").Lines);
            Assert.Equal(string.Empty, gps.Label("ey"));
            gps.Click(2080227299);
            Assert.Equal(FontStyleMode.No, gps.Get<PerpetuumSoft.Instrumentation.Model.Label>("ey").Font.Underline);
        }
    }

    [Fact]
    public void NearestIsWithinTheRadiusOnly()
    {
        using (Gps gps = new Gps())
        {
            Assert.Equal("EGLL", gps.Call("ux", 51.47, -0.46, 100.0));
            Assert.Equal(string.Empty, gps.Call("ux", 50.0, -3.0, 100.0));
            gps.Click(2080226883);
            gps.Click(2080225666);
            gps.Click(2080226873);
            Assert.Equal("BIG", Current(gps, "it"));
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
            Assert.Equal("EGGW", Current(gps, "kj"));
            gps.Click(2080226907);
            Assert.Equal("2080220006", gps.Get<Label>("ko").Text);
            gps.Key("B");
            gps.Click(2080225729);
            Assert.Equal(3, gps.Get<int>("dx"));
            gps.Click(2080226848);
            Assert.True(gps.Get<Label>("kh").Visible);
            Assert.Equal(string.Empty, gps.Get<Label>("kp").Text);
            Assert.Equal("BIG", Current(gps, "kj"));
            gps.Click(2080225666);
            Assert.Equal("BNN", Current(gps, "kj"));
            gps.Click(2080226827);
            Assert.Equal("2080220875", gps.Page);
            Assert.Equal("BNN", gps.Get<string>("ch"));
            gps.Click(2080226827);
            gps.Click(2080226883);
            gps.Key("Z");
            gps.Click(2080225729);
            Assert.Equal(0, gps.Get<int>("dx"));
            gps.Click(2080226827);
            Assert.False(gps.Get<bool>("hx"));
            Assert.Empty(gps.Get<TGIS_LayerVector>("co").Lines);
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
            Assert.Equal("2080227190", gps.Get<Label>("kv").Text);
            Assert.Equal("EGLL", Current(gps, "iz"));
            gps.Click(2080227123);
            gps.Click(2080225619);
            Assert.Equal("2080226169", gps.Get<Label>("kv").Text);
            Assert.True(gps.Get<DataGridView>("ja").Visible);
            Assert.Equal("OCK", Current(gps, "ja"));
            gps.Click(2080227123);
            gps.Click(2080227275);
            gps.Click(2080225640);
            gps.Click(2080227299);
            Assert.Equal("2080226221115.30", gps.Received());
            Assert.Equal("2080225868115.30", gps.Received());
            Assert.Equal("2080225887277", gps.Received());
            gps.Click(2080225666);
            Assert.Equal("EPM", Current(gps, "ja"));
            gps.Click(2080226827);
            Assert.True(gps.Get<bool>("hx"));
            Assert.Equal("EPM", gps.Get<string>("ch"));
        }
        using (Gps gps = new Gps(false, "Titles=other"))
        {
            gps.Click(2080226931);
            Assert.Equal("2080227085", gps.Get<Label>("kv").Text);
            gps.Click(2080225537);
            Assert.Equal("2080226185", gps.Get<Label>("kv").Text);
        }
    }

    [Fact]
    public void FrequencyFormats()
    {
        using (Gps gps = new Gps())
        {
            Assert.Equal("113.90", gps.Call("ut", 113.9));
            Assert.Equal("316", gps.Call("un", 316.4));
        }
    }
}
