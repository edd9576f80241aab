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
            // While du is false, every command is dropped with no effect and no error.
            if (du)
            {
                // Each branch handles one page. A command counts as matched when either the soft
                // button name or the key name matches, so both input paths reach the same action.
                if (page == StringResolver.GetString(2080220875))
                {
                    if (button == StringResolver.GetString(2080225574) || key == StringResolver.GetString(2080225695))
                    {
                        // This steps the zoom level up by one, clamped to a range of 0 to 6
                        // inclusive. For example, cm = 6 stays at 6, and the value 6 is still
                        // written to the ini file and applied again. The value is written to the
                        // ini file before cm is updated, so a restart resumes at the new level.
                        int level = cm;
                        level = level + 1;
                        if (level > 6)
                        {
                            level = 6;
                        }
                        IniFiles.WriteInstrumentIni(StringResolver.GetString(2080219323), StringResolver.GetString(2080223926), level.ToString());
                        cm = level;
                        li(level);
                    }
                    else if (button == StringResolver.GetString(2080225589) || key == StringResolver.GetString(2080225696))
                    {
                        // This steps the zoom level down by one, with a floor of 0. For example,
                        // cm = 0 stays at 0 and is rewritten.
                        int level = cm;
                        level = level - 1;
                        if (level < 0)
                        {
                            level = 0;
                        }
                        IniFiles.WriteInstrumentIni(StringResolver.GetString(2080219323), StringResolver.GetString(2080223926), level.ToString());
                        cm = level;
                        li(level);
                    }
                    else if (button == StringResolver.GetString(2080227123) || key == StringResolver.GetString(2080225717))
                    {
                        // This layer toggle is ignored while cu equals the resolved string also
                        // tested in the orientation branch, so the two commands cannot be active
                        // at the same time.
                        if (cu != StringResolver.GetString(2080219660))
                        {
                            // The layer is taken by its fixed position 1 in mapViewer.Items. dr
                            // mirrors its Active flag and is used later by the orientation
                            // command.
                            TGIS_LayerAbstract layer = (TGIS_LayerAbstract)mapViewer.Items[1];
                            if (layer != null)
                            {
                                layer.Active = !layer.Active;
                                dr = layer.Active;
                            }
                            // When the layer is hidden, the label shows one of two texts chosen by
                            // ft. When it is shown, the label is cleared and ft is forced true.
                            if (!dr)
                            {
                                if (ft)
                                {
                                    fa.Text = StringResolver.GetString(2080226680);
                                }
                                else
                                {
                                    fa.Text = StringResolver.GetString(2080226573);
                                }
                            }
                            else
                            {
                                fa.Text = string.Empty;
                                if (!ft)
                                {
                                    ft = true;
                                    // When the layer is shown and ft was false, the map is redrawn
                                    // in two passes. The first pass uses a heading of 0.0; the
                                    // second uses cn with the trailing flag false. The orientation
                                    // branch below uses the same two-call sequence.
                                    li(bv, bw, 0.0d, true);
                                    li(bv, bw, cn, true, false);
                                }
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080227299) || key == StringResolver.GetString(2080225349))
                    {
                        // The underline toggle only applies while hy or hx is set. Otherwise ga
                        // and the font are left unchanged, so they cannot drift apart.
                        if (hy || hx)
                        {
                            ga = !ga;
                            if (ga)
                            {
                                ey.Font.Underline = FontStyleMode.Yes;
                            }
                            else
                            {
                                ey.Font.Underline = FontStyleMode.No;
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080227219) || key == StringResolver.GetString(2080225365))
                    {
                        // Orientation can only be switched while cu holds that resolved string or
                        // while the layer toggled above is hidden (dr false).
                        if (cu == StringResolver.GetString(2080219660) || !dr)
                        {
                            // The ed timer is stopped around the redraw and the ini write, then
                            // restarted, so its tick cannot redraw the map while ft is changing.
                            ed.Stop();
                            if (ft)
                            {
                                ft = false;
                                // When ft is false, a single call draws with heading cn. When ft
                                // is true, two calls are made: first with 0.0, then with cn and
                                // the trailing flag false.
                                li(bv, bw, cn, true);
                                fa.Text = StringResolver.GetString(2080226573);
                            }
                            else
                            {
                                ft = true;
                                li(bv, bw, 0.0d, true);
                                li(bv, bw, cn, true, false);
                                fa.Text = StringResolver.GetString(2080226680);
                            }
                            IniFiles.WriteInstrumentIni(StringResolver.GetString(2080220875), StringResolver.GetString(2080220035), ft.ToString());
                            ed.Start();
                        }
                    }
                    else if (button == StringResolver.GetString(2080226981) || key == StringResolver.GetString(2080225381))
                    {
                        // This cycles three states on each press. State 1 is neither dp nor dq.
                        // Pressing moves to the ei/ek layers (dp), then to the ej/el layers (dq),
                        // then back to all off. For example, off → dp → dq → off.
                        if (!dp && !dq)
                        {
                            // dp is only set when ei exists. If ei is null, the state stays at
                            // "neither", and the next press tries again.
                            if (ei != null)
                            {
                                ei.Active = true;
                                dp = true;
                                ej.Active = false;
                                dq = false;
                            }
                            if (ek != null)
                            {
                                ek.Active = true;
                                el.Active = false;
                            }
                        }
                        else if (dp)
                        {
                            // This step is guarded by ej, but it also writes ei.Active.
                            if (ej != null)
                            {
                                ei.Active = false;
                                dp = false;
                                ej.Active = true;
                                dq = true;
                            }
                            if (ek != null)
                            {
                                ek.Active = false;
                                el.Active = true;
                            }
                        }
                        else if (dq)
                        {
                            // This step writes ei and ej without a null check. It is only reached
                            // when dq is true, and dq is only set true inside the ej != null
                            // branch.
                            ei.Active = false;
                            dp = false;
                            ej.Active = false;
                            dq = false;
                            if (ek != null)
                            {
                                ek.Active = false;
                                el.Active = false;
                            }
                        }
                        // The zoom level cm is applied again after the layer change.
                        li(cm);
                    }
                    else if (button == StringResolver.GetString(2080227002) || key == StringResolver.GetString(2080225394))
                    {
                        // Each of the three layers is toggled on its own. dk ends up holding the
                        // state of the last non-null layer, in the order eh, en, em.
                        if (eh != null)
                        {
                            eh.Active = !eh.Active;
                            dk = eh.Active;
                        }
                        if (en != null)
                        {
                            en.Active = !en.Active;
                            dk = en.Active;
                        }
                        if (em != null)
                        {
                            em.Active = !em.Active;
                            dk = em.Active;
                        }
                    }
                    else if (button == StringResolver.GetString(2080225619) || key == StringResolver.GetString(2080225283))
                    {
                        if (eg != null)
                        {
                            eg.Active = !eg.Active;
                            dm = eg.Active;
                        }
                    }
                    else if (button == StringResolver.GetString(2080225640) || key == StringResolver.GetString(2080225296))
                    {
                        if (ef != null)
                        {
                            ef.Active = !ef.Active;
                            dl = ef.Active;
                        }
                    }
                    else if (button == StringResolver.GetString(2080225537) || key == StringResolver.GetString(2080225313))
                    {
                        if (eo != null)
                        {
                            eo.Active = !eo.Active;
                            dn = eo.Active;
                        }
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        li(StringResolver.GetString(2080226608));
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        li(StringResolver.GetString(2080226422));
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        li(StringResolver.GetString(2080227172));
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        li(StringResolver.GetString(2080227104));
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        // This clears the direct-to route only while hx is set. mg runs first,
                        // then the labels and any underline are reset so that ga matches the font
                        // again.
                        if (hx)
                        {
                            mg();
                            fg.Text = string.Empty;
                            if (ga)
                            {
                                ga = false;
                                ey.Font.Underline = FontStyleMode.No;
                            }
                            ey.Text = string.Empty;
                        }
                    }
                    // The map is repainted once after any command handled on this page.
                    mapViewer.Update();
                }
                else if (page == StringResolver.GetString(2080226608))
                {
                    // Both values are read before the branch is chosen. This page assumes it
                    // always has a current row when it runs.
                    int rowIndex = it.CurrentRow.Index;
                    int lastRow = it.BindingContext[it.DataSource].Count - 1;
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        li(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        li(StringResolver.GetString(2080226422));
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        li(StringResolver.GetString(2080227172));
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        // Direct-to from the selected row. Cells 2 and 3 are parsed as latitude
                        // and longitude, and cell 0 is the name. double.Parse uses the current
                        // culture and throws on text it cannot read.
                        mg();
                        double targetLat = 0.0d;
                        double targetLon = 0.0d;
                        string targetName = string.Empty;
                        targetLat = double.Parse(it.Rows[rowIndex].Cells[2].FormattedValue.ToString());
                        targetLon = double.Parse(it.Rows[rowIndex].Cells[3].FormattedValue.ToString());
                        targetName = it.Rows[rowIndex].Cells[0].FormattedValue.ToString();
                        cf = targetLat;
                        cg = targetLon;
                        ch = targetName;
                        // The start point is the current position (bv, bw). ci is cleared before
                        // both li calls use it. hx is set only after the route has been built.
                        cj = bv;
                        ck = bw;
                        ci = string.Empty;
                        li(ci, ch, cj, ck, cf, cg, co);
                        li(cj, ck, cf, cg);
                        hx = true;
                        li(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        // The id and name are taken before Sort runs, because sorting can change
                        // which row is selected.
                        string idText = it.SelectedRows[0].Cells[0].Value.ToString();
                        string nameText = it.SelectedRows[0].Cells[1].Value.ToString();
                        // This switches the sort between column 0 and column 1 and shows the
                        // matching header marker (iy or ix). The selected row's value is searched
                        // again in the new order so the cursor stays on the same point.
                        if (it.SortedColumn == it.Columns[1])
                        {
                            iy.Visible = true;
                            ix.Visible = false;
                            it.Sort(it.Columns[0], System.ComponentModel.ListSortDirection.Ascending);
                            if (idText != string.Empty)
                            {
                                lr(idText);
                            }
                        }
                        else
                        {
                            iy.Visible = false;
                            ix.Visible = true;
                            it.Sort(it.Columns[1], System.ComponentModel.ListSortDirection.Ascending);
                            if (nameText != string.Empty)
                            {
                                ls(nameText);
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        // This clears the typed search and the pending character, then jumps to
                        // the nearest point within 100.0 of the position (bv, bw). An empty result
                        // leaves the selection where it was.
                        iw.Text = string.Empty;
                        kq.Text = string.Empty;
                        ih = string.Empty;
                        string nearest = ux(bv, bw, 100.0d);
                        if (nearest != string.Empty)
                        {
                            lr(nearest);
                        }
                    }
                    else if (button == StringResolver.GetString(2080225757) || key == StringResolver.GetString(2080225453))
                    {
                        // Backspace removes the last typed character and searches again in the
                        // column the list is sorted by. When the text becomes empty, it falls back
                        // to the nearest-point jump, using the same 100.0 radius as above.
                        if (iw.Text.Length > 0)
                        {
                            string text = iw.Text;
                            text = text.Substring(0, text.Length - 1);
                            iw.Text = text;
                            kq.Text = string.Empty;
                            ih = string.Empty;
                            if (iw.Text != string.Empty)
                            {
                                if (it.SortedColumn == it.Columns[0])
                                {
                                    lr(iw.Text);
                                }
                                else
                                {
                                    ls(iw.Text);
                                }
                            }
                            else
                            {
                                string nearest = ux(bv, bw, 100.0d);
                                if (nearest != string.Empty)
                                {
                                    lr(nearest);
                                }
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080225729) || key == StringResolver.GetString(2080225471))
                    {
                        // The pending character in kq is committed to the search text only if one
                        // exists. Otherwise the command does nothing.
                        if (kq.Text != string.Empty)
                        {
                            iw.Text = iw.Text + kq.Text;
                            kq.Text = string.Empty;
                            ih = string.Empty;

                            if (it.SortedColumn == it.Columns[0])
                            {
                                lr(iw.Text);
                            }
                            else
                            {
                                ls(iw.Text);
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        // The cursor moves down one row. It stops at lastRow, which comes from the
                        // binding count, so there is no wraparound.
                        if (rowIndex < lastRow)
                        {
                            it.CurrentCell = it.Rows[rowIndex + 1].Cells[0];
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            it.CurrentCell = it.Rows[rowIndex - 1].Cells[0];
                        }
                    }
                    else
                    {
                        // Any unmatched command goes to lj as possible character input.
                        lj(button, key);
                    }
                }
                else if (page == StringResolver.GetString(2080226422))
                {
                    // dy is the row count of js. With dy = 0, rowIndex and lastRow stay 0, so the
                    // move-up and move-down commands have no effect.
                    int rowIndex = 0;
                    int lastRow = 0;
                    if (dy > 0)
                    {
                        rowIndex = js.CurrentRow.Index;
                        lastRow = dy - 1;
                    }
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        li(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        li(StringResolver.GetString(2080226608));
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        li(StringResolver.GetString(2080227172));
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        li(StringResolver.GetString(2080227104));
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        if (dy > 0)
                        {
                            lj(js.Rows[rowIndex].Cells[0].Value.ToString());
                        }
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        // lr() adds an entry. The cursor then jumps to the last row, which is dy -
                        // 1, and its id is stored in ib before the edit page opens. This relies on
                        // lr having increased dy.
                        lr();
                        js.CurrentCell = js.Rows[dy - 1].Cells[0];
                        ib = js.Rows[js.CurrentRow.Index].Cells[0].Value.ToString();
                        li(StringResolver.GetString(2080226355));
                    }
                    else if (button == StringResolver.GetString(2080227038) || key == StringResolver.GetString(2080226149))
                    {
                        if (dy > 0)
                        {
                            ib = js.Rows[rowIndex].Cells[0].Value.ToString();
                            li(StringResolver.GetString(2080226355));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            js.CurrentCell = js.Rows[rowIndex + 1].Cells[0];
                            // After moving, fi and fg are blanked when the newly selected row is
                            // the one already active (hy and hz match). Otherwise they show their
                            // normal texts.
                            if (hy && hz == js.Rows[rowIndex + 1].Cells[0].Value.ToString())
                            {
                                fi.Text = string.Empty;
                            }
                            else
                            {
                                fi.Text = StringResolver.GetString(2080226343);
                            }
                            if (hy && hz == js.Rows[rowIndex + 1].Cells[0].Value.ToString())
                            {
                                fg.Text = string.Empty;
                            }
                            else
                            {
                                fg.Text = StringResolver.GetString(2080226349);
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            js.CurrentCell = js.Rows[rowIndex - 1].Cells[0];
                            if (hy && hz == js.Rows[rowIndex - 1].Cells[0].Value.ToString())
                            {
                                fi.Text = string.Empty;
                            }
                            else
                            {
                                fi.Text = StringResolver.GetString(2080226343);
                            }
                            if (hy && hz == js.Rows[rowIndex - 1].Cells[0].Value.ToString())
                            {
                                fg.Text = string.Empty;
                            }
                            else
                            {
                                fg.Text = StringResolver.GetString(2080226349);
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080226981) || key == StringResolver.GetString(2080225381))
                    {
                        // A route can only be activated from this page when rows exist and no
                        // route is active. The previous route is cleared by mg before the new one
                        // is loaded and recorded in hz and ia.
                        if (dy > 0 && !hy)
                        {
                            mg();
                            li(js.Rows[rowIndex].Cells[0].Value.ToString(), true);
                            hz = js.Rows[rowIndex].Cells[0].Value.ToString();
                            ia = StringResolver.GetString(2080220742);
                            hy = true;
                            li(StringResolver.GetString(2080220875));
                        }
                    }
                    else if ((button == StringResolver.GetString(2080227002) || key == StringResolver.GetString(2080225394)) && hy)
                    {
                        if (ga)
                        {
                            ga = false;
                            ey.Font.Underline = FontStyleMode.No;
                        }
                        ey.Text = string.Empty;
                        mg();
                        fl.Text = StringResolver.GetString(2080226314);
                        fm.Text = string.Empty;
                        hy = false;
                        hz = string.Empty;
                        ia = string.Empty;
                        // hy was set false just above.
                        if (hy && hz == js.Rows[rowIndex].Cells[0].Value.ToString())
                        {
                            fi.Text = string.Empty;
                        }
                        else
                        {
                            fi.Text = StringResolver.GetString(2080226343);
                        }
                        if (hy && hz == js.Rows[rowIndex].Cells[0].Value.ToString())
                        {
                            fg.Text = string.Empty;
                        }
                        else
                        {
                            fg.Text = StringResolver.GetString(2080226349);
                        }
                    }
                }
                else if (page == StringResolver.GetString(2080226355))
                {
                    int rowIndex = 0;
                    int lastRow = 0;
                    if (dz > 0)
                    {
                        rowIndex = jx.CurrentRow.Index;
                        lastRow = dz - 1;
                    }
                    if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        // Leaving the edit page passes ib to lm and then clears it. The list page
                        // reads ib again only after setting it.
                        lm(ib);
                        ib = string.Empty;
                        li(StringResolver.GetString(2080226422));
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        if (dz > 0)
                        {
                            // Cell 7 and cell 0 of the selected leg are passed to li, with cell 7
                            // first.
                            li(jx.Rows[rowIndex].Cells[7].Value.ToString(), jx.Rows[rowIndex].Cells[0].Value.ToString());
                        }
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        // dv records which mode the point picker was opened in. For insert, ic is
                        // the 1-based position just after the current leg. For example, row 2
                        // gives "3". An empty route uses a fixed resolved string.
                        dv = StringResolver.GetString(2080226464);
                        if (dz > 0)
                        {
                            ic = (rowIndex + 1).ToString();
                        }
                        else
                        {
                            ic = StringResolver.GetString(2080220430);
                        }
                        li(StringResolver.GetString(2080226520));
                    }
                    else if (button == StringResolver.GetString(2080227038) || key == StringResolver.GetString(2080226149))
                    {
                        dv = StringResolver.GetString(2080224799);
                        li(StringResolver.GetString(2080226520));
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            jx.CurrentCell = jx.Rows[rowIndex + 1].Cells[0];
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            jx.CurrentCell = jx.Rows[rowIndex - 1].Cells[0];
                        }
                    }
                }
                else if (page == StringResolver.GetString(2080226520))
                {
                    int rowIndex = 0;
                    int lastRow = 0;
                    // The filter follows which of kh or ki is visible, so each list reload keeps
                    // the current sort mode.
                    string filter = StringResolver.GetString(2080227167);
                    if (kh.Visible)
                    {
                        filter = StringResolver.GetString(2080226162);
                    }
                    if (dx > 0)
                    {
                        rowIndex = kj.CurrentRow.Index;
                        lastRow = dx - 1;
                    }
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        // These four commands pick the point category shown in ko and reload the
                        // list with the same filter.
                        ko.Text = StringResolver.GetString(2080226602);
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        ko.Text = StringResolver.GetString(2080219984);
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        ko.Text = StringResolver.GetString(2080220006);
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        ko.Text = StringResolver.GetString(2080219978);
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        // The route is only saved when ff is non-empty. lk, ln and ll then run on
                        // ib in that order before the edit page is shown again.
                        if (ff.Text != string.Empty)
                        {
                            lk(ib);
                            ln(ib);
                            ll(ib);
                            li(StringResolver.GetString(2080226355));
                        }
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        // This flips between the kh and ki views and the matching filter. Both
                        // search fields are cleared so the new list is not narrowed by the old
                        // text.
                        if (kh.Visible)
                        {
                            ki.Visible = true;
                            kh.Visible = false;
                            filter = StringResolver.GetString(2080227167);
                        }
                        else
                        {
                            ki.Visible = false;
                            kh.Visible = true;
                            filter = StringResolver.GetString(2080226162);
                        }
                        kp.Text = string.Empty;
                        kr.Text = string.Empty;
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        kp.Text = string.Empty;
                        kr.Text = string.Empty;
                        ih = string.Empty;
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080225757) || key == StringResolver.GetString(2080225453))
                    {
                        if (kp.Text.Length > 0)
                        {
                            string text = kp.Text;
                            text = text.Substring(0, text.Length - 1);
                            kp.Text = text;
                            kr.Text = string.Empty;
                            ih = string.Empty;
                            ln(ko.Text, filter);
                        }
                    }
                    else if (button == StringResolver.GetString(2080225729) || key == StringResolver.GetString(2080225471))
                    {
                        kp.Text = kp.Text + kr.Text;
                        kr.Text = string.Empty;
                        ih = string.Empty;
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080227038) || key == StringResolver.GetString(2080226149))
                    {
                        // fi.Text decides the mode. With one resolved text, the selected point is
                        // appended to route ib. With the other, it is inserted at position ic.
                        // Cell 0 is used as the identifier unless it is empty, in which case cell
                        // 1 is used. Cells 2 and 3 are passed along as given.
                        if (fi.Text == StringResolver.GetString(2080226508))
                        {
                            if (dx > 0)
                            {
                                if (kj.CurrentRow.Cells[0].Value.ToString() != string.Empty)
                                {
                                    li(ib, kj.CurrentRow.Cells[0].Value.ToString(), kj.CurrentRow.Cells[2].Value.ToString(), kj.CurrentRow.Cells[3].Value.ToString());
                                }
                                else
                                {
                                    li(ib, kj.CurrentRow.Cells[1].Value.ToString(), kj.CurrentRow.Cells[2].Value.ToString(), kj.CurrentRow.Cells[3].Value.ToString());
                                }
                                kp.Text = string.Empty;
                                kr.Text = string.Empty;
                                ln(ko.Text, filter);
                            }
                        }
                        else if (fi.Text == StringResolver.GetString(2080226514))
                        {
                            if (dx > 0)
                            {
                                if (kj.CurrentRow.Cells[0].Value.ToString() != string.Empty)
                                {
                                    li(ib, ic, kj.CurrentRow.Cells[0].Value.ToString(), kj.CurrentRow.Cells[2].Value.ToString(), kj.CurrentRow.Cells[3].Value.ToString());
                                }
                                else
                                {
                                    li(ib, ic, kj.CurrentRow.Cells[1].Value.ToString(), kj.CurrentRow.Cells[2].Value.ToString(), kj.CurrentRow.Cells[3].Value.ToString());
                                }
                                kp.Text = string.Empty;
                                kr.Text = string.Empty;
                                ln(ko.Text, filter);
                            }
                            // In insert mode, the route is saved and the edit page reopened even
                            // when dx is 0 and nothing was inserted.
                            lk(ib);
                            ln(ib);
                            ll(ib);
                            li(StringResolver.GetString(2080226355));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            kj.CurrentCell = kj.Rows[rowIndex + 1].Cells[0];
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            kj.CurrentCell = kj.Rows[rowIndex - 1].Cells[0];
                        }
                    }
                    else
                    {
                        lj(button, key);
                    }
                }
                else if (page == StringResolver.GetString(2080227104))
                {
                    int rowIndex = 0;
                    int lastRow = 0;
                    string filter = StringResolver.GetString(2080227167);
                    if (kh.Visible)
                    {
                        filter = StringResolver.GetString(2080226162);
                    }
                    // This is the same list logic as the picker page. The only difference is that
                    // the direct-to command below needs ff and a selected row.
                    if (dx > 0)
                    {
                        rowIndex = kj.CurrentRow.Index;
                        lastRow = dx - 1;
                    }
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        ko.Text = StringResolver.GetString(2080226602);
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        ko.Text = StringResolver.GetString(2080219984);
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        ko.Text = StringResolver.GetString(2080220006);
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226931) || key == StringResolver.GetString(2080225502))
                    {
                        ko.Text = StringResolver.GetString(2080219978);
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        if (ff.Text != string.Empty)
                        {
                            mg();
                            double targetLat = 0.0d;
                            double targetLon = 0.0d;
                            string targetName = string.Empty;
                            // Direct-to only runs when a row is selected. mg has already cleared
                            // the previous route at this point even if no row is selected.
                            if (kj.SelectedRows.Count > 0)
                            {
                                targetLat = double.Parse(kj.CurrentRow.Cells[2].Value.ToString());
                                targetLon = double.Parse(kj.CurrentRow.Cells[3].Value.ToString());
                                targetName = kj.CurrentRow.Cells[0].Value.ToString();
                                cf = targetLat;
                                cg = targetLon;
                                ch = targetName;
                                cj = bv;
                                ck = bw;
                                ci = string.Empty;
                                li(ci, ch, cj, ck, cf, cg, co);
                                li(cj, ck, cf, cg);
                                hx = true;
                                li(StringResolver.GetString(2080220875));
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080226848) || key == StringResolver.GetString(2080225535))
                    {
                        if (kh.Visible)
                        {
                            ki.Visible = true;
                            kh.Visible = false;
                            filter = StringResolver.GetString(2080227167);
                        }
                        else
                        {
                            ki.Visible = false;
                            kh.Visible = true;
                            filter = StringResolver.GetString(2080226162);
                        }
                        kp.Text = string.Empty;
                        kr.Text = string.Empty;
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080226873) || key == StringResolver.GetString(2080225436))
                    {
                        kp.Text = string.Empty;
                        kr.Text = string.Empty;
                        ih = string.Empty;
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080225757) || key == StringResolver.GetString(2080225453))
                    {
                        if (kp.Text.Length > 0)
                        {
                            string text = kp.Text;
                            text = text.Substring(0, text.Length - 1);
                            kp.Text = text;
                            kr.Text = string.Empty;
                            ih = string.Empty;
                            ln(ko.Text, filter);
                        }
                    }
                    else if (button == StringResolver.GetString(2080225729) || key == StringResolver.GetString(2080225471))
                    {
                        kp.Text = kp.Text + kr.Text;
                        kr.Text = string.Empty;
                        ih = string.Empty;
                        ln(ko.Text, filter);
                    }
                    else if (button == StringResolver.GetString(2080227038) || key == StringResolver.GetString(2080226149))
                    {
                        li(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            kj.CurrentCell = kj.Rows[rowIndex + 1].Cells[0];
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            kj.CurrentCell = kj.Rows[rowIndex - 1].Cells[0];
                        }
                    }
                    else
                    {
                        lj(button, key);
                    }
                }
                else if (page == StringResolver.GetString(2080227172))
                {
                    int rowIndex = 0;
                    // dw is the row count of the nearest list. lastRow is -1 when the list is
                    // empty, and then rowIndex stays 0. Only one of iz and ja is visible at a
                    // time, and that one supplies the row.
                    int lastRow = dw - 1;
                    if (lastRow > -1)
                    {
                        if (iz.Visible)
                        {
                            rowIndex = iz.CurrentRow.Index;
                        }
                        else if (ja.Visible)
                        {
                            rowIndex = ja.CurrentRow.Index;
                        }
                    }
                    if (button == StringResolver.GetString(2080227243) || key == StringResolver.GetString(2080225420))
                    {
                        li(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080226883) || key == StringResolver.GetString(2080225342))
                    {
                        li(StringResolver.GetString(2080226608));
                    }
                    else if (button == StringResolver.GetString(2080226907) || key == StringResolver.GetString(2080225486))
                    {
                        li(StringResolver.GetString(2080226422));
                    }
                    else if (button == StringResolver.GetString(2080226827) || key == StringResolver.GetString(2080225518))
                    {
                        mg();
                        double targetLat = 0.0d;
                        double targetLon = 0.0d;
                        string targetName = string.Empty;
                        bool found = false;
                        if (iz.Visible)
                        {
                            if (iz.Rows.Count > 0)
                            {
                                // In iz, latitude and longitude are in cells 3 and 4. In ja, they
                                // are in cells 4 and 5, and the name falls back to cell 1 when
                                // cell 0 is empty.
                                targetLat = double.Parse(iz.Rows[rowIndex].Cells[3].FormattedValue.ToString());
                                targetLon = double.Parse(iz.Rows[rowIndex].Cells[4].FormattedValue.ToString());
                                targetName = iz.Rows[rowIndex].Cells[0].FormattedValue.ToString();
                                found = true;
                            }
                        }
                        else if (ja.Visible)
                        {
                            if (ja.Rows.Count > 0)
                            {
                                targetLat = double.Parse(ja.Rows[rowIndex].Cells[4].FormattedValue.ToString());
                                targetLon = double.Parse(ja.Rows[rowIndex].Cells[5].FormattedValue.ToString());
                                if (ja.Rows[rowIndex].Cells[0].FormattedValue.ToString() != string.Empty)
                                {
                                    targetName = ja.Rows[rowIndex].Cells[0].FormattedValue.ToString();
                                }
                                else
                                {
                                    targetName = ja.Rows[rowIndex].Cells[1].FormattedValue.ToString();
                                }
                                found = true;
                            }
                        }
                        // The route is only set when a row was found. The page still returns to
                        // the map afterwards, and mg has already run, so an empty list leaves no
                        // active route.
                        if (found)
                        {
                            cf = targetLat;
                            cg = targetLon;
                            ch = targetName;
                            cj = bv;
                            ck = bw;
                            ci = string.Empty;
                            li(ci, ch, cj, ck, cf, cg, co);
                            li(cj, ck, cf, cg);
                            hx = true;
                        }
                        li(StringResolver.GetString(2080220875));
                    }
                    else if (button == StringResolver.GetString(2080225666) || key == StringResolver.GetString(2080226113))
                    {
                        if (rowIndex < lastRow)
                        {
                            if (iz.Visible)
                            {
                                iz.CurrentCell = iz.Rows[rowIndex + 1].Cells[0];
                            }
                            else if (ja.Visible)
                            {
                                ja.CurrentCell = ja.Rows[rowIndex + 1].Cells[0];
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080225782) || key == StringResolver.GetString(2080226131))
                    {
                        if (rowIndex > 0)
                        {
                            if (iz.Visible)
                            {
                                iz.CurrentCell = iz.Rows[rowIndex - 1].Cells[0];
                            }
                            else if (ja.Visible)
                            {
                                ja.CurrentCell = ja.Rows[rowIndex - 1].Cells[0];
                            }
                        }
                    }
                    else if (button == StringResolver.GetString(2080227002) || key == StringResolver.GetString(2080225394))
                    {
                        // Each of these four commands is active only when its label is non-empty.
                        // kv takes one of two texts, chosen by cw, and lq reloads the list for the
                        // matching category.
                        if (fm.Text != string.Empty)
                        {
                            if (cw == StringResolver.GetString(2080220533))
                            {
                                kv.Text = StringResolver.GetString(2080227190);
                            }
                            else
                            {
                                kv.Text = StringResolver.GetString(2080227085);
                            }
                            lq(StringResolver.GetString(2080219978));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225619) || key == StringResolver.GetString(2080225283))
                    {
                        if (fn.Text != string.Empty)
                        {
                            if (cw == StringResolver.GetString(2080220533))
                            {
                                kv.Text = StringResolver.GetString(2080226169);
                            }
                            else
                            {
                                kv.Text = StringResolver.GetString(2080226074);
                            }
                            lq(StringResolver.GetString(2080220006));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225640) || key == StringResolver.GetString(2080225296))
                    {
                        if (fo.Text != string.Empty)
                        {
                            if (cw == StringResolver.GetString(2080220533))
                            {
                                kv.Text = StringResolver.GetString(2080226111);
                            }
                            else
                            {
                                kv.Text = StringResolver.GetString(2080226256);
                            }
                            lq(StringResolver.GetString(2080219984));
                        }
                    }
                    else if (button == StringResolver.GetString(2080225537) || key == StringResolver.GetString(2080225313))
                    {
                        if (fp.Text != string.Empty)
                        {
                            if (cw == StringResolver.GetString(2080220533))
                            {
                                kv.Text = StringResolver.GetString(2080226293);
                            }
                            else
                            {
                                kv.Text = StringResolver.GetString(2080226185);
                            }
                            lq(StringResolver.GetString(2080226602));
                        }
                    }
                    else if (button == StringResolver.GetString(2080227123) || key == StringResolver.GetString(2080225717))
                    {
                        if (ew.Text != string.Empty)
                        {
                            // Cell 2 of the selected ja row holds the frequency. It is sent to
                            // an.ud with a fixed prefix. ut formats the two prefixes here, and un
                            // formats the third. These commands read ja even when iz is visible,
                            // and they rely on the label check to allow them only when ja is
                            // active.
                            double frequency = double.Parse(ja.Rows[rowIndex].Cells[2].FormattedValue.ToString());
                            an.ud(StringResolver.GetString(2080226221) + ut(frequency));
                        }
                    }
                    else if (button == StringResolver.GetString(2080227275) || key == StringResolver.GetString(2080226236))
                    {
                        if (ex.Text != string.Empty)
                        {
                            double frequency = double.Parse(ja.Rows[rowIndex].Cells[2].FormattedValue.ToString());
                            an.ud(StringResolver.GetString(2080225868) + ut(frequency));
                        }
                    }
                    else if (button == StringResolver.GetString(2080227299) || key == StringResolver.GetString(2080225349))
                    {
                        if (ey.Text != string.Empty)
                        {
                            double frequency = double.Parse(ja.Rows[rowIndex].Cells[2].FormattedValue.ToString());
                            an.ud(StringResolver.GetString(2080225887) + un(frequency));
                        }
                    }
                }
            }
        }
    }
}
