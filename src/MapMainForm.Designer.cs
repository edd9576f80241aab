using System.Drawing;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Model;

public sealed partial class MapMainForm
{
    private System.ComponentModel.IContainer components;
    private PerpetuumSoft.Instrumentation.Windows.Forms.Widget diagram;
    private TatukGIS.NDK.WinForms.TGIS_ViewerWnd mapViewer;
    private Panel waypointPanel, pickerPanel, nearestPanel;
    private DataGridView waypointGrid, routeGrid, legGrid, pointGrid, nearestGrid, nearestFrequencyGrid;
    private System.Windows.Forms.Label waypointSearchLabel, waypointPendingLabel, waypointsByIdentLabel, waypointsByNameLabel, categoryLabel, pointSearchLabel, pointPendingLabel, pointsByIdentLabel, pointsByNameLabel, nearestTitleLabel;
    private Timer mapTimer;
    // The soft-key labels on the bezel.
    private PerpetuumSoft.Instrumentation.Model.Label leftLabel1, leftLabel2, leftLabel3, leftLabel4, leftLabel5, leftLabel6, rightLabel1, rightLabel2, rightLabel3, rightLabel4, rightLabel5, rightLabel6;

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (simLink != null)
            {
                simLink.Stop();
            }
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
        diagram = new PerpetuumSoft.Instrumentation.Windows.Forms.Widget { Dock = DockStyle.Fill, BackColor = Color.Black };
        diagram.Elements.Add(new Element { Name = "frame", Bounds = new Rectangle(0, 0, 800, 490) });
        leftLabel1 = SoftKey(2080227123, 0, 0);
        leftLabel2 = SoftKey(2080227275, 0, 1);
        leftLabel3 = SoftKey(2080227299, 0, 2);
        leftLabel4 = SoftKey(2080227219, 0, 3);
        leftLabel5 = SoftKey(2080226981, 0, 4);
        leftLabel6 = SoftKey(2080227002, 0, 5);
        rightLabel1 = SoftKey(2080225619, 1, 0);
        rightLabel2 = SoftKey(2080225640, 1, 1);
        rightLabel3 = SoftKey(2080225537, 1, 2);
        rightLabel4 = SoftKey(2080226827, 1, 3);
        rightLabel5 = SoftKey(2080226848, 1, 4);
        rightLabel6 = SoftKey(2080227038, 1, 5);
        Key(2080227243, StringResolver.GetString(2080220875), 0, 8);
        Key(2080226883, StringResolver.GetString(2080226608), 1, 8);
        Key(2080226907, StringResolver.GetString(2080226422), 2, 8);
        Key(2080226931, StringResolver.GetString(2080227172), 3, 8);
        Key(2080226873, "CLR", 4, 8);
        Key(2080227323, string.Empty, 5, 8);
        Key(2080227063, string.Empty, 6, 8);
        Key(2080225574, "+", 0, 430);
        Key(2080225589, "-", 1, 430);
        Key(2080225729, "ENT", 2, 430);
        Key(2080225757, "BKSP", 3, 430);
        Key(2080225782, "UP", 4, 430);
        Key(2080225666, "DN", 5, 430);
        Key(2080226956, string.Empty, 6, 430);

        Rectangle screen = new Rectangle(180, 50, 440, 360);
        mapViewer = new TatukGIS.NDK.WinForms.TGIS_ViewerWnd { Bounds = screen };
        waypointPanel = ScreenPanel(screen);
        waypointSearchLabel = TextLabel(waypointPanel, 0);
        waypointPendingLabel = TextLabel(waypointPanel, 1);
        waypointsByIdentLabel = TextLabel(waypointPanel, 2);
        waypointsByIdentLabel.Text = StringResolver.GetString(2080227167);
        waypointsByNameLabel = TextLabel(waypointPanel, 3);
        waypointsByNameLabel.Text = StringResolver.GetString(2080226162);
        waypointsByNameLabel.Visible = false;
        waypointGrid = Grid(waypointPanel);
        routeGrid = Grid(ScreenPanel(screen));
        legGrid = Grid(ScreenPanel(screen));
        pickerPanel = ScreenPanel(screen);
        categoryLabel = TextLabel(pickerPanel, 0);
        categoryLabel.Text = StringResolver.GetString(2080219978);
        pointSearchLabel = TextLabel(pickerPanel, 1);
        pointPendingLabel = TextLabel(pickerPanel, 2);
        pointsByIdentLabel = TextLabel(pickerPanel, 3);
        pointsByIdentLabel.Text = StringResolver.GetString(2080227167);
        pointsByNameLabel = TextLabel(pickerPanel, 4);
        pointsByNameLabel.Text = StringResolver.GetString(2080226162);
        pointsByNameLabel.Visible = false;
        pointGrid = Grid(pickerPanel);
        nearestPanel = ScreenPanel(screen);
        nearestTitleLabel = TextLabel(nearestPanel, 0);
        nearestTitleLabel.Width = 300;
        nearestGrid = Grid(nearestPanel);
        nearestFrequencyGrid = Grid(nearestPanel);
        diagram.Controls.Add(mapViewer);

        mapTimer = new Timer(components) { Interval = 1000 };
        mapTimer.Tick += mapTimer_Tick;
        diagram.MouseDown += HandleMouseDown;

        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(800, 490);
        Controls.Add(diagram);
    }

    /// <summary>A soft key, left (side 0) or right (side 1) of the screen, with its label.</summary>
    private PerpetuumSoft.Instrumentation.Model.Label SoftKey(int id, int side, int row)
    {
        int top = 60 + row * 58;
        diagram.Elements.Add(new Element { Name = StringResolver.GetString(id), Bounds = new Rectangle(side == 0 ? 10 : 740, top, 50, 40) });
        PerpetuumSoft.Instrumentation.Model.Label label = new PerpetuumSoft.Instrumentation.Model.Label { Bounds = new Rectangle(side == 0 ? 62 : 622, top, 116, 40) };
        diagram.Elements.Add(label);
        return label;
    }

    private void Key(int id, string caption, int column, int top)
    {
        diagram.Elements.Add(new Element { Name = StringResolver.GetString(id), Text = caption, Bounds = new Rectangle(20 + column * 110, top, 100, 40) });
    }

    private Panel ScreenPanel(Rectangle bounds)
    {
        Panel panel = new Panel { Bounds = bounds, BackColor = Color.Black, ForeColor = Color.Lime, Visible = false };
        diagram.Controls.Add(panel);
        return panel;
    }

    private System.Windows.Forms.Label TextLabel(Panel panel, int column)
    {
        System.Windows.Forms.Label label = new System.Windows.Forms.Label { Bounds = new Rectangle(column * 88, 2, 86, 20) };
        panel.Controls.Add(label);
        return label;
    }

    private DataGridView Grid(Panel panel)
    {
        DataGridView grid = new DataGridView
        {
            Bounds = new Rectangle(0, panel.Controls.Count == 0 ? 0 : 24, panel.Width, panel.Controls.Count == 0 ? panel.Height : panel.Height - 24),
            ReadOnly = true,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            MultiSelect = false,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        panel.Controls.Add(grid);
        return grid;
    }
}
