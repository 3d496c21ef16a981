/*
 * Objects drawn in an SPContainer. Each owns one SPElement, and its position and size properties
 * read and write that element's rec. Every setter ends in Changed, which marks the element and so
 * redraws the container outside a build; a text, font or AutoSize change may first resize the
 * object to its measured text. The subclasses change only the starting size and colours and how
 * Draw paints into the given rectangle, which is already in picture box coordinates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SPObjects
{
    /// <summary>
    /// What every object drawn in an SPContainer has. Each object adds its element to the
    /// container when it is made; outside a build every change redraws the container.
    /// </summary>
    public class SPObject
    {
        public SPElement cEle;
        public MouseEventHandler MouseClick = null;
        public MouseEventHandler MouseEnter = null;
        public MouseEventHandler MouseLeave = null;

        private string strText = "";
        private Font fnt = Control.DefaultFont;
        private Color clrFore = Color.Black;
        private Color clrBack = Color.Transparent;
        private bool bolAutoSize = false;

        /// <summary>
        /// The element joins the container's top level at once; adding it to a panel's lstEle later
        /// moves it there.
        /// </summary>
        public SPObject(ref SPContainer SPContainer, Size sz)
        {
            cEle = new SPElement(SPContainer, this);
            cEle.rec.Size = sz;
            SPContainer.Element_Add(cEle);
        }

        /// <summary>
        /// Null is stored as an empty string, so measuring and drawing never see null.
        /// </summary>
        public string Text { get { return strText; } set { strText = value ?? ""; Changed(true); } }
        public Font Font { get { return fnt; } set { fnt = value; Changed(true); } }
        public Color ForeColor { get { return clrFore; } set { clrFore = value; Changed(false); } }
        public Color BackColor { get { return clrBack; } set { clrBack = value; Changed(false); } }
        public bool AutoSize { get { return bolAutoSize; } set { bolAutoSize = value; Changed(true); } }

        /// <summary>
        /// Left, Top, Width and Height go through Location and Size, so they redraw and, for size,
        /// can raise OnSizeChanged.
        /// </summary>
        public int Left { get { return cEle.rec.Left; } set { Location = new Point(value, Top); } }
        public int Top { get { return cEle.rec.Top; } set { Location = new Point(Left, value); } }
        public int Width { get { return cEle.rec.Width; } set { Size = new Size(value, Height); } }
        public int Height { get { return cEle.rec.Height; } set { Size = new Size(Width, value); } }
        public int Right { get { return cEle.rec.Right; } }
        public int Bottom { get { return cEle.rec.Bottom; } }

        public Point Location
        {
            get { return cEle.rec.Location; }
            set { cEle.rec.Location = value; Changed(false); }
        }

        public Size Size
        {
            get { return cEle.rec.Size; }
            set
            {
                // OnSizeChanged runs only when the size really differs, but the redraw happens
                // either way.
                bool bolChanged = cEle.rec.Size != value;
                cEle.rec.Size = value;
                if (bolChanged) OnSizeChanged();
                Changed(false);
            }
        }

        public void Hide()
        {
            // A hidden element is skipped, with its children, by Draw and by ElementAt's hit
            // testing.
            cEle.Visible = false;
            Changed(false);
        }

        protected void Changed(bool bolTextChanged)
        {
            // With AutoSize on, a change of text or font resizes the object to TextSize, which for
            // a Button includes padding.
            if (bolTextChanged && bolAutoSize) Size = TextSize();
            cEle.NeedsToBeRedrawn = true;
        }

        protected virtual Size TextSize() { return TextRenderer.MeasureText(strText, fnt); }
        protected virtual void OnSizeChanged() { }

        protected internal virtual void Draw(Graphics g, Rectangle rec)
        {
            // An alpha of 0, as with the Transparent default, skips the fill so whatever is drawn
            // beneath shows through.
            if (clrBack.A > 0) g.FillRectangle(new SolidBrush(clrBack), rec);
        }

        protected void DrawText(Graphics g, Rectangle rec, string strDraw, ContentAlignment eAlign)
        {
            // ContentAlignment keeps its rows in 0x00F, 0x0F0 and 0xF00, its columns in 1, 2 and 4.
            int intAlign = (int)eAlign;
            // For example, MiddleCenter is 0x020: it has no bit in 0x00F but one in 0x0F0, so row
            // 1, and it matches 0x222, so column 1. The values 0, 1 and 2 equal StringAlignment
            // Near, Center and Far, so the casts below need no mapping.
            int intRow = (intAlign & 0x00F) != 0 ? 0 : ((intAlign & 0x0F0) != 0 ? 1 : 2);
            int intColumn = (intAlign & 0x111) != 0 ? 0 : ((intAlign & 0x222) != 0 ? 1 : 2);
            // NoWrap keeps the text on one line inside the layout rectangle.
            using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
            using (SolidBrush br = new SolidBrush(clrFore))
            {
                sf.LineAlignment = (StringAlignment)intRow;
                sf.Alignment = (StringAlignment)intColumn;
                g.DrawString(strDraw, fnt, br, rec, sf);
            }
        }
    }

    public class Label : SPObject
    {
        private bool bolDrawBorder = false;
        private ContentAlignment eTextAlignment = ContentAlignment.TopLeft;

        public Label(ref SPContainer SPContainer) : base(ref SPContainer, new Size(100, 23)) { }

        public bool DrawBorder { get { return bolDrawBorder; } set { bolDrawBorder = value; Changed(false); } }
        public ContentAlignment TextAlignment { get { return eTextAlignment; } set { eTextAlignment = value; Changed(false); } }

        protected internal override void Draw(Graphics g, Rectangle rec)
        {
            base.Draw(g, rec);
            DrawText(g, rec, Text, eTextAlignment);
            // One less than the size, because DrawRectangle covers one pixel more than its width
            // and height.
            if (bolDrawBorder) g.DrawRectangle(Pens.Black, rec.X, rec.Y, rec.Width - 1, rec.Height - 1);
        }
    }

    /// <summary>
    /// A click lays a Windows Forms TextBox over it for typing; a right click shows ContextMenu,
    /// whose items carry the Textbox in their Tag.
    /// </summary>
    public class Textbox : SPObject
    {
        public System.Windows.Forms.ContextMenu ContextMenu = null;
        private int intSelectionStart = 0;
        private int intSelectionLength = 0;

        public Textbox(ref SPContainer SPContainer) : base(ref SPContainer, new Size(100, 20))
        {
            BackColor = Color.White;
        }

        public int SelectionStart
        {
            // Reads clamp to the current text. For example, a stored start of 5 on "cat" reads as
            // 3 and the length as 0, so SelectedText stays inside the string.
            get { return Math.Min(intSelectionStart, Text.Length); }
            // Writes only refuse negatives; the text can change later, so the clamping happens on
            // reads.
            set { intSelectionStart = Math.Max(0, value); }
        }

        public int SelectionLength
        {
            get { return Math.Min(intSelectionLength, Text.Length - SelectionStart); }
            set { intSelectionLength = Math.Max(0, value); }
        }

        public string SelectedText { get { return Text.Substring(SelectionStart, SelectionLength); } }

        protected internal override void Draw(Graphics g, Rectangle rec)
        {
            base.Draw(g, rec);
            DrawText(g, rec, Text, ContentAlignment.MiddleLeft);
            g.DrawRectangle(Pens.Gray, rec.X, rec.Y, rec.Width - 1, rec.Height - 1);
        }
    }

    /// <summary>
    /// Shows the selected item; a click lays a Windows Forms ComboBox over it to pick another.
    /// </summary>
    public class ComboBox : SPObject
    {
        public List<object> Items = new List<object>();
        public EventHandler SelectedIndexChanged = null;
        private int intSelectedIndex = -1;

        public ComboBox(ref SPContainer SPContainer) : base(ref SPContainer, new Size(121, 21))
        {
            BackColor = Color.White;
        }

        public int SelectedIndex
        {
            get { return intSelectedIndex; }
            set
            {
                // The same index again raises nothing and does not redraw.
                if (intSelectedIndex == value) return;
                intSelectedIndex = value;
                // Also raised when the overlay edit copies a choice back.
                if (SelectedIndexChanged != null) SelectedIndexChanged(this, EventArgs.Empty);
                Changed(false);
            }
        }

        protected internal override void Draw(Graphics g, Rectangle rec)
        {
            base.Draw(g, rec);
            // An index outside Items, such as the starting -1, shows Text instead.
            string strShown = (intSelectedIndex >= 0 && intSelectedIndex < Items.Count) ? Items[intSelectedIndex].ToString() : Text;
            // A square as wide as the height is kept free on the right for the drop button. For
            // example, at 121x21 the text gets 100 pixels and the button 19x19, one pixel inside
            // the border.
            DrawText(g, new Rectangle(rec.X, rec.Y, rec.Width - rec.Height, rec.Height), strShown, ContentAlignment.MiddleLeft);
            g.DrawRectangle(Pens.Gray, rec.X, rec.Y, rec.Width - 1, rec.Height - 1);
            if (rec.Height > 2) ControlPaint.DrawComboButton(g, rec.Right - rec.Height + 1, rec.Y + 1, rec.Height - 2, rec.Height - 2, ButtonState.Normal);
        }
    }

    public class Button : SPObject
    {
        public Button(ref SPContainer SPContainer) : base(ref SPContainer, new Size(75, 23)) { }

        protected override Size TextSize()
        {
            Size sz = base.TextSize();
            // Adds ten pixels of width and six of height around the measured text.
            return new Size(sz.Width + 10, sz.Height + 6);
        }

        protected internal override void Draw(Graphics g, Rectangle rec)
        {
            // Paints the button face instead of calling base.Draw, so BackColor is not used; an
            // empty rectangle is skipped.
            if (rec.Width > 0 && rec.Height > 0) ControlPaint.DrawButton(g, rec, ButtonState.Normal);
            DrawText(g, rec, Text, ContentAlignment.MiddleCenter);
        }
    }

    /// <summary>
    /// A panel whose cEle.lstEle holds its controls; Sizechanged is raised when its size changes.
    /// </summary>
    public class panelDefaultName : SPObject
    {
        public EventHandler Sizechanged = null;

        /// <summary>
        /// Stays empty until the caller sets a size; the first non-empty size raises Sizechanged.
        /// </summary>
        public panelDefaultName(ref SPContainer SPContainer) : base(ref SPContainer, Size.Empty)
        {
            BackColor = SystemColors.Control;
        }

        protected override void OnSizeChanged()
        {
            if (Sizechanged != null) Sizechanged(this, EventArgs.Empty);
        }
    }
}
