/*
 * Provides a paged wizard dialog that subclasses drive by overriding LoadPage, DrawPage and
 * UnloadPage. Next, Previous and GotoPage first ask UnloadPage to tear down the current page,
 * which can stop the move through its Cancel flag. They then shift the page counter, call LoadPage
 * and repaint. OnPaint draws the red title and footer bands and the logo or the name and version,
 * then either the error text or the current page. SetError and Finished end the wizard by turning
 * the buttons into Close or Start, and in silent mode they close the form after about five
 * seconds.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;

using Teltevex.Installer;

namespace Teltevex.Installer.Registration
{
	public class RegisterForm : Form
	{
		#region Variables

		// Bitmaps for logos
		Bitmap Logo = null;
		Bitmap TeltevexLogo = null;
		Brush TitleBack;

		Version MyVersion = new Version(1, 0);
		
		// Progress bar and other default controls
		public ProgressBar Status = new ProgressBar();
		SolidBrush Shadow = new SolidBrush(Color.FromArgb(50, 0, 0, 0));
		public Button Next = new Button();
		public Button Previous = new Button();

		// Pages setup
		int MyCurrentPage = 1;
		/// <summary>
		/// The number of pages the next forward or backward move adds or subtracts. A page can
		/// raise these to skip pages, and every move resets both to 1.
		/// </summary>
		public int AddPage = 1;
		public int MinusPage = 1;

		// Fonts
		Font SmallFont = new Font("Arial", 12);
		Font BigFont = new Font("Arial Black", 14);
		Font VersionFont = new Font("Arial Black", 10);
		Font TinyFont = new Font("Arial", 10);
		Font TinyBoldFont = new Font("Arial", 10, FontStyle.Bold);

		#region Text
		public static string Copy = "This computer program is protected by copyright law and international treaties. " +
									"Unauthorized duplication or distribution of this program, or any portion of it, " +
									"may result in severe civil or criminal penalties, and will be prosecuted to the maximum extent possible under the law.";

		#endregion

		public string Error = null;

		// vars
		public string MyStatusText = null;
		bool MyAllowCancel = true;

		/// <summary>
		/// When true the error icon and "Error!" title are drawn, and when false the information
		/// icon and "Note!". It is only read while Error is set.
		/// </summary>
		bool IsError = true;

		bool MyProject = false;

		/// <summary>
		/// When true the title band shows only the scaled custom logo, without the product logo,
		/// name or version.
		/// </summary>
		bool FullLogo = false;

		#endregion

		#region Constructor / Setup
		public RegisterForm(string NewName, Version NewVersion, bool NewProject, string NewLogo)
		{
			MyVersion = NewVersion;
			MyProject = NewProject;
			// Setup response
			this.Font = TinyFont;
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			this.Name = NewName;

			this.Icon = new Icon(this.GetType(), "Download.ico");

			this.TeltevexLogo = new Bitmap(this.GetType(), "SmallTeltevexLogo.png");

			TitleBack = new SolidBrush(Color.FromArgb(192, 0, 0));

			// Grab logo
			if (NewLogo != null)
			{
				// The logo is looked for first in the Files folder beside the executable, then in
				// a folder named after NewName there. If neither file exists, Logo stays null.
				if (File.Exists(Path.GetDirectoryName(Application.ExecutablePath) + @"\Files\" + NewLogo))
				{
					this.Logo = new Bitmap(Path.GetDirectoryName(Application.ExecutablePath) + @"\Files\" + NewLogo);
				}
				else if (File.Exists(Path.GetDirectoryName(Application.ExecutablePath) + @"\" + NewName + @"\" + NewLogo))
				{
					this.Logo = new Bitmap(Path.GetDirectoryName(Application.ExecutablePath) + @"\" + NewName + @"\" + NewLogo);
				}

				// This is set whenever a logo name is given, even if no file was found, and then
				// the title band shows neither a logo nor the name.
				FullLogo = true;
			}

			// Silent mode shows no buttons, so the dialog is 25 pixels shorter and the progress
			// bar sits 10 pixels higher. In both modes the bar is 290 wide in the 330-wide client
			// area.
			if (TeltevexInstaller.Silent)
			{
				this.ClientSize = new Size(330, 220);

				Status.Bounds = new Rectangle(20, 130, this.ClientSize.Width - 40, 20);
			}
			else
			{
				this.ClientSize = new Size(330, 245);

				Status.Bounds = new Rectangle(20, 140, this.ClientSize.Width - 40, 20);
			}

			Status.Value = 0;
			// Status, Previous and Next are added first, so they hold Controls indices 0 to 2,
			// which UnloadPage relies on to keep them.
			this.Controls.Add(Status);
			Status.Visible = false;

			// Style form
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;

			if (TeltevexInstaller.Update)
			{
				this.Text = "Teltevex Updater";
			}
			else
			{
				this.Text = "Teltevex Installer";
			}

			this.BackColor = SystemColors.Control;

			// Create previous button
			this.Controls.Add(Previous);
			Previous.Text = "Previous";
			// For the 330 width, Previous sits at x 130 and Next at x 230, 10 pixels above the
			// bottom edge. Both stay hidden until UnloadPage or Finished shows them.
			Previous.Bounds = new Rectangle(this.ClientSize.Width - 200, this.ClientSize.Height - 40, 90, 30);
			Previous.Visible = false;

			// Create next button
			this.Controls.Add(Next);
			Next.Text = "Next";
			Next.Bounds = new Rectangle(this.ClientSize.Width - 100, this.ClientSize.Height - 40, 90, 30);
			Next.NotifyDefault(true);
			Next.Focus();
			Next.Visible = false;
			Next.Click += new EventHandler(Next_Click);
			Previous.Click += new EventHandler(Previous_Click);
		}

		protected override void OnShown(EventArgs e)
		{
			// If an error is set before the dialog appears, the pages are skipped and the form
			// goes straight to its finished state.
			if (Error == null)
			{
				LoadPage(1);
			}
			else
			{
				Finished();
			}
		}

		public Version Version
		{
			get { return MyVersion; }
			set { MyVersion = value;}
		}

		public void SetError(string NewError)
		{
			Error = NewError;
			IsError = true;

			Finished();
		}

		/// <summary>
		/// Passing false shows the message as a note with the information icon instead of as an
		/// error.
		/// </summary>
		public void SetError(string NewError, bool NewIsError)
		{
			IsError = NewIsError;
			Error = NewError;
			
			Finished();
		}

		public bool AllowCancel
		{
			get { return MyAllowCancel; }
			set { MyAllowCancel = value; }
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// While AllowCancel is false, closing from the title bar or through Close() is
			// refused. Finished sets it back to true.
			e.Cancel = !this.AllowCancel;
			base.OnClosing(e);
		}

		public void Finished()
		{
			// Hide progress bar
			this.Status.Visible = false;
			this.AllowCancel = true;
	
			// Refresh screen
			this.Invalidate();

			// DoEvents lets the repaint happen now, because callers may be running long work on
			// the UI thread.
			Application.DoEvents();

			if (TeltevexInstaller.Silent)
			{
				this.Next.Visible = false;
				this.Previous.Visible = false;

				// Quit Installer
				for (int i = 0; i < 10; i++)
				{
					Thread.Sleep(500);
					Application.DoEvents();
				}

				this.Close();
			}
			else
			{
				// After an install that has a program to start, Previous becomes Close and Next
				// becomes Start. UnloadPage reads these captions to decide whether a click closes
				// the form and whether Restart is kept.
				if (TeltevexInstaller.Install && TeltevexInstaller.Restart != null)
				{
					this.Previous.Visible = true;
					this.Next.Visible = true;
					this.Previous.Text = "Close";
					this.Next.Text = "Start";
				}
				else
				{
					this.Previous.Visible = false;
					this.Next.Visible = true;
					this.Next.Text = "Close";
				}

				// Show & Hide Install buttons
				this.Next.Focus();

				Application.DoEvents();
			}
		}

		public void GoNext()
		{
			Next_Click(this.Next, null);
		}

		public void GoPrevious()
		{
			Previous_Click(this.Previous, null);
		}

		public void Save(string FileName, string Source)
		{
			// This overwrites FileName with Source followed by a newline.
			StreamWriter Output = new StreamWriter(FileName);
			Output.WriteLine(Source);
			Output.Close();
		}

		public int CurrentPage
		{
			get { return MyCurrentPage; }
		}

		private void Previous_Click(object sender, EventArgs e)
		{
			bool Cancel = false;
			UnloadPage(MyCurrentPage, false, ref Cancel);

			if (!Cancel)
			{
				//Out with the old
				this.MyCurrentPage -= this.MinusPage;
				this.AddPage = 1;
				this.MinusPage = 1;

				// In with the new
				this.LoadPage(this.MyCurrentPage);

				// Only the area below the title band is repainted, from y 95, in a strip 185
				// pixels tall for the 330-wide client area.
				this.Invalidate(new Rectangle(0, 95, this.ClientSize.Width, this.ClientSize.Width - 145));
			}
		}

		private void Next_Click(object sender, EventArgs e)
		{
			bool Cancel = false;
			UnloadPage(MyCurrentPage, true, ref Cancel);

			if (!Cancel)
			{
				// Out with the old
				this.MyCurrentPage += this.AddPage;
				this.AddPage = 1;
				this.MinusPage = 1;

				// In with the new
				this.LoadPage(this.MyCurrentPage);

				this.Invalidate(new Rectangle(0, 95, this.ClientSize.Width, this.ClientSize.Width - 145));
			}
		}

		public void GotoPage(int i)
		{
			bool Cancel = false;
			// The current page is unloaded as a backward move, so a Start or Close caption on Next
			// never closes the form here, but a Close caption on Previous does.
			UnloadPage(MyCurrentPage, false, ref Cancel);

			if (!Cancel)
			{
				// Out with the old
				this.MyCurrentPage = i;
				this.AddPage = 1;
				this.MinusPage = 1;

				// In with the new
				this.LoadPage(this.MyCurrentPage);

				this.Invalidate(new Rectangle(0, 95, this.ClientSize.Width, this.ClientSize.Width - 145));
			}
		}

		public string StatusText
		{
			get { return MyStatusText; }
			set 
			{
				// The text is stored and repainted at once through DoEvents, so progress messages
				// appear even while work runs on the UI thread.
				MyStatusText = value;
				this.Invalidate();
				Application.DoEvents();
			}
		}

		// Draw everything
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics Canvas = e.Graphics;

			// The title band is 450 pixels wide, wider than the 330-pixel client area, so it
			// covers the full width.
			Canvas.FillRectangle(TitleBack, new Rectangle(0, 0, 450, 95));

			// The footer band is 25 pixels tall normally and 50 pixels in silent mode. A dark line
			// marks its top edge.
			if (!TeltevexInstaller.Silent)
			{
				Canvas.FillRectangle(TitleBack, new Rectangle(0, this.ClientSize.Height - 25, this.ClientSize.Width, 25));

				Canvas.DrawLine(SystemPens.ControlDarkDark, 0, this.ClientSize.Height - 25, this.ClientSize.Width, this.ClientSize.Height - 25);
			}
			else
			{
				Canvas.FillRectangle(TitleBack, new Rectangle(0, this.ClientSize.Height - 50, this.ClientSize.Width, 50));

				Canvas.DrawLine(SystemPens.ControlDarkDark, 0, this.ClientSize.Height - 50, this.ClientSize.Width, this.ClientSize.Height - 50);
			}

			if (this.FullLogo)
			{
				if (this.Logo != null)
				{
					float ScaleFactor = 1.0f; // scale down to fit the title area
					// A logo taller than 75 pixels is shrunk to 75 high, keeping its proportions,
					// and then centred. For example, a 300x150 logo scales by 0.5 to 150x75 and is
					// drawn at x (330-20-150)/2 = 80 and y (95-75)/2 = 10.
					if (this.Logo.Height > 75)
						ScaleFactor = 75.0f / this.Logo.Height;

					Canvas.DrawImage(this.Logo, (this.ClientSize.Width - 20 - (int)(this.Logo.Width * ScaleFactor)) / 2, (95 - (int)(this.Logo.Height * ScaleFactor)) / 2 , (int)(this.Logo.Width * ScaleFactor), (int)(this.Logo.Height * ScaleFactor));
				}
			}
			else
			{
				if (this.Logo != null)
				{
					Canvas.DrawImage(this.Logo, this.ClientSize.Width - 85, 10, 75, 75);
				}

				//Divider line
				Canvas.DrawLine(SystemPens.ControlDarkDark, 0, 95, this.Width, 95);

				Canvas.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

				//Draw Teltevex Logo
				Canvas.DrawImage(this.TeltevexLogo, 8, 21, TeltevexLogo.Width, TeltevexLogo.Height);

				// The name starts at x 34, and its measured width places the version at x 32 plus
				// that width, at y 54.
				int NameX = (int)Canvas.MeasureString(Name, BigFont).Width;

				Canvas.DrawString(Name, BigFont, Brushes.White, new Rectangle(34, 43, 250, 100));

				//Version
				Canvas.DrawString(MyVersion.Major + "." + MyVersion.Minor, VersionFont, Brushes.White, 32 + NameX, 54);
			}

			// Show Error / MyCurrentPage
			if (this.Error != null)
			{
				if (IsError)
				{
					// The leading spaces in the title leave room for the 16-pixel icon drawn at x
					// 10.
					Canvas.DrawIcon(SystemIcons.Error, new Rectangle(10, 105, 16, 16));
					DrawTitle(Canvas, "     Error!");
				}
				else
				{
					Canvas.DrawIcon(SystemIcons.Information, new Rectangle(10, 105, 16, 16));
					DrawTitle(Canvas, "     Note!");
				}
				DrawText(Canvas, this.Error);
			}
			else
			{
				DrawPage(Canvas, MyCurrentPage);
			}
		}
		#endregion

		#region Virtual Methods
		// Loads objects that control will provide
		// Page indicates the current page number. Page 0 is setup if you need initial things
		public virtual void LoadPage(int Page)
		{
		}

		// Draws the page
		public virtual void DrawPage(Graphics Canvas, int Page)
		{
		}

		// Unloads objects specific to this page
		// Page indicates the current page number. GoNext indicates if the direction is forward or backward (only relevant on post filtered pages)
		// Page parameter is the current page parameter you are about to unload. Note that Previous in page 5 would draw Page 4, this will indicate 5, not 4
		public virtual void UnloadPage(int Page, bool GoNext, ref bool Cancel)
		{
			// The base version handles the closing captions. Otherwise it resets the buttons to
			// Next and Previous, clears any error and disposes the page's controls. An override
			// that sets Cancel before calling it leaves everything unchanged.
			if (!Cancel)
			{
				if (GoNext)
				{
					// Start and Close both close the form but leave Restart set, so after Start,
					// Main can launch the program.
					if (Next.Text == "Start" || Next.Text == "Close")
					{
						this.Close();
						return;
					}
				}
				else
				{
					if (Previous.Text == "Close")
					{
						// Clearing Restart before closing means nothing is started after the
						// dialog ends.
						TeltevexInstaller.Restart = null;
						this.Close();
						return;
					}
				}

				Next.Visible = true;
				Previous.Visible = true;
				Next.Text = "Next";
				Previous.Text = "Previous";

				this.Error = null;

				if (!Next.Focused && !Previous.Focused)
				{
					Next.Focus();
				}

				// Disposing a control removes it from Controls, so the loop runs from the end and
				// stops above index 2, which keeps Status, Previous and Next.
				for (int i = this.Controls.Count - 1; i > 2; i--)
				{
					this.Controls[i].Dispose();
				}
			}
		}
		#endregion

		#region Utility Methods
		public void DrawText(Graphics Canvas, string NewText)
		{
			// The body text box starts below the title at y 130 and leaves room for the footer. In
			// the 245-high dialog it measures 310 by 85.
			Canvas.DrawString(NewText, TinyFont, SystemBrushes.ControlText, new Rectangle(10, 130, this.ClientSize.Width - 20, this.ClientSize.Height - 160));
		}

		public void DrawText(Graphics Canvas, string NewText, int NewTop)
		{
			// The box runs from NewTop down to 30 pixels above the bottom edge. For example,
			// NewTop 150 in the 245-high dialog gives a box 65 pixels tall.
			Canvas.DrawString(NewText, TinyFont, SystemBrushes.ControlText, new Rectangle(10, NewTop, this.ClientSize.Width - 20, this.ClientSize.Height - 30 - NewTop));
		}

		public void DrawTitle(Graphics Canvas, string NewText)
		{
			Canvas.DrawString(NewText, TinyBoldFont, SystemBrushes.ControlText, new Rectangle(10, 105, this.ClientSize.Width - 20, this.ClientSize.Height - 155));
		}
		#endregion
	}
}
