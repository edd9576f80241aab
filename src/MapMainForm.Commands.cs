using System;
using System.Windows.Forms;

using PerpetuumSoft.Framework.Drawing;

using TatukGIS.NDK;

using Utility;


public sealed partial class MapMainForm : System.Windows.Forms.Form
{
    private void HandleCommand(string page, string button, string key)
    {
        // Commands can arrive from a thread other than the UI thread. Invoke re-enters this method
        // on the UI thread with the same three arguments and blocks until it returns, so the
        // grids, labels and layers below are only touched on the UI thread.
        if (this.InvokeRequired)
        {
            HandleCommandDelegate d = new HandleCommandDelegate(HandleCommand);
            this.Invoke(d, new object[] { page, button, key });
        }
        else
        {
            // While ready is false, every command is dropped with no effect and no error.
            if (ready)
            {
                // Each branch handles one page. A command counts as matched when either the soft
                // button name or the key name matches, so both input paths reach the same action.
                if (page == StringResolver.GetString(2080220875))
                {
                    if (button == StringResolver.GetString(2080225574) || key == StringResolver.GetString(2080225695))
                    {
                        // This steps the zoom level up by one, clamped to a range of 0 to 6
                        // inclusive. For example, zoomLevel = 6 stays at 6, and the value 6 is still
                        // written to the ini file and applied again. The value is written to the
                        // ini file before zoomLevel is updated, so a restart resumes at the new level.
                        int level = zoomLevel + 1;
                        if (level > 6)
                        {
                            level = 6;
                        }
                        IniFiles.WriteInstrumentIni(StringResolver.GetString(2080219323), StringResolver.GetString(2080223926), level.ToString());
                        zoomLevel = level;
                        ApplyZoom(level);
                    }
                    else if (button == StringResolver.GetString(2080225589) || key == StringResolver.GetString(2080225696))
                    {
                        // This steps the zoom level down by one, with a floor of 0. For example,
                        // zoomLevel = 0 stays at 0 and is rewritten.
                        int level = zoomLevel - 1;
                        if (level < 0)
                        {
                            level = 0;
                        }
                        IniFiles.WriteInstrumentIni(StringResolver.GetString(2080219323), StringResolver.GetString(2080223926), level.ToString());
                        zoomLevel = level;
                        ApplyZoom(level);
                    }
                    else if (button == StringResolver.GetString(2080227123) || key == StringResolver.GetString(2080225717))
                    {
                        // This layer toggle is ignored while chartFile equals the resolved string also
                        // tested in the orientation branch, so the two commands cannot be active
                        // at the same time.
                        if (chartFile != StringResolver.GetString(2080219660))
                        {
                            // The layer is taken by its fixed position 1 in mapViewer.Items. chartShown
                            // mirrors its Active flag and is used later by the orientation
                            // command.
                            TGIS_LayerAbstract layer = (TGIS_LayerAbstract)mapViewer.Items[1];
                            if (layer != null)
                            {
                                layer.Active = !layer.Active;
                                chartShown = layer.Active;
                            }
                            // When the layer is hidden, the label shows one of two texts chosen by
                            // northUp. When it is shown, the label is cleared and northUp is forced true.
                            if (!chartShown)
                            {
                                if (northUp)
                                {
                                    leftLabel4.Text = StringResolver.GetString(2080226680);
                                }
                                else
                                {
                                    leftLabel4.Text = StringResolver.GetString(2080226573);
                                }
                            }
                            else
                            {
                                leftLabel4.Text = string.Empty;
                                if (!northUp)
                                {
                                    northUp = true;
                                    // When the layer is shown and northUp was false, the map is redrawn
                                    // in two passes. The first pass uses a heading of 0.0; the
                                    // second uses aircraftHeading with the trailing flag false. The orientation
                                    // branch below uses the same two-call sequence.
                                    ShowPosition(aircraftLat, aircraftLon, 0.0d, true);
                                    ShowPosition(aircraftLat, aircraftLon, aircraftHeading, true, false);
                                }
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080227299) || key == StringResolver.GetString(2080225349))
                    {
                        // The underline toggle only applies while routeActive or directToActive is set. Otherwise readoutUnderlined
                        // and the font are left unchanged, so they cannot drift apart.
                        if (routeActive || directToActive)
                        {
                            readoutUnderlined = !readoutUnderlined;
                            if (readoutUnderlined)
                            {
                                leftLabel3.Font.Underline = FontStyleMode.Yes;
                            }
                            else
                            {
                                leftLabel3.Font.Underline = FontStyleMode.No;
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080227219) || key == StringResolver.GetString(2080225365))
                    {
                        // Orientation can only be switched while chartFile holds that resolved string or
                        // while the layer toggled above is hidden (chartShown false).
                        if (chartFile == StringResolver.GetString(2080219660) || !chartShown)
                        {
                            // The mapTimer is stopped around the redraw and the ini write, then
                            // restarted, so its tick cannot redraw the map while northUp is changing.
                            mapTimer.Stop();
                            if (northUp)
                            {
                                northUp = false;
                                // When northUp is false, a single call draws with heading aircraftHeading. When northUp
                                // is true, two calls are made: first with 0.0, then with aircraftHeading and
                                // the trailing flag false.
                                ShowPosition(aircraftLat, aircraftLon, aircraftHeading, true);
                                leftLabel4.Text = StringResolver.GetString(2080226573);
                            }
                            else
                            {
                                northUp = true;
                                ShowPosition(aircraftLat, aircraftLon, 0.0d, true);
                                ShowPosition(aircraftLat, aircraftLon, aircraftHeading, true, false);
                                leftLabel4.Text = StringResolver.GetString(2080226680);
                            }
                            IniFiles.WriteInstrumentIni(StringResolver.GetString(2080220875), StringResolver.GetString(2080220035), northUp.ToString());
                            mapTimer.Start();
                        }
                    }
                    else if (button == StringResolver.GetString(2080226981) || key == StringResolver.GetString(2080225381))
                    {
                        // This cycles three states on each press. State 1 is neither rangeRingShown nor headingLineShown.
                        // Pressing moves to the range ring layers (rangeRingShown), then to the heading line layers (headingLineShown),
                        // then back to all off. For example, off → rangeRingShown → headingLineShown → off.
                        if (!rangeRingShown && !headingLineShown)
                        {
                            // rangeRingShown is only set when rangeRingLayer exists. If rangeRingLayer is null, the state stays at
                            // "neither", and the next press tries again.
                            if (rangeRingLayer != null)
                            {
                                rangeRingLayer.Active = true;
                                rangeRingShown = true;
                                headingLineLayer.Active = false;
                                headingLineShown = false;
                            }
                            if (rangeRingLabelLayer != null)
                            {
                                rangeRingLabelLayer.Active = true;
                                headingLineLabelLayer.Active = false;
                            }
                        }
                        else if (rangeRingShown)
                        {
                            // This step is guarded by headingLineLayer, but it also writes rangeRingLayer.Active.
                            if (headingLineLayer != null)
                            {
                                rangeRingLayer.Active = false;
                                rangeRingShown = false;
                                headingLineLayer.Active = true;
                                headingLineShown = true;
                            }
                            if (rangeRingLabelLayer != null)
                            {
                                rangeRingLabelLayer.Active = false;
                                headingLineLabelLayer.Active = true;
                            }
                        }
                        else if (headingLineShown)
                        {
                            // This step writes rangeRingLayer and headingLineLayer without a null check. It is only reached
                            // when headingLineShown is true, and headingLineShown is only set true inside the headingLineLayer != null
                            // branch.
                            rangeRingLayer.Active = false;
                            rangeRingShown = false;
                            headingLineLayer.Active = false;
                            headingLineShown = false;
                            if (rangeRingLabelLayer != null)
                            {
                                rangeRingLabelLayer.Active = false;
                                headingLineLabelLayer.Active = false;
                            }
                        }
                        // The zoomLevel is applied again after the layer change.
                        ApplyZoom(zoomLevel);
                    }
                    else if (button == StringResolver.GetString(2080227002) || key == StringResolver.GetString(2080225394))
                    {
                        // Each of the three layers is toggled on its own. airportsShown ends up holding the
                        // state of the last non-null layer, in the order airportSymbolLayer, airportIdentLayer, airportNameLayer.
                        if (airportSymbolLayer != null)
                        {
                            airportSymbolLayer.Active = !airportSymbolLayer.Active;
                            airportsShown = airportSymbolLayer.Active;
                        }
                        if (airportIdentLayer != null)
                        {
                            airportIdentLayer.Active = !airportIdentLayer.Active;
                            airportsShown = airportIdentLayer.Active;
                        }
                        if (airportNameLayer != null)
                        {
                            airportNameLayer.Active = !airportNameLayer.Active;
                            airportsShown = airportNameLayer.Active;
                        }
                    }
                    else if (button == StringResolver.GetString(2080225619) || key == StringResolver.GetString(2080225283))
                    {
                        if (vorLayer != null)
                        {
                            vorLayer.Active = !vorLayer.Active;
                            vorShown = vorLayer.Active;
                        }
                    }
                    else if (button == StringResolver.GetString(2080225640) || key == StringResolver.GetString(2080225296))
                    {
                        if (ndbLayer != null)
                        {
                            ndbLayer.Active = !ndbLayer.Active;
                            ndbShown = ndbLayer.Active;
                        }
                    }
                    else if (button == StringResolver.GetString(2080225537) || key == StringResolver.GetString(2080225313))
                    {
                        if (intersectionLayer != null)
                        {
                            intersectionLayer.Active = !intersectionLayer.Active;
                            intersectionsShown = intersectionLayer.Active;
                        }
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        ShowPage(StringResolver.GetString(2080226608));
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        ShowPage(StringResolver.GetString(2080226422));
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        ShowPage(StringResolver.GetString(2080227172));
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        ShowPage(StringResolver.GetString(2080227104));
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        // This clears the direct-to route only while directToActive is set. ClearDirectTo runs first,
                        // then the labels and any underline are reset so that readoutUnderlined matches the font
                        // again.
                        if (directToActive)
                        {
                            ClearDirectTo();
                            rightLabel5.Text = string.Empty;
                            if (readoutUnderlined)
                            {
                                readoutUnderlined = false;
                                leftLabel3.Font.Underline = FontStyleMode.No;
                            }
                            leftLabel3.Text = string.Empty;
                        }
                    }
                    // The map is repainted once after any command handled on this page.
                    mapViewer.Update();
                }
                else if (page == StringResolver.GetString(2080226608))
                {
                    // Both values are read before the branch is chosen. This page assumes it
                    // always has a current row when it runs.
                    int rowIndex = waypointGrid.CurrentRow.Index;
                    int lastRow = waypointGrid.BindingContext[waypointGrid.DataSource].Count - 1;
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        ShowPage(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        ShowPage(StringResolver.GetString(2080226422));
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        ShowPage(StringResolver.GetString(2080227172));
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        // Direct-to from the selected row. Cells 2 and 3 are parsed as latitude
                        // and longitude, and cell 0 is the name. double.Parse uses the current
                        // culture and throws on text it cannot read.
                        ClearDirectTo();
                        directToLat = double.Parse(waypointGrid.Rows[rowIndex].Cells[2].FormattedValue.ToString());
                        directToLon = double.Parse(waypointGrid.Rows[rowIndex].Cells[3].FormattedValue.ToString());
                        directToName = waypointGrid.Rows[rowIndex].Cells[0].FormattedValue.ToString();
                        // The start point is the current position (aircraftLat, aircraftLon). directFromName is cleared before
                        // DrawDirectTo and ShowDirectToReadout use it. directToActive is set only after the route has been built.
                        directFromLat = aircraftLat;
                        directFromLon = aircraftLon;
                        directFromName = string.Empty;
                        DrawDirectTo(directFromName, directToName, directFromLat, directFromLon, directToLat, directToLon, routeLayer);
                        ShowDirectToReadout(directFromLat, directFromLon, directToLat, directToLon);
                        directToActive = true;
                        ShowPage(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        // The id and name are taken before Sort runs, because sorting can change
                        // which row is selected.
                        string idText = waypointGrid.SelectedRows[0].Cells[0].Value.ToString();
                        string nameText = waypointGrid.SelectedRows[0].Cells[1].Value.ToString();
                        // This switches the sort between column 0 and column 1 and shows the
                        // matching header marker (waypointsByIdentLabel or waypointsByNameLabel). The selected row's value is searched
                        // again in the new order so the cursor stays on the same point.
                        if (waypointGrid.SortedColumn == waypointGrid.Columns[1])
                        {
                            waypointsByIdentLabel.Visible = true;
                            waypointsByNameLabel.Visible = false;
                            waypointGrid.Sort(waypointGrid.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
                            if (idText != string.Empty)
                            {
                                SelectByIdent(idText);
                            }
                        }
                        else
                        {
                            waypointsByIdentLabel.Visible = false;
                            waypointsByNameLabel.Visible = true;
                            waypointGrid.Sort(waypointGrid.Columns[1], System.ComponentModel.ListSortDirection.Ascending);
                            if (nameText != string.Empty)
                            {
                                SelectByName(nameText);
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        // This clears the typed search and the pending character, then jumps to
                        // the nearest point within 100.0 of the position (aircraftLat, aircraftLon). An empty result
                        // leaves the selection where it was.
                        waypointSearchLabel.Text = string.Empty;
                        waypointPendingLabel.Text = string.Empty;
                        pendingKey = string.Empty;
                        string nearest = FindNearest(aircraftLat, aircraftLon, 100.0d);
                        if (nearest != string.Empty)
                        {
                            SelectByIdent(nearest);
                        }
                    }
                    else if (button == StringResolver.GetString(2080225757) || key == StringResolver.GetString(2080225453))
                    {
                        // Backspace removes the last typed character and searches again in the
                        // column the list is sorted by. When the text becomes empty, it falls back
                        // to the nearest-point jump, using the same 100.0 radius as above.
                        if (waypointSearchLabel.Text.Length > 0)
                        {
                            string text = waypointSearchLabel.Text;
                            text = text.Substring(0, text.Length - 1);
                            waypointSearchLabel.Text = text;
                            waypointPendingLabel.Text = string.Empty;
                            pendingKey = string.Empty;
                            if (waypointSearchLabel.Text != string.Empty)
                            {
                                if (waypointGrid.SortedColumn == waypointGrid.Columns[0])
                                {
                                    SelectByIdent(waypointSearchLabel.Text);
                                }
                                else
                                {
                                    SelectByName(waypointSearchLabel.Text);
                                }
                            }
                            else
                            {
                                string nearest = FindNearest(aircraftLat, aircraftLon, 100.0d);
                                if (nearest != string.Empty)
                                {
                                    SelectByIdent(nearest);
                                }
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080225729) || key == StringResolver.GetString(2080225471))
                    {
                        // The pending character in waypointPendingLabel is committed to the search text only if one
                        // exists. Otherwise the command does nothing.
                        if (waypointPendingLabel.Text != string.Empty)
                        {
                            waypointSearchLabel.Text = waypointSearchLabel.Text + waypointPendingLabel.Text;
                            waypointPendingLabel.Text = string.Empty;
                            pendingKey = string.Empty;

                            if (waypointGrid.SortedColumn == waypointGrid.Columns[0])
                            {
                                SelectByIdent(waypointSearchLabel.Text);
                            }
                            else
                            {
                                SelectByName(waypointSearchLabel.Text);
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        // The cursor moves down one row. It stops at lastRow, which comes from the
                        // binding count, so there is no wraparound.
                        if (rowIndex < lastRow)
                        {
                            waypointGrid.CurrentCell = waypointGrid.Rows[rowIndex + 1].Cells[0];
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            waypointGrid.CurrentCell = waypointGrid.Rows[rowIndex - 1].Cells[0];
                        }
                    }
                    else
                    {
                        // Any unmatched command goes to EnterCharacter as possible character input.
                        EnterCharacter(button, key);
                    }
                }
                else if (page == StringResolver.GetString(2080226422))
                {
                    // routeCount is the row count of routeGrid. With routeCount = 0, rowIndex and lastRow stay 0, so the
                    // move-up and move-down commands have no effect.
                    int rowIndex = 0;
                    int lastRow = 0;
                    if (routeCount > 0)
                    {
                        rowIndex = routeGrid.CurrentRow.Index;
                        lastRow = routeCount - 1;
                    }
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        ShowPage(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        ShowPage(StringResolver.GetString(2080226608));
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        ShowPage(StringResolver.GetString(2080227172));
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        ShowPage(StringResolver.GetString(2080227104));
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        if (routeCount > 0)
                        {
                            DeleteRoute(routeGrid.Rows[rowIndex].Cells[0].Value.ToString());
                        }
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        // AddRoute() adds an entry. The cursor then jumps to the last row, which is routeCount -
                        // 1, and its id is stored in editedRouteId before the edit page opens. This relies on
                        // AddRoute having increased routeCount.
                        AddRoute();
                        routeGrid.CurrentCell = routeGrid.Rows[routeCount - 1].Cells[0];
                        editedRouteId = routeGrid.Rows[routeGrid.CurrentRow.Index].Cells[0].Value.ToString();
                        ShowPage(StringResolver.GetString(2080226355));
                    }
                    else if (button == StringResolver.GetString(2080227038) || key == StringResolver.GetString(2080226149))
                    {
                        if (routeCount > 0)
                        {
                            editedRouteId = routeGrid.Rows[rowIndex].Cells[0].Value.ToString();
                            ShowPage(StringResolver.GetString(2080226355));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            routeGrid.CurrentCell = routeGrid.Rows[rowIndex + 1].Cells[0];
                            // After moving, rightLabel6 and rightLabel5 are blanked when the newly selected row is
                            // the one already active (routeActive and activeRouteId match). Otherwise they show their
                            // normal texts.
                            if (routeActive && activeRouteId == routeGrid.Rows[rowIndex + 1].Cells[0].Value.ToString())
                            {
                                rightLabel6.Text = string.Empty;
                            }
                            else
                            {
                                rightLabel6.Text = StringResolver.GetString(2080226343);
                            }
                            if (routeActive && activeRouteId == routeGrid.Rows[rowIndex + 1].Cells[0].Value.ToString())
                            {
                                rightLabel5.Text = string.Empty;
                            }
                            else
                            {
                                rightLabel5.Text = StringResolver.GetString(2080226349);
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            routeGrid.CurrentCell = routeGrid.Rows[rowIndex - 1].Cells[0];
                            if (routeActive && activeRouteId == routeGrid.Rows[rowIndex - 1].Cells[0].Value.ToString())
                            {
                                rightLabel6.Text = string.Empty;
                            }
                            else
                            {
                                rightLabel6.Text = StringResolver.GetString(2080226343);
                            }
                            if (routeActive && activeRouteId == routeGrid.Rows[rowIndex - 1].Cells[0].Value.ToString())
                            {
                                rightLabel5.Text = string.Empty;
                            }
                            else
                            {
                                rightLabel5.Text = StringResolver.GetString(2080226349);
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080226981) || key == StringResolver.GetString(2080225381))
                    {
                        // A route can only be activated from this page when rows exist and no
                        // route is active. The previous route is cleared by ClearDirectTo before the new one
                        // is loaded and recorded in activeRouteId and navigationMode.
                        if (routeCount > 0 && !routeActive)
                        {
                            ClearDirectTo();
                            DrawRoute(routeGrid.Rows[rowIndex].Cells[0].Value.ToString(), true);
                            activeRouteId = routeGrid.Rows[rowIndex].Cells[0].Value.ToString();
                            navigationMode = StringResolver.GetString(2080220742);
                            routeActive = true;
                            ShowPage(StringResolver.GetString(2080220875));
                        }
                    }
                    else if ((button == StringResolver.GetString(2080227002) || key == StringResolver.GetString(2080225394)) && routeActive)
                    {
                        if (readoutUnderlined)
                        {
                            readoutUnderlined = false;
                            leftLabel3.Font.Underline = FontStyleMode.No;
                        }
                        leftLabel3.Text = string.Empty;
                        ClearDirectTo();
                        leftLabel5.Text = StringResolver.GetString(2080226314);
                        leftLabel6.Text = string.Empty;
                        routeActive = false;
                        activeRouteId = string.Empty;
                        navigationMode = string.Empty;
                        // routeActive was set false just above.
                        if (routeActive && activeRouteId == routeGrid.Rows[rowIndex].Cells[0].Value.ToString())
                        {
                            rightLabel6.Text = string.Empty;
                        }
                        else
                        {
                            rightLabel6.Text = StringResolver.GetString(2080226343);
                        }
                        if (routeActive && activeRouteId == routeGrid.Rows[rowIndex].Cells[0].Value.ToString())
                        {
                            rightLabel5.Text = string.Empty;
                        }
                        else
                        {
                            rightLabel5.Text = StringResolver.GetString(2080226349);
                        }
                    }
                }
                else if (page == StringResolver.GetString(2080226355))
                {
                    int rowIndex = 0;
                    int lastRow = 0;
                    if (legCount > 0)
                    {
                        rowIndex = legGrid.CurrentRow.Index;
                        lastRow = legCount - 1;
                    }
                    if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        // Leaving the edit page passes editedRouteId to SelectRoute and then clears it. The list page
                        // reads editedRouteId again only after setting it.
                        SelectRoute(editedRouteId);
                        editedRouteId = string.Empty;
                        ShowPage(StringResolver.GetString(2080226422));
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        if (legCount > 0)
                        {
                            // Cell 7 and cell 0 of the selected leg are passed to DeleteLeg, with cell 7
                            // first.
                            DeleteLeg(legGrid.Rows[rowIndex].Cells[7].Value.ToString(), legGrid.Rows[rowIndex].Cells[0].Value.ToString());
                        }
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        // pickerMode records which mode the point picker was opened in. For insert, insertAfterLeg is
                        // the 1-based position just after the current leg. For example, row 2
                        // gives "3". An empty route uses a fixed resolved string.
                        pickerMode = StringResolver.GetString(2080226464);
                        if (legCount > 0)
                        {
                            insertAfterLeg = (rowIndex + 1).ToString();
                        }
                        else
                        {
                            insertAfterLeg = StringResolver.GetString(2080220430);
                        }
                        ShowPage(StringResolver.GetString(2080226520));
                    }
                    else if (button == StringResolver.GetString(2080227038) || key == StringResolver.GetString(2080226149))
                    {
                        pickerMode = StringResolver.GetString(2080224799);
                        ShowPage(StringResolver.GetString(2080226520));
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            legGrid.CurrentCell = legGrid.Rows[rowIndex + 1].Cells[0];
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            legGrid.CurrentCell = legGrid.Rows[rowIndex - 1].Cells[0];
                        }
                    }
                }
                else if (page == StringResolver.GetString(2080226520))
                {
                    int rowIndex = 0;
                    int lastRow = 0;
                    // The filter follows which of pointsByNameLabel or pointsByIdentLabel is visible, so each list reload keeps
                    // the current sort mode.
                    string filter = StringResolver.GetString(2080227167);
                    if (pointsByNameLabel.Visible)
                    {
                        filter = StringResolver.GetString(2080226162);
                    }
                    if (pointCount > 0)
                    {
                        rowIndex = pointGrid.CurrentRow.Index;
                        lastRow = pointCount - 1;
                    }
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        // These four commands pick the point category shown in categoryLabel and reload the
                        // list with the same filter.
                        categoryLabel.Text = StringResolver.GetString(2080226602);
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        categoryLabel.Text = StringResolver.GetString(2080219984);
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        categoryLabel.Text = StringResolver.GetString(2080220006);
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        categoryLabel.Text = StringResolver.GetString(2080219978);
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        // The route is only saved when rightLabel4 is non-empty. ComputeLegs, ListLegs and SaveRoute then run on
                        // editedRouteId in that order before the edit page is shown again.
                        if (rightLabel4.Text != string.Empty)
                        {
                            ComputeLegs(editedRouteId);
                            ListLegs(editedRouteId);
                            SaveRoute(editedRouteId);
                            ShowPage(StringResolver.GetString(2080226355));
                        }
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        // This flips between the pointsByNameLabel and pointsByIdentLabel views and the matching filter. Both
                        // search fields are cleared so the new list is not narrowed by the old
                        // text.
                        if (pointsByNameLabel.Visible)
                        {
                            pointsByIdentLabel.Visible = true;
                            pointsByNameLabel.Visible = false;
                            filter = StringResolver.GetString(2080227167);
                        }
                        else
                        {
                            pointsByIdentLabel.Visible = false;
                            pointsByNameLabel.Visible = true;
                            filter = StringResolver.GetString(2080226162);
                        }
                        pointSearchLabel.Text = string.Empty;
                        pointPendingLabel.Text = string.Empty;
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        pointSearchLabel.Text = string.Empty;
                        pointPendingLabel.Text = string.Empty;
                        pendingKey = string.Empty;
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080225757) || key == StringResolver.GetString(2080225453))
                    {
                        if (pointSearchLabel.Text.Length > 0)
                        {
                            string text = pointSearchLabel.Text;
                            text = text.Substring(0, text.Length - 1);
                            pointSearchLabel.Text = text;
                            pointPendingLabel.Text = string.Empty;
                            pendingKey = string.Empty;
                            ListPoints(categoryLabel.Text, filter);
                        }
                    }
                    else if (button == StringResolver.GetString(2080225729) || key == StringResolver.GetString(2080225471))
                    {
                        pointSearchLabel.Text = pointSearchLabel.Text + pointPendingLabel.Text;
                        pointPendingLabel.Text = string.Empty;
                        pendingKey = string.Empty;
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080227038) || key == StringResolver.GetString(2080226149))
                    {
                        // rightLabel6.Text decides the mode. With one resolved text, the selected point is
                        // appended to route editedRouteId. With the other, it is inserted at position insertAfterLeg.
                        // Cell 0 is used as the identifier unless it is empty, in which case cell
                        // 1 is used. Cells 2 and 3 are passed along as given.
                        if (rightLabel6.Text == StringResolver.GetString(2080226508))
                        {
                            if (pointCount > 0)
                            {
                                if (pointGrid.CurrentRow.Cells[0].Value.ToString() != string.Empty)
                                {
                                    AppendLeg(editedRouteId, pointGrid.CurrentRow.Cells[0].Value.ToString(), pointGrid.CurrentRow.Cells[2].Value.ToString(), pointGrid.CurrentRow.Cells[3].Value.ToString());
                                }
                                else
                                {
                                    AppendLeg(editedRouteId, pointGrid.CurrentRow.Cells[1].Value.ToString(), pointGrid.CurrentRow.Cells[2].Value.ToString(), pointGrid.CurrentRow.Cells[3].Value.ToString());
                                }
                                pointSearchLabel.Text = string.Empty;
                                pointPendingLabel.Text = string.Empty;
                                ListPoints(categoryLabel.Text, filter);
                            }
                        }
                        else if (rightLabel6.Text == StringResolver.GetString(2080226514))
                        {
                            if (pointCount > 0)
                            {
                                if (pointGrid.CurrentRow.Cells[0].Value.ToString() != string.Empty)
                                {
                                    InsertLeg(editedRouteId, insertAfterLeg, pointGrid.CurrentRow.Cells[0].Value.ToString(), pointGrid.CurrentRow.Cells[2].Value.ToString(), pointGrid.CurrentRow.Cells[3].Value.ToString());
                                }
                                else
                                {
                                    InsertLeg(editedRouteId, insertAfterLeg, pointGrid.CurrentRow.Cells[1].Value.ToString(), pointGrid.CurrentRow.Cells[2].Value.ToString(), pointGrid.CurrentRow.Cells[3].Value.ToString());
                                }
                                pointSearchLabel.Text = string.Empty;
                                pointPendingLabel.Text = string.Empty;
                                ListPoints(categoryLabel.Text, filter);
                            }
                            // In insert mode, the route is saved and the edit page reopened even
                            // when pointCount is 0 and nothing was inserted.
                            ComputeLegs(editedRouteId);
                            ListLegs(editedRouteId);
                            SaveRoute(editedRouteId);
                            ShowPage(StringResolver.GetString(2080226355));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            pointGrid.CurrentCell = pointGrid.Rows[rowIndex + 1].Cells[0];
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            pointGrid.CurrentCell = pointGrid.Rows[rowIndex - 1].Cells[0];
                        }
                    }
                    else
                    {
                        EnterCharacter(button, key);
                    }
                }
                else if (page == StringResolver.GetString(2080227104))
                {
                    int rowIndex = 0;
                    int lastRow = 0;
                    string filter = StringResolver.GetString(2080227167);
                    if (pointsByNameLabel.Visible)
                    {
                        filter = StringResolver.GetString(2080226162);
                    }
                    // This is the same list logic as the picker page. The only difference is that
                    // the direct-to command below needs rightLabel4 and a selected row.
                    if (pointCount > 0)
                    {
                        rowIndex = pointGrid.CurrentRow.Index;
                        lastRow = pointCount - 1;
                    }
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        categoryLabel.Text = StringResolver.GetString(2080226602);
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        categoryLabel.Text = StringResolver.GetString(2080219984);
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        categoryLabel.Text = StringResolver.GetString(2080220006);
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        categoryLabel.Text = StringResolver.GetString(2080219978);
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        if (rightLabel4.Text != string.Empty)
                        {
                            ClearDirectTo();
                            // Direct-to only runs when a row is selected. ClearDirectTo has already cleared
                            // the previous route at this point even if no row is selected.
                            if (pointGrid.SelectedRows.Count > 0)
                            {
                                directToLat = double.Parse(pointGrid.CurrentRow.Cells[2].Value.ToString());
                                directToLon = double.Parse(pointGrid.CurrentRow.Cells[3].Value.ToString());
                                directToName = pointGrid.CurrentRow.Cells[0].Value.ToString();
                                directFromLat = aircraftLat;
                                directFromLon = aircraftLon;
                                directFromName = string.Empty;
                                DrawDirectTo(directFromName, directToName, directFromLat, directFromLon, directToLat, directToLon, routeLayer);
                                ShowDirectToReadout(directFromLat, directFromLon, directToLat, directToLon);
                                directToActive = true;
                                ShowPage(StringResolver.GetString(2080220875));
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        if (pointsByNameLabel.Visible)
                        {
                            pointsByIdentLabel.Visible = true;
                            pointsByNameLabel.Visible = false;
                            filter = StringResolver.GetString(2080227167);
                        }
                        else
                        {
                            pointsByIdentLabel.Visible = false;
                            pointsByNameLabel.Visible = true;
                            filter = StringResolver.GetString(2080226162);
                        }
                        pointSearchLabel.Text = string.Empty;
                        pointPendingLabel.Text = string.Empty;
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        pointSearchLabel.Text = string.Empty;
                        pointPendingLabel.Text = string.Empty;
                        pendingKey = string.Empty;
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080225757) || key == StringResolver.GetString(2080225453))
                    {
                        if (pointSearchLabel.Text.Length > 0)
                        {
                            string text = pointSearchLabel.Text;
                            text = text.Substring(0, text.Length - 1);
                            pointSearchLabel.Text = text;
                            pointPendingLabel.Text = string.Empty;
                            pendingKey = string.Empty;
                            ListPoints(categoryLabel.Text, filter);
                        }
                    }
                    else if (button == StringResolver.GetString(2080225729) || key == StringResolver.GetString(2080225471))
                    {
                        pointSearchLabel.Text = pointSearchLabel.Text + pointPendingLabel.Text;
                        pointPendingLabel.Text = string.Empty;
                        pendingKey = string.Empty;
                        ListPoints(categoryLabel.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080227038) || key == StringResolver.GetString(2080226149))
                    {
                        ShowPage(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            pointGrid.CurrentCell = pointGrid.Rows[rowIndex + 1].Cells[0];
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            pointGrid.CurrentCell = pointGrid.Rows[rowIndex - 1].Cells[0];
                        }
                    }
                    else
                    {
                        EnterCharacter(button, key);
                    }
                }
                else if (page == StringResolver.GetString(2080227172))
                {
                    int rowIndex = 0;
                    // nearestCount is the row count of the nearest list. lastRow is -1 when the list is
                    // empty, and then rowIndex stays 0. Only one of nearestGrid and nearestFrequencyGrid is visible at a
                    // time, and that one supplies the row.
                    int lastRow = nearestCount - 1;
                    if (lastRow > -1)
                    {
                        if (nearestGrid.Visible)
                        {
                            rowIndex = nearestGrid.CurrentRow.Index;
                        }
                        else if (nearestFrequencyGrid.Visible)
                        {
                            rowIndex = nearestFrequencyGrid.CurrentRow.Index;
                        }
                    }
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        ShowPage(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        ShowPage(StringResolver.GetString(2080226608));
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        ShowPage(StringResolver.GetString(2080226422));
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        ClearDirectTo();
                        double targetLat = 0.0d;
                        double targetLon = 0.0d;
                        string targetName = string.Empty;
                        bool found = false;
                        if (nearestGrid.Visible)
                        {
                            if (nearestGrid.Rows.Count > 0)
                            {
                                // In nearestGrid, latitude and longitude are in cells 3 and 4. In nearestFrequencyGrid, they
                                // are in cells 4 and 5, and the name falls back to cell 1 when
                                // cell 0 is empty.
                                targetLat = double.Parse(nearestGrid.Rows[rowIndex].Cells[3].FormattedValue.ToString());
                                targetLon = double.Parse(nearestGrid.Rows[rowIndex].Cells[4].FormattedValue.ToString());
                                targetName = nearestGrid.Rows[rowIndex].Cells[0].FormattedValue.ToString();
                                found = true;
                            }
                        }
                        else if (nearestFrequencyGrid.Visible)
                        {
                            if (nearestFrequencyGrid.Rows.Count > 0)
                            {
                                targetLat = double.Parse(nearestFrequencyGrid.Rows[rowIndex].Cells[4].FormattedValue.ToString());
                                targetLon = double.Parse(nearestFrequencyGrid.Rows[rowIndex].Cells[5].FormattedValue.ToString());
                                if (nearestFrequencyGrid.Rows[rowIndex].Cells[0].FormattedValue.ToString() != string.Empty)
                                {
                                    targetName = nearestFrequencyGrid.Rows[rowIndex].Cells[0].FormattedValue.ToString();
                                }
                                else
                                {
                                    targetName = nearestFrequencyGrid.Rows[rowIndex].Cells[1].FormattedValue.ToString();
                                }
                                found = true;
                            }
                        }
                        // The route is only set when a row was found. The page still returns to
                        // the map afterwards, and ClearDirectTo has already run, so an empty list leaves no
                        // active route.
                        if (found)
                        {
                            directToLat = targetLat;
                            directToLon = targetLon;
                            directToName = targetName;
                            directFromLat = aircraftLat;
                            directFromLon = aircraftLon;
                            directFromName = string.Empty;
                            DrawDirectTo(directFromName, directToName, directFromLat, directFromLon, directToLat, directToLon, routeLayer);
                            ShowDirectToReadout(directFromLat, directFromLon, directToLat, directToLon);
                            directToActive = true;
                        }
                        ShowPage(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            if (nearestGrid.Visible)
                            {
                                nearestGrid.CurrentCell = nearestGrid.Rows[rowIndex + 1].Cells[0];
                            }
                            else if (nearestFrequencyGrid.Visible)
                            {
                                nearestFrequencyGrid.CurrentCell = nearestFrequencyGrid.Rows[rowIndex + 1].Cells[0];
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            if (nearestGrid.Visible)
                            {
                                nearestGrid.CurrentCell = nearestGrid.Rows[rowIndex - 1].Cells[0];
                            }
                            else if (nearestFrequencyGrid.Visible)
                            {
                                nearestFrequencyGrid.CurrentCell = nearestFrequencyGrid.Rows[rowIndex - 1].Cells[0];
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080227002) || key == StringResolver.GetString(2080225394))
                    {
                        // Each of these four commands is active only when its label is non-empty.
                        // nearestTitleLabel takes one of two texts, chosen by titles, and ListNearest reloads the list for the
                        // matching category.
                        if (leftLabel6.Text != string.Empty)
                        {
                            if (titles == StringResolver.GetString(2080220533))
                            {
                                nearestTitleLabel.Text = StringResolver.GetString(2080227190);
                            }
                            else
                            {
                                nearestTitleLabel.Text = StringResolver.GetString(2080227085);
                            }
                            ListNearest(StringResolver.GetString(2080219978));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225619) || key == StringResolver.GetString(2080225283))
                    {
                        if (rightLabel1.Text != string.Empty)
                        {
                            if (titles == StringResolver.GetString(2080220533))
                            {
                                nearestTitleLabel.Text = StringResolver.GetString(2080226169);
                            }
                            else
                            {
                                nearestTitleLabel.Text = StringResolver.GetString(2080226074);
                            }
                            ListNearest(StringResolver.GetString(2080220006));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225640) || key == StringResolver.GetString(2080225296))
                    {
                        if (rightLabel2.Text != string.Empty)
                        {
                            if (titles == StringResolver.GetString(2080220533))
                            {
                                nearestTitleLabel.Text = StringResolver.GetString(2080226111);
                            }
                            else
                            {
                                nearestTitleLabel.Text = StringResolver.GetString(2080226256);
                            }
                            ListNearest(StringResolver.GetString(2080219984));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225537) || key == StringResolver.GetString(2080225313))
                    {
                        if (rightLabel3.Text != string.Empty)
                        {
                            if (titles == StringResolver.GetString(2080220533))
                            {
                                nearestTitleLabel.Text = StringResolver.GetString(2080226293);
                            }
                            else
                            {
                                nearestTitleLabel.Text = StringResolver.GetString(2080226185);
                            }
                            ListNearest(StringResolver.GetString(2080226602));
                        }
                    }
                    else if (button == StringResolver.GetString(2080227123) || key == StringResolver.GetString(2080225717))
                    {
                        if (leftLabel1.Text != string.Empty)
                        {
                            // Cell 2 of the selected nearestFrequencyGrid row holds the frequency. It is sent to
                            // simLink.Send with a fixed prefix. FormatVhf formats the two prefixes here, and FormatAdf
                            // formats the third. These commands read nearestFrequencyGrid even when nearestGrid is visible,
                            // and they rely on the label check to allow them only when nearestFrequencyGrid is
                            // active.
                            double frequency = double.Parse(nearestFrequencyGrid.Rows[rowIndex].Cells[2].FormattedValue.ToString());
                            simLink.Send(StringResolver.GetString(2080226221) + FormatVhf(frequency));
                        }
                    }
                    else if (button == StringResolver.GetString(2080227275) || key == StringResolver.GetString(2080226236))
                    {
                        if (leftLabel2.Text != string.Empty)
                        {
                            double frequency = double.Parse(nearestFrequencyGrid.Rows[rowIndex].Cells[2].FormattedValue.ToString());
                            simLink.Send(StringResolver.GetString(2080225868) + FormatVhf(frequency));
                        }
                    }
                    else if (button == StringResolver.GetString(2080227299) || key == StringResolver.GetString(2080225349))
                    {
                        if (leftLabel3.Text != string.Empty)
                        {
                            double frequency = double.Parse(nearestFrequencyGrid.Rows[rowIndex].Cells[2].FormattedValue.ToString());
                            simLink.Send(StringResolver.GetString(2080225887) + FormatAdf(frequency));
                        }
                    }
                }
            }
        }
    }
}
