/*
 * Runs a 4×4 sliding picture puzzle: CreateBoard scales the picture to the control, cuts it into
 * sixteen picture boxes, hides the bottom-right one as the blank and shuffles the rest. Info
 * mirrors Cellules cell for cell, recording which home position each shown piece belongs to, with
 * null marking the blank. A mouse press moves the pressed piece into an adjacent blank with a
 * short animation, then Finish checks every piece and Win shows the whole picture and raises
 * Solved. Setting SourceImage or resizing the control rebuilds and reshuffles the board.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

/// <summary>
/// Sliding picture puzzle.
/// </summary>
internal sealed class PuzzleBoard : System.Windows.Forms.UserControl
{
	/// <summary>
	/// Raised from Win once the whole picture has replaced the pieces.
	/// </summary>
	public event EventHandler Solved;

	/// <summary>
	/// Both grids are indexed [column, row].
	/// </summary>
	private System.Windows.Forms.PictureBox[,] Cellules;
	private System.Drawing.Image Picture;
	private Tile[,] Info;

	private class Tile
	{
		public int HomeRow;
		public int HomeColumn;

		public Tile()
		{
		}
	}

	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.Container components = null;

	public PuzzleBoard()
	{
		// This call is required by the Windows.Forms Designer.
		InitializeComponent();
	}

	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if( components != null )
				components.Dispose();
		}
		base.Dispose( disposing );
	}

	private void InitializeComponent()
	{ 
		// 
		// Puzzle
		// 
		this.Name = "Puzzle";
		this.SizeChanged += new System.EventHandler(this.Puzzle_SizeChanged);
	}

	public void CreateBoard()
	{
		// The picture is scaled once to the control size so each cell can copy its own region from
		// it.
		Bitmap image = new Bitmap(Picture,new Size(Width,Height));
		if(Cellules != null)
		{
			// Old cell bitmaps and boxes are released before the grid is rebuilt.
			foreach(PictureBox old in Cellules)
			{
				old.Image.Dispose();
				old.Dispose();
			}
		}
		Cellules = new PictureBox[4,4];
		Info = new Tile[4,4];
		float dx = (float)Width / 4;
		float dy = (float)Height / 4;
		// Disposing a child removes it from Controls, so this loop empties the collection.
		while(Controls.Count > 0)
			Controls[0].Dispose();
		Controls.Clear();
		SuspendLayout();
		for(int l=0;l<4;l++)
		{
			for(int c=0;c<4;c++)
			{
				Cellules[c,l] = new PictureBox();
				Cellules[c,l].Location = new Point((int)(c*dx),(int)(l*dy));
				Cellules[c,l].Size = new Size((int)dx,(int)dy);
				Cellules[c,l].Visible = true;
				Cellules[c,l].BorderStyle = BorderStyle.FixedSingle;
				Cellules[c,l].Image = new Bitmap(Cellules[c,l].Width,Cellules[c,l].Height);
				Cellules[c,l].MouseDown += new MouseEventHandler(OnClick);
				Cellules[c,l].Tag = new Point(c,l);
				Info[c,l] = new Tile();
				Info[c,l].HomeColumn = c;
				Info[c,l].HomeRow = l;
				Graphics g = Graphics.FromImage(Cellules[c,l].Image);
				// Drawing at the cell's negative offset puts its region at the bitmap origin; with
				// Width 200, dx is 50 and cell c=2 draws the image at x = -100.
				g.DrawImageUnscaled(image,-Cellules[c,l].Left,-Cellules[c,l].Top,Cellules[c,l].Width,Cellules[c,l].Height);
				g.Dispose();
				Controls.Add(Cellules[c,l]);
			}
		}
		// The bottom-right cell becomes the blank: an empty bitmap, hidden, with a null Info
		// entry.
		Cellules[3,3].Image.Dispose();
		Cellules[3,3].Image = new Bitmap(Cellules[0,0].Width,Cellules[0,0].Height);
		Cellules[3,3].Visible = false;
		Info[3,3] = null;
		Mixer();
		ResumeLayout();
		image.Dispose();
	}

	[System.ComponentModel.Browsable(false)]
	public Image SourceImage
	{
		get
		{
			return Picture;
		}
		set
		{
			// A null value is ignored and the previous picture is kept.
			if((value == null) || (Handle == IntPtr.Zero))
				return;
			Picture = value;
			CreateBoard();
		}
	}

	private void OnClick(object sender,MouseEventArgs e)
	{
		PictureBox b = (PictureBox)sender;
		Point p = new Point(e.X,e.Y);
		// Shifting by the box's location turns the press into control coordinates.
		p.Offset(b.Left,b.Top);
		int dx = Width / 4;
		int dy = Height / 4;
		// The clamp keeps presses on leftover pixels past the fourth cell inside the grid.
		int c = Math.Min(p.X / dx, 3);
		int l = Math.Min(p.Y / dy, 3);
		int cd = -1;
		int ld = -1;
		// Left, right, up and down neighbours are checked in that order; the first blank found is
		// the target.
		if((c > 0) && (Info[c-1,l] == null))
		{
			cd = c - 1;
			ld = l;
		}
		else if((c < 3) && (Info[c+1,l] == null))
		{
			cd = c + 1;
			ld = l;
		}
		else if((l > 0) && (Info[c,l-1] == null))
		{
			cd = c;
			ld = l - 1;
		}
		else if((l < 3) && (Info[c,l+1] == null))
		{
			cd = c;
			ld = l + 1;
		}
		if((cd != -1) && (ld != -1))
		{
			MovePicture(c,l,cd,ld);
		}
		// Finish runs after every press, even one that moved nothing.
		if(Finish())
		{
			Win();
		}
	}
	
	private void MovePicture(int c1,int l1,int c2,int l2)
	{
		// A temporary box sharing the cell's image is slid over the board while the real cell is
		// hidden.
		PictureBox picB = new PictureBox();
		picB.Image = Cellules[c1,l1].Image;
		picB.Location = Cellules[c1,l1].Location;
		picB.Size = Cellules[c1,l1].Size;
		picB.BorderStyle = BorderStyle.FixedSingle;
		picB.Visible = true;
		Controls.Add(picB);
		picB.BringToFront();
		Cellules[c1,l1].Visible = false;
		Refresh();
		int dx = Width / 4;
		int dy = Height / 4;
		float iter = 10;
		// With dx = 50 and a move one column right, stepx is 5 and the overlay visits x offsets 0
		// to 45.
		float stepx = (float)(c2-c1) * (float)dx / iter;
		float stepy = (float)(l2-l1) * (float)dy / iter;
		int startx = picB.Left;
		int starty = picB.Top;
		for(int i=0;i<iter;i++)
		{
			picB.Location = new Point((int)(startx + stepx*i),(int)(starty + stepy*i));
			// Each step blocks the UI thread for 10 ms.
			Thread.Sleep(10);
		}
		SuspendLayout();
		// The source is made visible again because ExchangePictures swaps visibility, leaving it
		// hidden as the new blank.
		Cellules[c1,l1].Visible = true;
		Controls.Remove(picB);
		picB.Dispose();
		ExchangePictures(c1,l1,c2,l2);
		ResumeLayout();
	}

	private void Win()
	{
		SuspendLayout();
		Controls.Clear();
		PictureBox p = new PictureBox();
		p.Image = Picture;
		p.BorderStyle = BorderStyle.FixedSingle;
		p.Location = new Point(0,0);
		p.Size = new Size(Width,Height);
		p.SizeMode = PictureBoxSizeMode.StretchImage;
		Controls.Add(p);
		ResumeLayout();

		// raise the event where someone has completed the puzzle
		if (this.Solved != null)
		{
			this.Solved(this, EventArgs.Empty);
		}
	}

	private void Mixer()
	{
		Random r = new Random();
		int swaps = 0;
		for(int i=0;i<50;i++)
		{
			int c1 = r.Next(0,4);
			int l1 = r.Next(0,4);
			int c2 = r.Next(0,4);
			int l2 = r.Next(0,4);
			// Pairs touching the blank or one cell twice are skipped, so the blank stays at the
			// bottom right.
			if((Info[c1,l1] == null) || (Info[c2,l2] == null) || ((c1 == c2) && (l1 == l2)))
				continue;
			ExchangePictures(c1,l1,c2,l2);
			swaps++;
		}
		// An even number of tile swaps with the blank fixed keeps the board solvable.
		if((swaps % 2) == 1)
			ExchangePictures(0,0,1,0);
	}

	private bool Finish()
	{
		bool b = true;
		for(int l=0; l<4; l++)
		{
			for(int c=0; c<4; c++)
			{
				// The blank is skipped; only pieces are compared with their home.
				if(Info[c,l] != null)
				{
					if((Info[c,l].HomeColumn != c) || (Info[c,l].HomeRow != l))
					{
						b = false;
						break;
					}
				}
			}
		}
		return b;
	}

	private void ExchangePictures(int c1,int l1,int c2,int l2)
	{
		// The tile records, images and visibility are all swapped so the model and the picture
		// boxes stay in step.
		Tile t;
		t = Info[c1,l1];
		Info[c1,l1] = Info[c2,l2];
		Info[c2,l2] = t;
		Image i = Cellules[c1,l1].Image;
		bool b = Cellules[c1,l1].Visible;
		Cellules[c1,l1].Image = Cellules[c2,l2].Image;
		Cellules[c1,l1].Visible = Cellules[c2,l2].Visible;
		Cellules[c2,l2].Image = i;
		Cellules[c2,l2].Visible = b;
	}

	private void Puzzle_SizeChanged(object sender, EventArgs e)
	{
		// Without a picture there is nothing to rebuild.
		if (Picture == null)
			return;
		CreateBoard();
	}
}
