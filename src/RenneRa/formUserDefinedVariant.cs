/*
 * Lets the user review and edit the word entries (bracket, head word, spelling, word type) held in
 * formRenneRa.lstAppendWordsInfo, next to an RTF text for the first entry's head word. On first
 * activation the form builds a heading panel and one panelSP_WordInfo per entry inside an
 * SPContainer drawn on a picture box, then lays everything out with placeObjects. The panel list,
 * the container and the form instance are static, so each new form takes over the state of the one
 * before. Ok writes panel edits back to the entries, Skip and Cancel close without doing so, and
 * Clear Excess keeps one entry per bracket and rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SPObjects;
using ObdeRen;

namespace RenneRa
{
    public class formUserDefinedVariant : Form
    {
        /// <summary>
        /// Set to the most recently constructed form; Panels_Position and the Activated handler
        /// reach the form through it.
        /// </summary>
        public static formUserDefinedVariant instance;
        /// <summary>
        /// The same container is assigned to panelSP_WordInfo.SPContainer in the constructor; every
        /// panel element is added to and removed from it.
        /// </summary>
        public static SPObjects.SPContainer SPContainer;

        private PictureBox pic = new PictureBox();
        public RichTextBox rtx = new RichTextBox();

        private classLabelButton lbtnOk = new classLabelButton();
        private classLabelButton lbtnCancel = new classLabelButton();
        private classLabelButton lbtnSkip = new classLabelButton();
        private classLabelButton lbtnClearExcess = new classLabelButton();
        /// <summary>
        /// Makes the Activated handler rebuild panels only once per opening; the button handlers
        /// clear it so the next activation rebuilds.
        /// </summary>
        private bool bolActivated = false;
        /// <summary>
        /// Reads formRenneRa.lstAppendWordsInfo on every access, so when that field is replaced, as
        /// in LbtnClearExcess_Click, this property returns the new list.
        /// </summary>
        public static List<classALLETO_AppendWordInfo> lstAppendWordsInfo { get => formRenneRa.lstAppendWordsInfo; }
        public formUserDefinedVariant()
        {
            instance = this;
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Controls.Add(pic);
            
            // The panel constructors and lstPanels_Clear rely on both static fields being set here
            // before Panels_Build runs.
            panelSP_WordInfo.SPContainer = SPContainer = 
                new SPObjects.SPContainer(  ref pic, 
                                            "UserDefinedVariantsPanels");
            SPContainer.BackColor = Color.Black;
            this.Controls.Add(this.lbtnOk);
            lbtnOk.Text = "Ok";
            lbtnOk.AutoSize = true;
            lbtnOk.Click += LbtnOk_Click;
            this.Controls.Add(lbtnCancel);
            lbtnCancel.Text = "Cancel";
            lbtnCancel.AutoSize = true;
            lbtnCancel.Click += LbtnCancel_Click;
            this.Controls.Add(this.lbtnSkip);
            lbtnSkip.Text = "Skip";
            lbtnSkip.AutoSize = true;
            lbtnSkip.Click += LbtnSkip_Click;
            this.Controls.Add(lbtnClearExcess);
            lbtnClearExcess.AutoSize = true;
            lbtnClearExcess.Text = "Clear Excess";
            lbtnClearExcess.Click += LbtnClearExcess_Click;
            this.Activated += FormUserDefinedVariant_Activated;
        } // public formUserDefinedVariant()

		/// <summary>
		/// These three handlers act on rtx: copy and cut do nothing without a selection, and paste
		/// replaces the selection or inserts at the caret.
		/// </summary>
		public void mnuEdit_Copy_Click(Object sender, EventArgs e)
        {
            if (this.rtx.SelectionLength > 0) Clipboard.SetText(this.rtx.SelectedText);
        } // public void mnuEdit_Copy_Click(Object sender, EventArgs e)

        public void mnuEdit_Cut_Click(Object sender, EventArgs e)
        {
            if (this.rtx.SelectionLength > 0)
            {
                Clipboard.SetText(this.rtx.SelectedText);
                rtx.SelectedText = "";
            } // if (this.rtx.SelectionLength > 0)
        } // public void mnuEdit_Cut_Click(Object sender, EventArgs e)

        public void mnuEdit_Paste_Click(Object sender, EventArgs e)
        {
            if (Clipboard.ContainsText())
            {
                rtx.SelectedText = Clipboard.GetText();
            } // if (Clipboard.ContainsText())
        } // public void mnuEdit_Paste_Click(Object sender, EventArgs e)

        private void FormUserDefinedVariant_Activated(Object sender, EventArgs e)
        {
            if (bolActivated) return;
            bolActivated = true;
            // The container's elements and the panel list are cleared before the heading panel and
            // one panel per entry are rebuilt, so a reactivation after Clear Excess does not
            // duplicate panels.
            SPContainer.lstElements.Clear();
            bool bolBuildingInProgressAtStart = SPContainer.BuildingInProgress;
            
              panelSP_WordInfo.lstPanels_Clear();
            instance.Panels_Build();
            // The RTF file is chosen from the first entry's head word only: the source directory
            // with "HTML" replaced by "RTF" is passed with the word to formRenneRa.getDirectory,
            // and the word plus ".rtf" is appended. With an empty list or a missing file nothing
            // is loaded and rtx keeps its contents.
            if (formUserDefinedVariant.lstAppendWordsInfo.Count > 0)
            {
                classALLETO_AppendWordInfo cWordInfo = formUserDefinedVariant.lstAppendWordsInfo[0];
                string strWord = cWordInfo.strHeadWord;
                string strFilename = formRenneRa.getDirectory
                                        (formRenneRa.strDirectory_Source.Replace("HTML", "RTF"), strWord)
                                        + strWord + ".rtf";
                if (File.Exists(formRenneRa.IOMap(strFilename)))
                {
                    // rtx is added back if it is missing from the form's controls, because
                    // placeObjects positions it and the buttons line up with it.
                    if (instance.rtx == null) instance.rtx = new RichTextBox();
                    if (!instance.Controls.Contains(instance.rtx))
                        instance.Controls.Add(instance.rtx);
                    instance.rtx.Location = new System.Drawing.Point(0, 0);
                    instance.rtx.LoadFile(strFilename);
                } // if (File.Exists(strFilename))
            } // if (formUserDefinedVariant.lstAppendWordsInfo.Count > 0)
            placeObjects();

            if (!bolBuildingInProgressAtStart) SPContainer.Building_Complete();
            this.BringToFront();
            this.Refresh();
        } // private void FormUserDefinedVariant_Activated(Object sender, EventArgs e)

        /// <summary>
        /// rtx becomes a 500-pixel-wide column on the left, with a button row below it laid out
        /// right to left from its right edge: Ok, Cancel, Skip, Clear Excess. The picture box fills
        /// the rest of the form. Panels are stacked top down in lstPanels order, each as wide as
        /// the picture, with a 4-pixel gap between them.
        /// </summary>
        private void placeObjects()
        {
            rtx.Location = new System.Drawing.Point(0, 0);
            rtx.Size = new System.Drawing.Size(500, this.Height - lbtnOk.Height);
            lbtnOk.Left = rtx.Right - lbtnOk.Width;
            lbtnCancel.Left = lbtnOk.Left - lbtnCancel.Width;
            lbtnSkip.Left = lbtnCancel.Left - lbtnSkip.Width;
            lbtnClearExcess.Left = lbtnSkip.Left - lbtnClearExcess.Width;
            lbtnSkip.Top = lbtnClearExcess.Top = lbtnCancel.Top = lbtnOk.Top = rtx.Bottom;

            pic.Location = new System.Drawing.Point(rtx.Right, rtx.Top);
            pic.Size = new System.Drawing.Size(this.Width - rtx.Right, this.Height);
            int intInitialTop = 4;

            bool bolBuildInProgressAtStart = SPContainer.BuildingInProgress;
            SPContainer.Building_Start();
            System.Drawing.Point p = new Point();
            for (int idx = 0; idx < panelSP_WordInfo.lstPanels.Count; idx++)
            {
                panelSP_WordInfo pnl = panelSP_WordInfo.lstPanels[idx];
                pnl.Width = pic.Width;
                pnl.Location = p;
                p.Y += (pnl.Height + intInitialTop);
            } // for (int idx = 0; idx < panelSP_WordInfo.lstPanels.Count; idx++)
            // The scroll area is never shorter than the picture. For example, three 50-pixel
            // panels give p.Y = 3 × 54 = 162, which a 700-pixel picture raises to 700.
            if (p.Y < pic.Height) p.Y = pic.Height;

            SPContainer.recSPArea = new Rectangle(0, 0, pic.Width, p.Y);
            SPContainer.recVisible = new Rectangle(0, 0, pic.Width, pic.Height);
            if (!bolBuildInProgressAtStart) SPContainer.Building_Complete();

        } // private void placeObjects()

        /// <summary>
        /// Closes with Cancel without writing panel edits back; classRTF_RandomList.Index_Load is
        /// called first, and the panels stay in lstPanels until the next Panels_Build clears them.
        /// </summary>
        private void LbtnCancel_Click(object sender, EventArgs e)
        {
            bolActivated = false;
            classRTF_RandomList.Index_Load();
            DialogResult = DialogResult.Cancel;
            Close();
        } // private void LbtnCancel_Click(object sender, EventArgs e)
        
        private void LbtnClearExcess_Click(Object sender, EventArgs e)
        {
            bool bolStartedInProcess = SPContainer.BuildingInProgress;
            SPContainer.Building_Start();

            // OrderBy is stable, so entries with the same bracket keep their list order and the
            // first of each group is the one kept.
            IEnumerable<classALLETO_AppendWordInfo> lstSorted
                = lstAppendWordsInfo.OrderBy(wordinfo => wordinfo.strBracket);
            // After this assignment lstAppendWordsInfo reads the sorted copy, so the loop below
            // empties that copy and not the original list.
            formRenneRa.lstAppendWordsInfo = lstSorted.ToList();

            List<classALLETO_AppendWordInfo> lstClearedOfExcess = new List<classALLETO_AppendWordInfo>();

            // The loop keeps the head of the sorted list and drops every following entry with the
            // same bracket. For example, brackets [b1, a, b2] sort to [a, b1, b2] and leave [a,
            // b1].
            while (lstAppendWordsInfo.Count > 0)
            {
                classALLETO_AppendWordInfo cWordInfo = lstAppendWordsInfo[0];
                lstClearedOfExcess.Add(cWordInfo);
                while ((lstAppendWordsInfo.Count > 0) && (string.Compare(lstAppendWordsInfo[0].strBracket, cWordInfo.strBracket) == 0)) lstAppendWordsInfo.RemoveAt(0);
            } // while (lstAppendWordsInfo.Count > 0)
            formRenneRa.lstAppendWordsInfo = lstClearedOfExcess;

            // Clearing the flag lets the Activated handler run again and rebuild the panels from
            // the reduced list.
            bolActivated = false;
            FormUserDefinedVariant_Activated(this, new EventArgs());
            if (!bolStartedInProcess) SPContainer.Building_Complete();
        } // private void LbtnClearExcess_Click(Object sender, EventArgs e)

        /// <summary>
        /// Removes each panel's element from the container without calling setWordInfo, so text
        /// edits in the panels are dropped. Entries copied or deleted with the panel buttons have
        /// already changed the shared list and stay that way.
        /// </summary>
        private void LbtnSkip_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            while(panelSP_WordInfo.lstPanels.Count > 0)
            {
                panelSP_WordInfo p = panelSP_WordInfo.lstPanels[0];
                panelSP_WordInfo.lstPanels.Remove(p);
                SPContainer.Sub(ref p.cEle);
            } // while(panelSP_WordInfo.lstPanels.Count>0)
            panelSP_WordInfo.lstPanels.Clear();
            bolActivated = false;
            Close();
        } // private void LbtnSkip_Click(object sender, EventArgs e)

        private void LbtnOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            // Index 0 is the heading panel, which Panels_Build creates first and which has no
            // entry, so copying back starts at 1.
            for (int i = 1; i < panelSP_WordInfo.lstPanels.Count; i++)
            {
                panelSP_WordInfo p = panelSP_WordInfo.lstPanels[i];
                p.setWordInfo();
            } // for (int i = 1; i < panelSP_WordInfo.lstPanels.Count; i++)
            // The panels are then removed from lstPanels and their elements from the container,
            // which leaves the container empty for the next opening.
            while (panelSP_WordInfo.lstPanels.Count > 0)
            {
                panelSP_WordInfo p = panelSP_WordInfo.lstPanels[0];
                panelSP_WordInfo.lstPanels.Remove(p);
                SPContainer.Sub(ref p.cEle);
            }
            bolActivated = false;
            Close();
        } // private void LbtnOk_Click(object sender, EventArgs e)


        /// <summary>
        /// Exposes formFeedback's list box through this form.
        /// </summary>
        public ListBox lbx { get => formFeedback.lbx; }


        /// <summary>
        /// The heading panel is built first so it sits at index 0 of lstPanels, then one panel per
        /// entry follows in list order. Each constructor adds its panel to lstPanels, and setting
        /// cAppendWordInfo creates the panel's text boxes; placeObjects sets positions later.
        /// </summary>
        public void Panels_Build()
        {
            panelSP_WordInfo.lstPanels_Clear();
            panelSP_WordInfo pnlHeading
                = new panelSP_WordInfo(ref SPContainer);
             pnlHeading.SetAsHeading();
             for (int i = 0; i < lstAppendWordsInfo.Count; i++)
            {
                classALLETO_AppendWordInfo cWordInfo = lstAppendWordsInfo[i];
                panelSP_WordInfo p
                = new panelSP_WordInfo(ref SPContainer);
                p.cAppendWordInfo = cWordInfo;
            } // for (int i = 0; i < formUserDefinedVariant.lstAppendWordsInfo.Count; i++)
        } // public void Panels_Build()

        /// <summary>
        /// Static so panels can request a new layout after a copy or delete; it uses the most
        /// recently constructed form.
        /// </summary>
        public static void Panels_Position()
        {
            instance.placeObjects();
        } // public static void Panels_Position()
    } // public class formUserDefinedVariant : Form

    /// <summary>
    /// One row of the word list: a bracket label above a row with spelling and word-type text
    /// boxes, a word-type combo box, the head-word label and Copy and Delete buttons, all SPObjects
    /// elements added to this panel's cEle. A heading instance shows the field names instead and
    /// hides the combo box and buttons.
    /// </summary>
    public class panelSP_WordInfo : SPObjects.panelDefaultName
    {
        /// <summary>
        /// Shared by all panels. Each constructor appends its panel, and the list order is the
        /// display order used by placeObjects and the index scheme in LbtnOk_Click.
        /// </summary>
        public static List<panelSP_WordInfo> lstPanels = new List<panelSP_WordInfo>();
        /// <summary>
        /// Each removed panel's element is also taken out of formUserDefinedVariant.SPContainer, so
        /// the container stops drawing removed panels.
        /// </summary>
        public static void lstPanels_Clear()
        {
            while (lstPanels.Count > 0)
            {
                panelSP_WordInfo p = lstPanels[0];
                lstPanels.Remove(p);
                formUserDefinedVariant.SPContainer.Sub(ref p.cEle);
            } // while (lstPanels.Count > 0)
        } // public static void lstPanels_Clear()


        public static SPContainer SPContainer = null;

        public classALLETO_AppendWordInfo _cAppendWordInfo = null;

        /// <summary>
        /// These values index txt; _numFields is the count that sizes the array and the loops that
        /// create the text boxes.
        /// </summary>
        public enum enuFields : int
        {
            Spelling = 0,
            wordType = 1,
            _numFields = 2
        } // public enum enuFields

        private static System.Drawing.Font fnt =
            new Font("mongolian baiti", 14F);

        /// <summary>
        /// Stays empty until SetAsHeading or the cAppendWordInfo setter fills it; txtSpelling and
        /// txtWordType read from it.
        /// </summary>
        private SPObjects.Textbox[] txt = new SPObjects.Textbox[(int)enuFields._numFields];

        private SPObjects.Label lblFilename = null, lblBracket = null;
        private SPObjects.ComboBox cmbWordType = null;
        private SPObjects.Button btnCopy = null, btnDelete = null;


        /// <summary>
        /// Makes this panel the column heading: its text boxes show the enum names "Spelling" and
        /// "wordType" in dark green on black.
        /// </summary>
        public void SetAsHeading()
        {
            // Without a container, a message is shown and the panel is left unchanged.
            if (SPContainer == null)
            {
                MessageBox.Show("Fuck");
                return;
            }
            bool bolBuildingInProgressAtStart = SPContainer.BuildingInProgress;
            SPContainer.Building_Start();
            for (int i = 0; i < (int)enuFields._numFields; i++)
            {
                SPObjects.Textbox t = new SPObjects.Textbox(ref SPContainer);
                this.cEle.lstEle.Add(ref t.cEle);
                t.Text = ((panelSP_WordInfo.enuFields)i).ToString();
                t.Font = panelSP_WordInfo.fnt;
                t.BackColor = Color.Black;
                t.ForeColor = Color.White;
                this.txt[i] = t;
            } // for (int i = 0; i<(int)enuFields._numFields; i++)
            txtSpelling.ForeColor = txtWordType.ForeColor = Color.DarkGreen;
            this.cmbWordType.Hide();
            this.btnCopy.Hide();
            this.btnDelete.Hide();
            if (!bolBuildingInProgressAtStart) SPContainer.Building_Complete();

        } // public void SetAsHeading()


        /// <summary>
        /// The menu item's Tag holds the text box it was created for, so one handler serves the
        /// boxes of every panel.
        /// </summary>
        private void mnuEdit_Copy_Click(Object sender, EventArgs e)
        {
            MenuItem m = (MenuItem)sender;
            SPObjects.Textbox p = (SPObjects.Textbox)m.Tag;
            if (p.SelectionLength > 0) Clipboard.SetText(p.SelectedText);
        } // private void mnuEdit_Copy_Click(object sender, EventArgs e)


        private bool bolIgnoreSizeChange = false;
        /// <summary>
        /// Inside this constructor the parameter hides the static SPContainer, so the elements go
        /// into the container passed in. A null container shows a message and skips the build, so
        /// the panel is never added to lstPanels.
        /// </summary>
        public panelSP_WordInfo(ref SPContainer SPContainer) : base(ref SPContainer)
        {
            if (SPContainer == null)
            {
                System.Windows.Forms.MessageBox.Show("fuck!");
                return;
            }
            bool bolBuildingInProgressAtStart = SPContainer.BuildingInProgress;
            SPContainer.Building_Start();
            lstPanels.Add(this);
            this.btnDelete = new SPObjects.Button(ref SPContainer);
            this.btnDelete.AutoSize = true;
            this.btnDelete.Text = "Delete";
            this.btnDelete.MouseClick = new MouseEventHandler(btnDelete_Click);

            this.btnCopy = new SPObjects.Button(ref SPContainer);
            this.btnCopy.AutoSize = true;
            this.btnCopy.Text = "Copy";
            this.btnCopy.MouseClick = new MouseEventHandler(btnCopy_Click);
            this.lblBracket = new SPObjects.Label(ref SPContainer);
            this.lblBracket.Font = fnt;
            this.lblFilename = new SPObjects.Label(ref SPContainer);
            this.lblFilename.Font = fnt;
            this.cmbWordType = new SPObjects.ComboBox(ref SPContainer);
            // Values 0 to 46 are added in order, so a combo box index equals the enuALLETO_WordType
            // value that cmbWordType_SelectedIndexChanged casts it back to.
            for (byte i = 0; i < (byte)enuALLETO_WordType._num; i++)
            {
                this.cmbWordType.Items.Add(((enuALLETO_WordType)i).ToString());
            }
            this.cmbWordType.SelectedIndexChanged = new EventHandler(cmbWordType_SelectedIndexChanged);

            this.cEle.lstEle.Add(ref btnCopy.cEle);
            this.cEle.lstEle.Add(ref btnDelete.cEle);
            this.cEle.lstEle.Add(ref this.cmbWordType.cEle);
            this.cEle.lstEle.Add(ref lblFilename.cEle);
            this.cEle.lstEle.Add(ref lblBracket.cEle);
            // sizeChanged uses the txt boxes, which SetAsHeading or the cAppendWordInfo setter
            // must create before the panel is resized.
            this.Sizechanged = new EventHandler(sizeChanged);
            if (!bolBuildingInProgressAtStart) SPContainer.Building_Complete(); 
        } // public panelSP_WordInfo(ref SPContainer SPContainer) : base(ref SPContainer)

        private void cmbWordType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index converts straight back to enuALLETO_WordType, and its name is written into
            // txtWordType so setWordInfo later saves it as the word type.
            this.txtWordType.Text = ((enuALLETO_WordType)cmbWordType.SelectedIndex).ToString();
        } // private void cmbWordType_SelectedIndexChanged(object sender, EventArgs e)

        private void sizeChanged(object sender, EventArgs e)
        {
            // The flag stops re-entry while this handler sets the panel's own Height.
            if (bolIgnoreSizeChange) return;
            bolIgnoreSizeChange = true;
            // The panel has two 25-pixel rows: the bracket label across the full width, then items
            // placed right to left from btnCopy. For example, with btnDelete.Left = 600 the
            // head-word label and spelling box are 200 wide and the combo box and word-type box
            // 100, giving lefts of 400, 300, 200 and 0.
            int intHeight = 25;
            this.lblBracket.Location = new System.Drawing.Point(0, 0);
            this.lblBracket.Size = new System.Drawing.Size(Width, intHeight);
            btnCopy.Location = new System.Drawing.Point(Width - btnCopy.Width, lblBracket.Bottom);
            btnDelete.Location = new System.Drawing.Point(btnCopy.Left - btnDelete.Width, btnCopy.Top);
            txtSpelling.Height = cmbWordType.Height
                = lblFilename.Height = txtWordType.Height = intHeight;
            lblFilename.Width = txtSpelling.Width = btnDelete.Left / 3;
            cmbWordType.Width = txtWordType.Width = lblFilename.Width / 2;
            lblFilename.Location = new System.Drawing.Point(btnDelete.Left - lblFilename.Width, lblBracket.Bottom);
            cmbWordType.Location = new System.Drawing.Point(lblFilename.Left - cmbWordType.Width, lblFilename.Top);
            txtWordType.Location = new System.Drawing.Point(cmbWordType.Left - txtWordType.Width, lblFilename.Top);
            txtSpelling.Location = new System.Drawing.Point(txtWordType.Left - txtSpelling.Width, lblFilename.Top);

            this.Height = intHeight * 2;
            bolIgnoreSizeChange = false;
        } // private void sizeChanged(object sender, EventArgs e)

        public SPObjects.Textbox txtSpelling { get => this.txt[(int)(enuFields.Spelling)]; }
        public SPObjects.Textbox txtWordType { get => this.txt[(int)(enuFields.wordType)]; }
       
        /// <summary>
        /// Setting this creates two editable text boxes filled from the entry's spelling and word
        /// type, each with a Cut/Copy/Paste menu, and shows the bracket and head word in the
        /// labels. New boxes are added on every set, and the panel holds a reference to the entry,
        /// so setWordInfo changes the shared object.
        /// </summary>
        public classALLETO_AppendWordInfo cAppendWordInfo
        {
            get => this._cAppendWordInfo;
            set
            {
                this._cAppendWordInfo = value;
                for (int i = 0; i < (int)enuFields._numFields; i++)
                {
                    SPObjects.Textbox t = new Textbox(ref SPContainer);                        
                    t.Font = panelSP_WordInfo.fnt;
                    t.ForeColor = Color.Black;
                    t.BackColor = Color.White;
                    this.cEle.lstEle.Add(ref t.cEle);
                    switch ((panelSP_WordInfo.enuFields)i)
                    {
                        case panelSP_WordInfo.enuFields.Spelling:
                            t.Text = this.cAppendWordInfo.strSpelling;
                            break;
                        case panelSP_WordInfo.enuFields.wordType:
                            t.Text = this.cAppendWordInfo.strWordType;
                            break;
                        default:
                            ThisShouldNotHappen();
                            break;
                    } // switch ((enuFields)i)
                    this.txt[i] = t;
                    t.ContextMenu = new System.Windows.Forms.ContextMenu();
                    MenuItem mniCut = new MenuItem("Cut", new EventHandler(mnuEdit_Cut_Click));
                    mniCut.Tag = t;
                    t.ContextMenu.MenuItems.Add(mniCut);
                    MenuItem mniCopy = new MenuItem("Copy", new EventHandler(mnuEdit_Copy_Click));
                    mniCopy.Tag = t;
                    t.ContextMenu.MenuItems.Add(mniCopy);
                    MenuItem mniPaste = new MenuItem("Paste", new EventHandler(mnuEdit_Paste_Click));
                    mniPaste.Tag = t;
                    t.ContextMenu.MenuItems.Add(mniPaste);
                } // for (int i = 0; i<(int)enuFields._numFields; i++)
                this.lblBracket.Text = this.cAppendWordInfo.strBracket;
                this.lblFilename.Text = this.cAppendWordInfo.strHeadWord;
            } // set
        } // public classALLETO_AppendWordInfo cAppendWordInfo


        private void mnuEdit_Paste_Click(object sender, EventArgs e)
        {
            if (System.Windows.Forms.Clipboard.ContainsText())
            {
                MenuItem m = (MenuItem)sender;
                SPObjects.Textbox p = (SPObjects.Textbox)m.Tag;
                string strText = System.Windows.Forms.Clipboard.GetText();
                // Replaces the selection with the clipboard text, then sets SelectionLength to the
                // pasted length. For example, "abcd" with selection start 1 and length 2, pasting
                // "XY", gives "aXYd".
                p.Text = p.Text.Substring(0, p.SelectionStart)
                        + strText
                        + p.Text.Substring(p.SelectionStart + p.SelectionLength);
                p.SelectionLength = strText.Length;
                p.cEle.NeedsToBeRedrawn = true;
            } // if (System.Windows.Forms.Clipboard.ContainsText())
        } // private void mnuEdit_Paste_Click(object sender, EventArgs e)

        private void mnuEdit_Cut_Click(object sender, EventArgs e)
        {
            MenuItem m = (MenuItem)sender;
            SPObjects.Textbox p = (SPObjects.Textbox)m.Tag;
            // Only a non-empty selection is copied, but the selection is always removed; with
            // nothing selected the text is unchanged.
            if (p.SelectionLength > 0) System.Windows.Forms.Clipboard.SetText(p.SelectedText);
            p.Text = p.Text.Substring(0, p.SelectionStart)
                    + p.Text.Substring(p.SelectionStart + p.SelectionLength);
            p.cEle.NeedsToBeRedrawn = true;
        } // private void mnuEdit_Cut_Click(object sender, EventArgs e)

        public void setWordInfo()
        {
            // Writes the label and text boxes back into the entry; the heading panel has no entry
            // and is skipped.
            if (this.cAppendWordInfo != null)
            {
                this.cAppendWordInfo.strHeadWord = this.lblFilename.Text;
                this.cAppendWordInfo.strSpelling = this.txtSpelling.Text;
                this.cAppendWordInfo.strWordType = this.txtWordType.Text;
            }
        } // public void setWordInfo()

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Saves this panel's edits and inserts a copy of the entry just before the original in
            // the shared list. The new panel, which its constructor appended to lstPanels, is
            // moved to this panel's index so it appears directly above this one, and the layout is
            // redone.
            int intIDXinAppendedWordlist = formUserDefinedVariant.lstAppendWordsInfo.IndexOf(cAppendWordInfo);
            this.setWordInfo();
            classALLETO_AppendWordInfo cCopy = cAppendWordInfo.Copy();
            formUserDefinedVariant.lstAppendWordsInfo.Insert(intIDXinAppendedWordlist, cCopy);
            bool  bolBuildingInProgressAtStart = SPContainer.BuildingInProgress;
            SPContainer.Building_Start();
            panelSP_WordInfo p = new panelSP_WordInfo(ref SPContainer);
            p.cAppendWordInfo = cCopy;
            int idx = lstPanels.IndexOf(this);
            lstPanels.Remove(p);
            lstPanels.Insert(idx, p);
            formUserDefinedVariant.Panels_Position();
            SPContainer.cEleFocused = cEle;
            if (!bolBuildingInProgressAtStart) SPContainer.Building_Complete();
        } // private void btnCopy_Click(object sender, EventArgs e)

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Removes the panel, its drawn element and its entry from the shared list at once, so
            // the deletion stays in effect even if the form is later closed with Skip.
            lstPanels.Remove(this);
            SPContainer.Sub(ref this.cEle);
            formRenneRa.lstAppendWordsInfo.Remove(cAppendWordInfo);
            formUserDefinedVariant.Panels_Position();
        } // private void btnDelete_Click(object sender, EventArgs e)


        private static void ThisShouldNotHappen() { formRenneRa.ThisShouldNotHappen(); }
    } // public class panelSP_WordInfo : SPObjects.panelDefaultName
} // namespace RenneRa
