using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SelbeNo
{
	/// <summary>
	/// Drawing surface for a signature. Each mouse move with the button down adds a point to the
	/// current stroke; once the number of points reaches PointLimit, LimitCrossed reports the
	/// count in NewIndex with every further point.
	/// </summary>
	public class SignaturePad : Control
	{
		public event ListChangedEventHandler LimitCrossed;

		private List<List<Point>> Strokes = new List<List<Point>>();
		private int iPoints;
		private int iPointLimit;
		private float fStrokeWidth = 1F;

		public SignaturePad()
		{
			this.BackColor = Color.White;
			this.DoubleBuffered = true;
		}

		public int PointLimit
		{
			get { return iPointLimit; }
			set { iPointLimit = value; }
		}
		public float StrokeWidth
		{
			set { fStrokeWidth = value; }
		}

		/// <summary>
		/// Removes the signature; Redraw repaints the empty pad at once.
		/// </summary>
		public void Clear(bool Redraw)
		{
			Strokes.Clear();
			iPoints = 0;
			if (Redraw)
				Invalidate();
		}

		/// <summary>
		/// The signature drawn on a white bitmap of the pad's size.
		/// </summary>
		public Bitmap GetImage()
		{
			Bitmap bmp = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				Draw(g);
			}
			return bmp;
		}

		private void Draw(Graphics g)
		{
			using (Pen pen = new Pen(Color.Black, fStrokeWidth))
			{
				foreach (List<Point> stroke in Strokes)
				{
					if (stroke.Count > 1)
						g.DrawLines(pen, stroke.ToArray());
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Draw(e.Graphics);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Strokes.Add(new List<Point>());
			AddPoint(e.Location);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left && Strokes.Count > 0)
				AddPoint(e.Location);
		}

		private void AddPoint(Point p)
		{
			Strokes[Strokes.Count - 1].Add(p);
			iPoints++;
			Invalidate();
			if (iPoints >= iPointLimit && LimitCrossed != null)
				LimitCrossed(this, new ListChangedEventArgs(ListChangedType.ItemAdded, iPoints));
		}
	}
}
