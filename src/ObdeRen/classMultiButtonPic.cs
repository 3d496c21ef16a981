using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ObdeRen
{
	public class classMultiButtonPic : PictureBox
	{
		public enum enuTypeSearch {Vertical, Horizontal, _num};
		public enum enuButtonFormation {contiguous, column, manual, _num};

		//-----------------vvv Variable Declaration vvv-----------------
		public classSweepAndPrune cMap = new classSweepAndPrune();

		Graphics g = null;
		Bitmap bmp = null;
		private Bitmap bmpBackgroundImage = null;

		public classButton cButtonUnderMouse = null;

		private enuButtonFormation eFormation = enuButtonFormation.contiguous;

		private int intBorder = 5;


		public classMultiButtonPic()
		{
			// Assign the MouseEvents to the local methods within this class
			this.MouseMove += new MouseEventHandler(this.Event_MouseMove);
			this.MouseEnter +=new System.EventHandler(this.Event_MouseEnter);
			this.MouseLeave +=new System.EventHandler(this.Event_MouseLeave);
			this.MouseClick += new MouseEventHandler(this.Event_MouseClick);

			this.SizeChanged += new System.EventHandler(this.SizeChangeEvent);
		}

		public override void Refresh()
		{
			// Nothing is drawn at zero size; the next size change draws again.
			if (Width <= 0 || Height <= 0) return;
			initG();

			if (BackgroundImage != null)
			{ g.DrawImage(BackgroundImage, new PointF()); }
				
			for (int i=0; i<cMap.lstElements.Count; i++)
			{
				classButton cBtn = (classButton)cMap.lstElements[i].obj;

				g.DrawImage(cBtn.Highlight ? cBtn.Image_Highlight : cBtn.Image_Idle, cBtn.Location);
			}

			this.Image = bmp;
		}

		private void initG()
		{
			// The last picture and its Graphics are released; Refresh shows the new one.
			if (g != null) g.Dispose();
			if (bmp != null) bmp.Dispose();
			bmp = new Bitmap(this.Width, this.Height);
			g = Graphics.FromImage(bmp);
		}

		private void SizeChangeEvent(object sender, System.EventArgs e)
		{
			cMap.Reset();
			placeButtons();
		}

		private void Event_MouseClick(object sender, MouseEventArgs e)
		{
			if (cButtonUnderMouse != null)
			{
				if (cButtonUnderMouse.CanBeToggled) cButtonUnderMouse.Toggle();
			}
		}

		private void Event_MouseEnter(System.Object sender, System.EventArgs e)
		{
		}

		private void Event_MouseLeave(System.Object sender, System.EventArgs e)
		{
        }

		private void Event_MouseMove(System.Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			classButton cBtnOld = cButtonUnderMouse;
			if (cButtonUnderMouse != null) cButtonUnderMouse.Highlight = cButtonUnderMouse.CanBeToggled && cButtonUnderMouse.Toggled;

			classSweepAndPrune.classElement cEle = cMap.Search(new Point(e.X, e.Y));

			cButtonUnderMouse = (cEle!=null) ? (classButton)cEle.obj : null;
			if (cButtonUnderMouse != null) cButtonUnderMouse.Highlight = true;

			if (cButtonUnderMouse != cBtnOld) Refresh();

			#if DEBUG
				Debug.Print((cButtonUnderMouse == null) ? "null" : cButtonUnderMouse.Text);
			#endif
		}

		///----------------- Button Functions -----------------
		public void AddButton(ref classButton cBtn)
		{
			classSweepAndPrune.classElement cEle = new classSweepAndPrune.classElement();
			cEle.obj = cBtn;
			cEle.rec = cBtn.Area;
			cMap.Add(ref cEle);

			cBtn.cEle = cEle;

			placeButtons();
		}

		public void SubButton(ref classButton cBtn)
		{
			cMap.Sub(ref cBtn.cEle);
			placeButtons();
		}


		//----------------- Property Declarations -----------------
		public Bitmap BackgroundImage
		{
			get { return bmpBackgroundImage; }
			set { bmpBackgroundImage = value; }
		}

		public classButton ButtonsUnderMouse { get { return cButtonUnderMouse; } }

		public enuButtonFormation Formation
		{
			get { return eFormation; }
			set { if (eFormation != value) { eFormation = value; placeButtons(); } }
		}

		public int BorderSize
		{get { return intBorder; }
			set { if (intBorder != value) { intBorder = value; placeButtons(); } }
		}

		public class classButton
		{
			//----------------- VAR Declaration -----------------
			classMultiButtonPic cMBP = null;

			public object obj = null;
			public object Tag = null;

			public classSweepAndPrune.classElement cEle = null;

			string strText = "Button";
			Font fnt = new Font("sans serif", 8);

			Color _foreColor_Idle = Color.Black;
			Color _BackColor_Idle = Color.Black;

			Color _foreColor_Highlight = Color.Black;
			Color _BackColor_Highlight = Color.Black;

			bool bolHighlight = false;
			bool bolCanBeToggled = false;
			bool bolToggleValue = false;

			bool bolAutoSize = false;

			Rectangle rec = new Rectangle(0,0, 10, 10);

			Bitmap bmpBackground = null;
			Bitmap bmpHighlight = null;
			Bitmap bmpIdle = null;

			//----------------- Constructor -----------------
			public classButton(ref classMultiButtonPic _cMBP)
			{
				cMBP = _cMBP;
			}

			public int Index 
			{
				get
				{
					return cMBP.cMap.lstElements.IndexOf(cEle);
				}
			}


			//----------------- Property Declaration -----------------

			public string Text
			{
				get { return strText; }
				set
				{
					if (strText != value) 
					{ 
						strText = value;
						ResetBitmaps();
					}
				}
			}

			public Font Font
			{
				get { return fnt; }
				set
				{ 
					if (fnt != value)
					{
						fnt = value;
						ResetBitmaps();
					}
				}
			}


			public Color Forecolor_Idle
			{
				get { return _foreColor_Idle; }
				set
				{ if (_foreColor_Idle != value)
					{
						_foreColor_Idle = value;
						ResetBitmapIdle();
					}
				}
			}

			public Color Backcolor_Idle
			{
				get { return _BackColor_Idle; }
				set
				{
					if (_BackColor_Idle != value) 
					{  
						_BackColor_Idle = value;
						ResetBitmapIdle();
					}
				}
			}

			public Color Forecolor_Highlight
			{
				get { return _foreColor_Highlight; }
				set
				{
					if (_foreColor_Highlight != value)
					{
						_foreColor_Highlight = value;
						ResetBitmapHighlight();
					}
				}
			}

			public Color Backcolor_Highlight
			{
				get { return _BackColor_Highlight; }
				set
				{
					if (_BackColor_Highlight != value)
					{
						_BackColor_Highlight = value;
						ResetBitmapHighlight();
					}
				}
			}


			public bool Highlight
			{
				get { return bolHighlight; }
				set
				{
					if (bolHighlight != value) bolHighlight = value;
				}
			}

			public bool CanBeToggled
			{
				get { return bolCanBeToggled; }
				set { bolCanBeToggled = value; }
			}

			bool ToggleValue
			{
				get { return bolToggleValue; }
				set
				{
					if (bolToggleValue != value) 
					{
						bolToggleValue = value;
						ResetBitmaps();
					}
				}
			}

			public bool Toggled
			{
				get { return ToggleValue; }
				set { ToggleValue = value; }
			}

			public void Toggle()
			{
				if (CanBeToggled) ToggleValue = !ToggleValue;
				else ToggleValue = false;
			}

			public bool AutoSize
			{
				get { return bolAutoSize; }
				set
				{ 
					if (bolAutoSize != value) 
					{
						bolAutoSize = value;
						ResetBitmaps();
					}
				}
			}


			public Rectangle Area
			{
				get { return rec; }
				set
				{
					if (rec.Size != value.Size) ResetBitmaps();

					rec = value;

					if (cEle != null) cEle.rec = value;
				}
			}

			public Point Location
			{
				get { return rec.Location; }
				set {
					if (cEle != null) cEle.rec.Location = value;
					rec.Location = value; }
			}

			public int Left
			{
				get { return rec.Left; }
			}

			public int Top
			{
				get { return rec.Top; }
			}

			public int Right
			{
				get { return rec.Right; }
			}

			public int Bottom
			{
				get { return rec.Bottom; }
			}

			public int Width
			{
				get { return rec.Width; }
			}

			public int Height
			{
				get { return rec.Height; }
			}

			void SetSize()
			{
				if (!AutoSize) return;

				rec.Size = TextRenderer.MeasureText(Text, fnt);
				if (cEle != null) cEle.rec.Size = rec.Size;
			}

			public Size Size
			{
				get { return rec.Size; }
				set
				{
					if (!AutoSize)
					{
						if (rec.Size != value)
						{
							rec.Size = value;
							if (cEle != null) cEle.rec.Size = rec.Size;
							ResetBitmaps();
						}
					}
				}
			}



			public Bitmap BackgroundImage
			{ 
				get { return bmpBackground; }
				set { bmpBackground = value; }
			}

			public Bitmap Image_Highlight
			{
				get
				{
					if (bmpHighlight == null) Draw_Image_Highlight();
					return bmpHighlight;
				}
			}

			void Draw_Image_Highlight()
			{
				SetSize();

				bmpHighlight = new Bitmap(rec.Width, rec.Height);

				using (Graphics g = Graphics.FromImage(bmpHighlight))
				{
					if (BackgroundImage != null) g.DrawImage(BackgroundImage, new PointF());
					else g.FillRectangle(new SolidBrush(Backcolor_Highlight), new Rectangle(0,0,rec.Size.Width,rec.Size.Height));
					g.DrawString(Text, fnt, new SolidBrush(Forecolor_Highlight), new Point());
				}
			}

			public Bitmap Image_Idle
			{
				get
				{	
					if (bmpIdle == null) Draw_Image_Idle();
					return bmpIdle;
				}
			}

			void Draw_Image_Idle()
			{
				SetSize();

				bmpIdle = new Bitmap(rec.Width, rec.Height);

				using (Graphics g = Graphics.FromImage(bmpIdle))
				{
					if (BackgroundImage != null) g.DrawImage(BackgroundImage, new PointF());
					else g.FillRectangle(new SolidBrush(Backcolor_Idle), new Rectangle(0, 0, rec.Size.Width, rec.Size.Height));
					g.DrawString(Text, fnt, new SolidBrush(Forecolor_Idle), new Point());
				}
			}


			void ResetBitmaps()
			{
				ResetBitmapHighlight();
				ResetBitmapIdle();
			}

			void ResetBitmapIdle()
			{
				if (bmpIdle != null) bmpIdle.Dispose();
				bmpIdle = null;
			}

			void ResetBitmapHighlight()
			{
				if (bmpHighlight != null) bmpHighlight.Dispose();
				bmpHighlight = null;
			}


			//---------------- Construction Methods -----------------
			public classButton Copy()
			{
				classButton cBtn = new classButton(ref cMBP);
				cBtn.rec = this.rec;

				cBtn.AutoSize = this.AutoSize;

				cBtn.Backcolor_Highlight = this.Backcolor_Highlight;
				cBtn.Backcolor_Idle = this.Backcolor_Idle;
				cBtn.Forecolor_Highlight = this.Forecolor_Highlight;
				cBtn.Forecolor_Idle = this.Forecolor_Idle;

				cBtn.Text = this.Text;
				cBtn.Font = this.Font;

				cBtn.BackgroundImage = this.BackgroundImage;

				cBtn.CanBeToggled = this.CanBeToggled;
				cBtn.ToggleValue = this.ToggleValue;

				return cBtn;
			}
		}

		//-----------------vvv Method Declaration vvv-----------------
		void placeButtons()
		{
			switch (eFormation)
			{
				case enuButtonFormation.column:
					placeButtons_Column();
					break;

				case enuButtonFormation.contiguous:
					placeButtons_Contiguous();
					break;
			}

			cMap.Reset();
			Refresh();
		}

		void placeButtons_Column()
		{
			Point loc = new Point(intBorder, intBorder);

			for (int i=0; i<cMap.lstElements.Count; i++)
			{
				classButton cBtn = (classButton)cMap.lstElements[i].obj;

				cBtn.Location = loc;
				loc.Y = cBtn.Bottom;
			}
		}

		void placeButtons_Contiguous()
		{
			int intRowHeight = 0;
            Point loc = new Point(intBorder, intBorder);

			for (int i=0; i<cMap.lstElements.Count; i++)
			{
				classButton cBtn = (classButton)cMap.lstElements[i].obj;

				if (loc.X + cBtn.Width + intBorder > Width)
				{
					loc = new Point(intBorder, intRowHeight);
				}

				cBtn.Location = loc;
				loc.X = cBtn.Right;

				if (cBtn.Bottom > intRowHeight) intRowHeight = cBtn.Bottom;
			}
		}
	}
}
