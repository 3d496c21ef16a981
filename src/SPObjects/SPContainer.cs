/*
 * Draws a tree of SPElement objects onto a bitmap for a PictureBox and hands the picture box's
 * mouse events to the element under the pointer. SPContainer keeps the top-level elements in its
 * base list. Each SPElement keeps its children in an SPElementList and its rec relative to its
 * parent, so recAbsolute and Draw both add up parent offsets. Outside a build, any change ends in
 * Draw, which rebuilds the whole image and clears every element's redraw mark. Clicking a Textbox
 * or ComboBox lays a real Windows Forms control over it; Draw keeps that control in place as the
 * view scrolls, and Edit_End writes back from it and hides it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObdeRen;

namespace SPObjects
{
    /// <summary>
    /// A drawing surface on a PictureBox. Its objects are drawn onto pic.Image, and the mouse on
    /// the picture box is handed to the object under the pointer. recSPArea is the whole area
    /// drawn on and may be taller than the picture box; recVisible is the part of it shown.
    /// Between Building_Start and Building_Complete changes are not drawn.
    /// </summary>
    public class SPContainer : classSweepAndPrune
    {
        public PictureBox pic;
        public string Name;
        public Color BackColor = Color.White;
        public Rectangle recSPArea;
        /// <summary>
        /// The element last clicked, or null when the click hit nothing; Sub clears it when the
        /// element or one of its ancestors is taken out.
        /// </summary>
        public SPElement cEleFocused = null;

        /// <summary>
        /// Offset of the view into recSPArea: Draw and ElementAt shift by its X and Y, so a Y of 30
        /// shows area row 30 at the top of the picture box.
        /// </summary>
        private Rectangle _recVisible;
        private bool bolBuildingInProgress = false;
        /// <summary>
        /// Kept so that a move raises MouseLeave and MouseEnter only when the element under the
        /// pointer changes.
        /// </summary>
        private SPElement cEleUnderMouse = null;

        // A Windows Forms control laid over the Textbox or ComboBox being edited.
        private SPElement cEleEdited = null;
        /// <summary>
        /// txtEdit and cmbEdit are created on the first edit of their kind and reused afterwards,
        /// so their handlers are attached once; both stay children of pic.
        /// </summary>
        private System.Windows.Forms.TextBox txtEdit = null;
        private System.Windows.Forms.ComboBox cmbEdit = null;
        /// <summary>
        /// True while Edit_Start fills the control, so the TextChanged or SelectedIndexChanged this
        /// raises is not written back into the object.
        /// </summary>
        private bool bolEditLoading = false;

        /// <summary>
        /// Area and view both start at the picture box's size, so nothing scrolls until Height or
        /// SetToFit enlarges recSPArea.
        /// </summary>
        public SPContainer(ref PictureBox pic, string strName)
        {
            this.pic = pic;
            Name = strName;
            recSPArea = _recVisible = new Rectangle(0, 0, pic.Width, pic.Height);
            pic.MouseMove += Pic_MouseMove;
            pic.MouseClick += Pic_MouseClick;
            pic.MouseWheel += Pic_MouseWheel;
        }

        public Rectangle recVisible
        {
            get { return _recVisible; }
            // Outside a build the new view is drawn at once; inside one, Building_Complete's Draw
            // uses it.
            set
            {
                _recVisible = value;
                if (!bolBuildingInProgress) Draw();
            }
        }

        public int Height
        {
            get { return recSPArea.Height; }
            // Changing Height neither redraws nor moves recVisible; the wheel clamps against the
            // new bottom on its next turn.
            set { recSPArea.Height = value; }
        }

        public bool BuildingInProgress { get { return bolBuildingInProgress; } }

        public void Building_Start()
        {
            bolBuildingInProgress = true;
        }

        /// <summary>
        /// The flag is a plain bool, so builds do not nest: an inner Complete ends an outer build
        /// too and draws.
        /// </summary>
        public void Building_Complete()
        {
            bolBuildingInProgress = false;
            Draw();
        }

        /// <summary>
        /// Grows recSPArea so that it holds the element.
        /// </summary>
        public void SetToFit(ref SPElement cEle)
        {
            // Union only grows the area. For example, area 0,0,300,200 and an element at 10,250
            // sized 100x20 give 0,0,300,270.
            recSPArea = Rectangle.Union(recSPArea, cEle.recAbsolute);
        }

        /// <summary>
        /// Takes the element and its children out; one already cleared away is no error.
        /// </summary>
        public void Sub(ref SPElement cEle)
        {
            // A child leaves its parent's list; a top-level element goes through the base class's
            // Sub, since cBase has the base type.
            if (cEle.Parent != null) cEle.Parent.lstEle.Remove(cEle);
            else
            {
                classElement cBase = cEle;
                Sub(ref cBase);
            }
            cEle.Parent = null;
            // Holds walks up from each remembered element, so taking out a panel also forgets a
            // focused, hovered or edited child of it.
            if (cEle.Holds(cEleFocused)) cEleFocused = null;
            if (cEle.Holds(cEleUnderMouse)) cEleUnderMouse = null;
            if (cEle.Holds(cEleEdited)) Edit_End();
            if (!bolBuildingInProgress) Draw();
        }

        internal void Element_Add(SPElement cEle)
        {
            classElement cBase = cEle;
            Add(ref cBase);
        }

        internal void Draw()
        {
            Reset();
            // A zero-sized picture box keeps its old image, since a Bitmap cannot have a zero
            // side; Reset has already run by then.
            if (pic.Width <= 0 || pic.Height <= 0) return;
            Bitmap bmp = new Bitmap(pic.Width, pic.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(BackColor);
                // Elements are drawn in list order, each before its children, so later ones lie on
                // top. The offset -X,-Y turns area coordinates into picture box coordinates.
                foreach (classElement cEle in lstElements)
                    ((SPElement)cEle).Draw(g, new Point(-_recVisible.X, -_recVisible.Y));
            }
            // The old image is disposed only after pic holds the new one.
            Image imgOld = pic.Image;
            pic.Image = bmp;
            if (imgOld != null) imgOld.Dispose();
            // A redraw after scrolling moves the overlay control along with its element.
            if (cEleEdited != null) Edit_Place();
        }

        /// <summary>
        /// The deepest visible element under a point of the picture box, or null.
        /// </summary>
        private SPElement ElementAt(Point ptPic)
        {
            // The reverse of Draw's offset. For example, a click at 5,10 with the view at Y 30 is
            // looked up at 5,40 in the area.
            Point pt = new Point(ptPic.X + _recVisible.X, ptPic.Y + _recVisible.Y);
            SPElement cEle = (SPElement)Search(pt);
            if (cEle == null || !cEle.Visible) return null;
            while (true)
            {
                SPElement cChild = null;
                // Children are tried from last to first because Draw paints later children over
                // earlier ones, so the topmost hit wins; hidden children are passed over.
                for (int i = cEle.lstEle.Count - 1; i >= 0 && cChild == null; i--)
                    if (cEle.lstEle[i].Visible && cEle.lstEle[i].recAbsolute.Contains(pt)) cChild = cEle.lstEle[i];
                if (cChild == null) return cEle;
                cEle = cChild;
            }
        }

        private void Pic_MouseMove(object sender, MouseEventArgs e)
        {
            SPElement cEle = ElementAt(e.Location);
            // Leave for the old element comes before Enter for the new one, and both get the same
            // MouseEventArgs.
            if (cEle == cEleUnderMouse) return;
            SPElement cEleOld = cEleUnderMouse;
            cEleUnderMouse = cEle;
            if (cEleOld != null)
            {
                SPObject obj = (SPObject)cEleOld.obj;
                if (obj.MouseLeave != null) obj.MouseLeave(obj, e);
            }
            if (cEle != null)
            {
                SPObject obj = (SPObject)cEle.obj;
                if (obj.MouseEnter != null) obj.MouseEnter(obj, e);
            }
        }

        private void Pic_MouseClick(object sender, MouseEventArgs e)
        {
            // Any running edit is closed first, even when the click lands on the same element.
            Edit_End();
            SPElement cEle = cEleFocused = ElementAt(e.Location);
            if (cEle == null) return;
            SPObject obj = (SPObject)cEle.obj;
            // A right click on a Textbox with a menu only shows the menu; a left click on a
            // Textbox or ComboBox starts the overlay edit. The object's own MouseClick follows in
            // every case.
            if (e.Button == MouseButtons.Right && obj is Textbox && ((Textbox)obj).ContextMenu != null)
                ((Textbox)obj).ContextMenu.Show(pic, e.Location);
            else if (e.Button == MouseButtons.Left && (obj is Textbox || obj is ComboBox))
                Edit_Start(cEle);
            if (obj.MouseClick != null) obj.MouseClick(obj, e);
        }

        private void Pic_MouseWheel(object sender, MouseEventArgs e)
        {
            Rectangle rec = _recVisible;
            // A Delta of 120 scrolls 30 pixels; a negative Delta moves the view down.
            rec.Y -= e.Delta / 4;
            // The bottom clamp runs first, so when the area is shorter than the view the top clamp
            // wins. For example, area height 500 and a view of 200 at Y 290 with Delta -120 give Y
            // 320, bottom 520, clamped to 300.
            if (rec.Bottom > recSPArea.Bottom) rec.Y = recSPArea.Bottom - rec.Height;
            if (rec.Y < recSPArea.Top) rec.Y = recSPArea.Top;
            recVisible = rec;
        }

        //  --------------------------------------------------
        //  Editing: a Windows Forms control over the object while it has the focus
        //  --------------------------------------------------
        private void Edit_Start(SPElement cEle)
        {
            cEleEdited = cEle;
            // Must be set before Text or SelectedIndex below, or Edit_Changed would write the
            // control's filling back into the object.
            bolEditLoading = true;
            Control ctl;
            if (cEle.obj is Textbox)
            {
                Textbox txt = (Textbox)cEle.obj;
                if (txtEdit == null)
                {
                    txtEdit = new System.Windows.Forms.TextBox();
                    pic.Controls.Add(txtEdit);
                    txtEdit.TextChanged += Edit_Changed;
                    txtEdit.Leave += Edit_Leave;
                    // Return and Escape both end the edit; as text is copied on every change,
                    // Escape does not undo typing.
                    txtEdit.KeyDown += (sender, e) => { if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape) Edit_End(); };
                }
                ctl = txtEdit;
                txtEdit.Font = txt.Font;
                txtEdit.Text = txt.Text;
                // The object's stored selection is shown in the control; Edit_End copies it back.
                txtEdit.Select(txt.SelectionStart, txt.SelectionLength);
            }
            else
            {
                ComboBox cmb = (ComboBox)cEle.obj;
                if (cmbEdit == null)
                {
                    cmbEdit = new System.Windows.Forms.ComboBox();
                    cmbEdit.DropDownStyle = ComboBoxStyle.DropDownList;
                    pic.Controls.Add(cmbEdit);
                    cmbEdit.SelectedIndexChanged += Edit_Changed;
                    cmbEdit.Leave += Edit_Leave;
                }
                ctl = cmbEdit;
                cmbEdit.Font = cmb.Font;
                // Items are copied on each edit, so the control always lists the object's current
                // Items.
                cmbEdit.Items.Clear();
                cmbEdit.Items.AddRange(cmb.Items.ToArray());
                cmbEdit.SelectedIndex = cmb.SelectedIndex;
            }
            // Bounds are set before Show and Focus so the control appears over the element at
            // once.
            Edit_Place();
            ctl.Show();
            ctl.Focus();
            bolEditLoading = false;
            // The list opens only after loading has ended.
            if (ctl == cmbEdit) cmbEdit.DroppedDown = true;
        }

        private void Edit_Place()
        {
            // recAbsolute is in area coordinates; the view offset turns it into picture box
            // coordinates, the same shift Draw uses.
            Rectangle rec = cEleEdited.recAbsolute;
            rec.Offset(-_recVisible.X, -_recVisible.Y);
            if (cEleEdited.obj is Textbox) txtEdit.Bounds = rec;
            else cmbEdit.Bounds = rec;
        }

        private void Edit_Changed(object sender, EventArgs e)
        {
            if (bolEditLoading || cEleEdited == null) return;
            // Text is copied on every change, so the drawn Textbox follows the typing; a combo
            // choice is copied and ends the edit at once.
            if (sender == txtEdit) ((Textbox)cEleEdited.obj).Text = txtEdit.Text;
            else
            {
                ((ComboBox)cEleEdited.obj).SelectedIndex = cmbEdit.SelectedIndex;
                Edit_End();
            }
        }

        // The control left may be the one of an edit that has already ended.
        private void Edit_Leave(object sender, EventArgs e)
        {
            // Only a Leave from the control of the element being edited ends the edit.
            if (cEleEdited != null && sender == (cEleEdited.obj is Textbox ? (Control)txtEdit : cmbEdit)) Edit_End();
        }

        private void Edit_End()
        {
            // cEleEdited is cleared before the control is hidden, so any Leave the hiding raises
            // finds no edit to end.
            if (cEleEdited == null) return;
            SPElement cEle = cEleEdited;
            cEleEdited = null;
            if (cEle.obj is Textbox)
            {
                Textbox txt = (Textbox)cEle.obj;
                // Only the selection is copied back here; the text already reached the object
                // through Edit_Changed.
                txt.SelectionStart = txtEdit.SelectionStart;
                txt.SelectionLength = txtEdit.SelectionLength;
                txtEdit.Hide();
            }
            else cmbEdit.Hide();
        }
    }

    /// <summary>
    /// The place of an object in its container: rec is relative to the parent element, so moving
    /// a panel moves its children.
    /// </summary>
    public class SPElement : classSweepAndPrune.classElement
    {
        /// <summary>
        /// Children of this element; their rec values are relative to it.
        /// </summary>
        public SPElementList lstEle;
        internal SPContainer cContainer;
        /// <summary>
        /// Null for a top-level element, which lives in the container's base list instead.
        /// </summary>
        internal SPElement Parent = null;
        internal bool Visible = true;
        private bool bolNeedsToBeRedrawn = false;

        internal SPElement(SPContainer cContainer, SPObject obj)
        {
            this.cContainer = cContainer;
            this.obj = obj;
            lstEle = new SPElementList(this);
        }

        /// <summary>
        /// Outside a build, marking an element redraws the container.
        /// </summary>
        public bool NeedsToBeRedrawn
        {
            get { return bolNeedsToBeRedrawn; }
            set
            {
                bolNeedsToBeRedrawn = value;
                // Setting false never draws; setting true outside a build redraws the whole
                // container.
                if (value && !cContainer.BuildingInProgress) cContainer.Draw();
            }
        }

        internal Rectangle recAbsolute
        {
            get
            {
                Rectangle recAbs = rec;
                // For example, a child at 5,5 in a panel at 10,20, itself in a panel at 0,100,
                // lies at 15,125 in the area.
                for (SPElement cEle = Parent; cEle != null; cEle = cEle.Parent) recAbs.Offset(cEle.rec.Location);
                return recAbs;
            }
        }

        internal bool Holds(SPElement cEle)
        {
            // True when cEle is this element or has it as an ancestor; a null cEle gives false.
            for (; cEle != null; cEle = cEle.Parent)
                if (cEle == this) return true;
            return false;
        }

        internal void Draw(Graphics g, Point ptParent)
        {
            // The mark is cleared before the Visible check; children of a hidden element are not
            // visited and keep their marks.
            bolNeedsToBeRedrawn = false;
            if (!Visible) return;
            Rectangle recDraw = rec;
            // ptParent is the parent's drawn position, already shifted by the view, so each level
            // adds only its own rec.
            recDraw.Offset(ptParent);
            ((SPObject)obj).Draw(g, recDraw);
            foreach (SPElement cEle in lstEle) cEle.Draw(g, recDraw.Location);
        }
    }

    /// <summary>
    /// The children of an element. Adding an element takes it from wherever it was before.
    /// </summary>
    public class SPElementList : List<SPElement>
    {
        private SPElement cOwner;

        internal SPElementList(SPElement cOwner) { this.cOwner = cOwner; }

        public void Add(ref SPElement cEle)
        {
            // The element leaves its old parent, or the container's top level, so it is never in
            // two lists.
            if (cEle.Parent != null) cEle.Parent.lstEle.Remove(cEle);
            else
            {
                classSweepAndPrune.classElement cBase = cEle;
                // The base type of cBase selects the base class's Sub rather than SPContainer.Sub,
                // so focus and edit state are not touched.
                cEle.cContainer.Sub(ref cBase);
            }
            cEle.Parent = cOwner;
            // List's own Add, chosen because cEle is passed without ref.
            Add(cEle);
            // Marked after Parent is set, so the redraw shows the element in its new place.
            cEle.NeedsToBeRedrawn = true;
        }
    }
}
