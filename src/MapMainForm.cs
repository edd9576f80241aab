using System;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Model;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using TatukGIS.NDK;
using TatukGIS.NDK.WinForms;

public sealed partial class MapMainForm : System.Windows.Forms.Form
{
	// Press on a button element to run its command; press elsewhere
	// with the left button to drag the window.
	private void HandleMouseDown(object sender, MouseEventArgs e)
	{
	
		mapViewer.Lock();
		
		// The map stays locked for the whole handler so the command and refresh below redraw once;
		// an exception before the final Unlock leaves it locked, since there is no finally block.
		// Gets specified element at the specified location.
		Element element = diagram.GetElementAt(e.X, e.Y);
		
		//'check if name is something other than the buttons mean
		if (0 != string.Compare(element.Name, StringResolver.GetString(2080227123))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080227275))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080227299))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080227323))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080227219))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080227243))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080226883))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080226907))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080226931))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080226827))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080226848))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080226873))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080227038))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080227063))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080226956))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080226981))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080227002))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080225619))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080225640))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080225537))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080225574))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080225589))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080225729))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080225757))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080225782))
			&& 0 != string.Compare(element.Name, StringResolver.GetString(2080225666)))
		{
			// Only the left button starts a drag; other buttons on a non-button element do nothing
			// beyond the lock and unlock.
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// When dragging is disabled the cursor shows No as feedback and no drag message is
				// sent.
				if (dragDisabled)
				{
				
					///--Cursors = stock images of mouse pointer shapes.
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.No;
				}
				else
				{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Hand;
					// Allow the form to be dragged
					// as if the left button were pressed in the window title
					ReleaseCapture();
					// 161 is WM_NCLBUTTONDOWN and 2 is HTCAPTION, so Windows treats the press as
					// one on the title bar and moves the borderless form itself until the button
					// is released.
					SendMessage(this.Handle, 161, 2, 0);
				}
			}
		}
		
		else
		{
			// Reached only when the element name matches one of the button names above, so the
			// name passed on is always a known command.
			this.HandleCommand(pageName, element.Name, string.Empty);
			// Redraw after the command so the panel and map show its effect before the map is
			// unlocked.
			RefreshDisplay();
		}
		
		mapViewer.Unlock();
	}
}
