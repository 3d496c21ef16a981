/*
 * Runs a dictionary-editing window. A text box drives a list of nearby words, which an SPContainer
 * draws on a PictureBox. The entries for the typed spelling appear as a stack of panel_WordInfo
 * rows beside a RichTextBox that shows the linked RTF file. Keystrokes, wheel turns, clicks and
 * page keys all end in WordList_Set, which fetches entries around the typed text from
 * classALLETO_BinaryTree and redraws the list; WordList_Display then rebuilds or clears the
 * panels. Panels reach the form's handlers through the static instance field, and two flags,
 * bolIgnoreChangeValidSpelling and panel_WordInfo.bolIgnoreChanges, stop control changes made by
 * code from being written to the tree. Window size, position and typed text are saved to a
 * delimited file on hide or dispose and restored on first activation.
 */
using SPObjects;
using StringLibrary;
using ObdeRen;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ComboBox = System.Windows.Forms.ComboBox;

namespace RenneRa
{
    public class formEagarthoirFoclora : Form
    {
        /// <summary>
        /// Set by the constructor. panel_WordInfo wires its control events to handlers on this
        /// instance, so it must be set before any panel is created; a later form replaces it.
        /// </summary>
        public static formEagarthoirFoclora instance = null;

        public formEagarthoirFoclora()
        {
            instance = this;

            Controls.Add(pic);
            // SPContainer draws the word list onto pic. The wheel handler is hooked on both pic
            // and txtSpelling, so either can scroll the list.
            SPContainer = new SPContainer(ref pic, "formEagarthoirFoclora");
            pic.MouseWheel += Pic_MouseWheel;

            this.Text = "Eagarthóir Foclóra";

            Controls.Add(txtSpelling);
            txtSpelling.KeyDown += TxtSpelling_KeyDown;
            txtSpelling.KeyUp += TxtSpelling_KeyUp;
            txtSpelling.Font = fnt_Regular;
            txtSpelling.MouseWheel += TxtSpelling_MouseWheel;

            // The spelling checkbox is a child of the text box, and placeObjects places it inside
            // the box's right edge.
            txtSpelling.Controls.Add(chxSpellingValid);
            chxSpellingValid.CheckedChanged += ChxSpellingValid_CheckedChanged;

            Controls.Add(chxShowDeletedWords);
            chxShowDeletedWords.Text = "Show Deleted Words";
            // Both deleted-item checkboxes start from static flags on the tree classes, so their
            // state is shared with everything that reads those flags.
            chxShowDeletedWords.Checked = classALLETO_BinaryTree.ShowDeletedWords;
            chxShowDeletedWords.CheckedChanged += chxShowDeletedWords_CheckedChanged;

            Controls.Add(chxShowDeletedTypes);
            chxShowDeletedTypes.Text = "Show Deleted Types";
            chxShowDeletedTypes.Checked = classALLETO_LLItem.ShowDeletedTypes;
            chxShowDeletedTypes.CheckedChanged += ChxShowDeletedTypes_CheckedChanged;

            Controls.Add(lblWordInfo_Filename);
            lblWordInfo_Filename.AutoSize = true;
            lblWordInfo_Filename.Text = "Filename";

            Controls.Add(lblWordInfo_Spelling);
            lblWordInfo_Spelling.AutoSize = true;
            lblWordInfo_Spelling.Text = "Spelling";

            Controls.Add(lblWordInfo_WordType);
            lblWordInfo_WordType.AutoSize = true;
            lblWordInfo_WordType.Text = "Word Type";

            Controls.Add(lblWordInfo_Valid);
            lblWordInfo_Valid.AutoSize = true;
            lblWordInfo_Valid.Text = "valid";

            Controls.Add(rtx);
            // Layout waits for the first Activated event, which also applies a saved format if one
            // exists.
            Activated += FormEagarthoirFoclora_Activated;

            SizeChanged += FormEagarthoirFoclora_SizeChanged;
            Disposed += FormEagarthoirFoclora_Disposed;

            VisibleChanged += FormEagarthoirFoclora_VisibleChanged;
        }

        private void FormEagarthoirFoclora_VisibleChanged(object sender, EventArgs e)
        {
            // Saving on hide as well as on dispose keeps the size, position and typed word when
            // the form is only hidden.
            if (!this.Visible)
                Format_Save();
        }

        private void FormEagarthoirFoclora_Disposed(object sender, EventArgs e)
        {
            Format_Save();
        }

        public void Panel_lbtnFileName_Click(object sender, EventArgs e)
        {
            classLabelButton lbtn = (classLabelButton)sender;
            // Every panel control stores its owning panel in Tag, which is how these handlers find
            // the entry being edited.
            panel_WordInfo pnlWord = (panel_WordInfo)lbtn.Tag;

            OpenFileDialog fdlg = new OpenFileDialog();
            fdlg.Filter = "RTF | *.rtf;";
            fdlg.DefaultExt = "rtf";
            fdlg.InitialDirectory = formRenneRa.IOMap(classALLETO_LLItem.WorkingDirectory);
            fdlg.Title = "Root word for :" + pnlWord.cData.Word + " " + pnlWord.cData.eWordType.ToString();

            if (fdlg.ShowDialog() == DialogResult.OK)
            {
                string strFilename = fdlg.FileName;
                // The chosen path is reduced to the name that FilenameFromPath returns,
                // upper-cased with .RTF removed, so picking dog.rtf stores DOG.
                string strParsedFilename = classStringLibrary.FilenameFromPath(fdlg.FileName).ToUpper().Replace(".RTF", "");

                // The tree gets two inserts: first the entry with its current filename and the
                // valid flag false, then the same word and type with the new filename and true.
                // The panels are then rebuilt from the tree.
                classALLETO_BinaryTree.Insert(pnlWord.cData.Word, pnlWord.cData.eWordType, pnlWord.cData.Filename, false);

                pnlWord.cData.Filename = strParsedFilename;
                
                classALLETO_BinaryTree.Insert(pnlWord.cData.Word, pnlWord.cData.eWordType, strParsedFilename, true);

                //  no need to update the panel data.  The same word types can be searched to get their filename.
                WordTypeInfo_Display();
            }
            fdlg.Dispose();
        }

        public void Panel_CmbWordType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (panel_WordInfo.bolIgnoreChanges) return;

            ComboBox cmb = (ComboBox)sender;
            panel_WordInfo pnlWord = (panel_WordInfo)cmb.Tag;
            //  no need to push anything here.
        }

        public void Panel_lbtnCopy_Click(object sender, EventArgs e)
        {
            if (panel_WordInfo.bolIgnoreChanges) return;

            classLabelButton lbtn = (classLabelButton)sender;
            panel_WordInfo pnlWord = (panel_WordInfo)lbtn.Tag;
        }

        public void Panel_chxValid_CheckChanged(object sender, EventArgs e)
        {
            if (panel_WordInfo.bolIgnoreChanges) return;

            CheckBox check = (CheckBox)sender;
            panel_WordInfo pnlWord = (panel_WordInfo)check.Tag;

            //  Insert this data into the binary tree
            classALLETO_BinaryTree.Insert(pnlWord.cData.Word, pnlWord.cData.eWordType, pnlWord.cData.Filename, check.Checked);
            // Rebuilding the panels makes them show what the tree now holds for this word.
            WordTypeInfo_Display();
        }

        private void ChxShowDeletedTypes_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling either deleted-item flag rebuilds the list around the current text, which
            // in turn rebuilds or clears the panels.
            classALLETO_LLItem.ShowDeletedTypes = chxShowDeletedTypes.Checked;
            WordList_Set(txtSpelling.Text);
        }

        private void chxShowDeletedWords_CheckedChanged(object sender, EventArgs e)
        {
            classALLETO_BinaryTree.ShowDeletedWords = chxShowDeletedWords.Checked;
            WordList_Set(txtSpelling.Text);
        }

        private void WordList_Item_MouseEnter(object sender, MouseEventArgs e)
        {
            SPObjects.Label lbl = (SPObjects.Label)sender;
            lbl.DrawBorder = true;
        }

        private void WordList_Item_MouseLeave(object sender, MouseEventArgs e)
        {
            SPObjects.Label lbl = (SPObjects.Label)sender;
            // The row whose text equals the typed text keeps its border, since that border marks
            // the current selection.
            if (String.Compare(lbl.Text, txtSpelling.Text) != 0) lbl.DrawBorder = false;
        }

        private void WordList_MouseClick(object sender, MouseEventArgs e)
        {
            SPObjects.Label lbl = (SPObjects.Label)sender;
            // Clicking a row makes its word the typed text and recentres the list on it.
            txtSpelling.Text = lbl.Text;

            WordList_Set(lbl.Text);
        }

        private void Pic_MouseWheel(object sender, MouseEventArgs e)
        {
            // The semaphore allows one scroll at a time; each scroll rebuilds the list, and the
            // next scroll reads the positions of the rebuilt list. A scroll that fails still
            // releases it.
            semMouseWheel.WaitOne();
            try
            {
                // A negative Delta, a wheel turn toward the user, moves down the list.
                if (e.Delta < 0)
                    WordList_ScrollDown();
                else
                    WordList_ScrollUp();
            }
            finally { semMouseWheel.Release(); }
        }

        private void TxtSpelling_MouseWheel(object sender, MouseEventArgs e)
        {
            Pic_MouseWheel(sender, e);
        }

        /// <summary>
        /// Filters keys before the text box takes them. Editing and navigation keys pass, Up and
        /// Down step one word, and PageUp and PageDown jump to an end row. Any other key is dropped
        /// unless its character is in the tree's alphabet.
        /// </summary>
        private void TxtSpelling_KeyDown(object sender, KeyEventArgs e)
        {
            string strSelected_Old;

            switch (e.KeyCode)
            {
                case Keys.Back:
                case Keys.Return:
                case Keys.ShiftKey:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                case Keys.LShiftKey:
                case Keys.RShiftKey:
                case Keys.Shift: break;

                case Keys.Up: WordList_ScrollUp(); break;
                case Keys.Down: WordList_ScrollDown(); break;

                case Keys.PageUp:
                    // PageUp selects the top row of the list and recentres the list on it; an
                    // empty label leaves the selection alone.
                    if (SPContainer.lstElements.Count > 0)
                    {
                        strSelected_Old = ((SPObjects.Label)SPContainer.lstElements[0].obj).Text;

                        if (strSelected_Old.Length > 0)
                        {
                            txtSpelling.Text = strSelected_Old;
                            WordList_Set(strSelected_Old);
                        }
                    }
                    break;


                case Keys.PageDown:
                    if (SPContainer.lstElements.Count > (WordList_NumAbove + WordList_NumBelow))
                    {
                        // PageDown takes the row at NumAbove + NumBelow + 1, clamped to the last
                        // row. With 4 above, 5 below and 10 rows, index 10 is clamped to 9.
                        int intSelected_Old = (WordList_NumBelow + WordList_NumAbove + 1);
                        if (intSelected_Old >= SPContainer.lstElements.Count) intSelected_Old = SPContainer.lstElements.Count - 1;

                        // Guards an empty list, where the clamp gives -1; the key then does
                        // nothing.
                        if (intSelected_Old < 0) return;

                        strSelected_Old = ((SPObjects.Label)SPContainer.lstElements[intSelected_Old].obj).Text;

                        if (strSelected_Old.Length > 0)
                        {
                            txtSpelling.Text = strSelected_Old;
                            WordList_Set(strSelected_Old);
                        }
                    }
                    break;

                // These two keys pass without the alphabet check, so their characters reach the
                // text box.
                case Keys.OemPipe: break;
                case Keys.OemMinus: break;

                default:

                    // KeyData keeps modifier flags in its high bits, and the cast to char keeps
                    // only the low 16 bits, the key code. Letter keys therefore give upper-case
                    // codes such as 'A' whether or not Shift is held.
                    char chrOrder = (char)e.KeyData;

                    if (!classALLETO_BinaryTree.conAlphabeticalOrder.Contains(chrOrder)) e.SuppressKeyPress = true;

                    break;
            }
        }

        /// <summary>
        /// Runs after the text box has taken the key. Return loads the RTF of the first match,
        /// accepted characters expand accent escapes, and the list is refreshed afterwards unless
        /// an escape is still pending.
        /// </summary>
        private void TxtSpelling_KeyUp(object sender, KeyEventArgs e)
        {
            List<classALLETO_LLItem> lstMatches;

            switch (e.KeyCode)
            {
                case Keys.Return:
                    // Return loads the file of the first entry found for the typed text. Nothing
                    // loads when there is no match or when the mapped path has no file.
                    lstMatches = classALLETO_BinaryTree.Search(txtSpelling.Text);
                    if (lstMatches.Count > 0)
                    {
                        classALLETO_LLItem data = lstMatches[0];
                        string strFilename = data.Filename;
                        // Builds the same path as Panel_LoadRTF: the source directory with HTML
                        // replaced by RTF, passed with the filename to getDirectory, then the
                        // filename and .rtf.
                        string strFilepath_rtf = formRenneRa.getDirectory(formRenneRa.strDirectory_Source.Replace("HTML", "RTF"), strFilename) + strFilename + ".rtf";
                        if (File.Exists(formRenneRa.IOMap(strFilepath_rtf))) rtx.LoadFile(strFilepath_rtf);
                    }
                    break;

                case Keys.Back:
                case Keys.ShiftKey:
                case Keys.End:
                case Keys.Home:
                case Keys.Left:
                case Keys.Right:
                case Keys.Delete:
                case Keys.LShiftKey:
                case Keys.RShiftKey:
                case Keys.Shift: break;

                case Keys.Up: break;
                case Keys.Down: break;
                case Keys.PageUp: break;
                case Keys.PageDown: break;

                case Keys.OemPipe: break;
                case Keys.OemMinus: break;

                default:

                    char chrEntered = (char)e.KeyCode;

                    // A backslash followed by a plain vowel becomes that vowel with an acute
                    // accent, so f\ao turns into fáo once the a is typed.
                    if (chrEntered == '\\' || classALLETO_AppendWordInfo.strValidChar.Contains(chrEntered))
                    {
                        //  if I have other steps to consider, I'll need a better/faster method
                        int index = txtSpelling.Text.IndexOf('\\');

                        // Each backslash is checked in turn. One before a consonant or an accented
                        // vowel stays in the text, and one at the very end stops the loop and also
                        // stays.
                        while (index >= 0)
                        {
                            if (txtSpelling.Text.Length - 1 > index)
                            {
                                char chrFind = txtSpelling.Text[index + 1];
                                // strAccentTransform holds pairs of plain vowel then accented
                                // vowel, so only a match at an even index, a plain vowel, is
                                // replaced; an accented one is left as typed.
                                int intFind = strAccentTransform.IndexOf(chrFind);

                                if (intFind >= 0 && intFind % 2 == 0)
                                {
                                    // The text is rebuilt without the backslash, so the two typed
                                    // characters become the one accented vowel at the backslash's
                                    // position.
                                    string strA = txtSpelling.Text.Substring(0, index);
                                    string strB = txtSpelling.Text.Substring(index + 2);

                                    //  word specific search changes
                                    txtSpelling.Text = strA + strAccentTransform[intFind + 1].ToString() + strB;
                                    // The caret goes just after the new vowel; the next search
                                    // starts past it, since that position no longer holds a
                                    // backslash.
                                    txtSpelling.SelectionStart = index + 1;
                                }
                                index = txtSpelling.Text.IndexOf('\\', index + 1);

                            }
                            else
                                index = -1;
                        }
                    }
                    else
                    {
                        // Keys that are neither a backslash nor in strValidChar return here, so
                        // the list is not refreshed for them.
                        e.SuppressKeyPress = true;
                        return;
                    }

                    break;
            }

            if (!txtSpelling.Text.Contains('\\')) //  this is the character that means a control character will be next.  No need to search when this is entered.
                WordList_Set(txtSpelling.Text);
        }

        //  Display Word List Methods
        private void WordList_Set(string strSearch)
        {
            // Gets the entries around strSearch from the tree, using the cached row counts above
            // and below, then redraws; every navigation path ends here.
            lstWordList = classALLETO_BinaryTree.WordList_Get(strSearch, WordList_NumAbove, WordList_NumBelow);

            WordList_Display();
        }

        

        
        
            //  Called from -->
                //  WordList_Set(string strSearch)
        private void WordList_Display()
        {
            // Rebuilds every row from lstWordList, one label per entry stacked by row height. The
            // scroll and page handlers read SPContainer.lstElements by indexes found in
            // lstWordList, so the rows are laid out in list order.
            if (SPContainer != null) SPContainer.lstElements.Clear();
            bool bolWordIsValid = false;

            SPContainer.Building_Start();
            SPContainer.recSPArea = new Rectangle(0, 0, pic.Width, 10);

            for (int i = 0; i < lstWordList.Count; i++)
            {
                classALLETO_BinaryTree.classTraversalResult data = lstWordList[i];

                SPObjects.Label lbl = new SPObjects.Label(ref SPContainer);

                lbl.Width = pic.Width;
                lbl.Height = txtSpelling.Height;
                lbl.Left = 0;
                lbl.Text = data.Text;
                //  mouse need only handle the main content panel.
                lbl.MouseClick = WordList_MouseClick;
                lbl.MouseEnter = WordList_Item_MouseEnter;
                lbl.MouseLeave = WordList_Item_MouseLeave;

                // A negative addrData marks a removed word, which is drawn struck out, grey and
                // right-aligned.
                if (data.addrData < 0) //  removed word
                {
                    lbl.Font = fnt_StrikeOut;
                    lbl.BackColor = Color.LightGray;
                    lbl.TextAlignment = ContentAlignment.MiddleRight;
                }
                else
                {
                    lbl.Font = fnt_Regular;
                    lbl.BackColor = Color.White;
                    lbl.TextAlignment = ContentAlignment.MiddleLeft;
                }

                lbl.Top = i * lbl.Height;

                // The row equal to the typed text is the selection. It is green when its entry is
                // live and pink when removed, and only a live exact match counts the word as
                // valid.
                if (String.Compare(data.Text, txtSpelling.Text) == 0)
                {
                    lbl.DrawBorder = true;
                    bolWordIsValid = (data.addrData >= 0);
                    lbl.BackColor = bolWordIsValid ? Color.LightGreen : Color.Pink;
                }

                //should be the same as lbl.Bottom
                SPContainer.Height = lbl.Bottom;
            }

            // The visible area of the container is the whole of pic.
            SPContainer.recVisible = new Rectangle(0, 0, pic.Width, pic.Height);
            SPContainer.Building_Complete();


            // The guard stops the checkbox change made below from calling SpellingValid_Set on the
            // tree.
            bolIgnoreChangeValidSpelling = true;
            if (bolWordIsValid)
            {
                txtSpelling.BackColor = Color.LightGreen;
                chxSpellingValid.Checked = true;
                WordTypeInfo_Display();
            }
            else
            {
                txtSpelling.BackColor = Color.Pink;
                chxSpellingValid.Checked = false;
                // With no valid exact match, the panels are returned to the pool and none are
                // shown.
                panel_WordInfo.Clear();
            }
            bolIgnoreChangeValidSpelling = false;
        }
            //  Called from -->
                //  WordList_Display();
        private void WordTypeInfo_Display()
        {
            // Returns the current panels to the pool, then stacks one panel per matching entry
            // below the headers, starting at the right edge of the text box. Removed entries
            // appear only when Show Deleted Types is checked.
            panel_WordInfo.Clear();

            bool bolWordBased = true;
            List<classALLETO_LLItem> lstMatches = classALLETO_BinaryTree.Search(txtSpelling.Text, ref bolWordBased, false);

            Point pntAnchor = new Point(txtSpelling.Right, lblWordInfo_Filename.Bottom);
            for (int i = 0; i < lstMatches.Count; i++)
            {
                classALLETO_LLItem data = lstMatches[i];

                if (data.Valid || chxShowDeletedTypes.Checked)
                {
                    panel_WordInfo pnlWord = panel_WordInfo.get(data);
                    Controls.Add(pnlWord);
                    pnlWord.Width = chxShowDeletedTypes.Width;
                    pnlWord.Location = pntAnchor;
                    pntAnchor.Y = pnlWord.Bottom;
                    pnlWord.Show();
                    pnlWord.Width = rtx.Width;

                    // Only the first match loads its RTF, and only if it passes the filter; when
                    // it is hidden, the viewer keeps its previous file.
                    if (i == 0) Panel_LoadRTF(ref pnlWord);
                }
            }
        }







        private void FormEagarthoirFoclora_SizeChanged(object sender, EventArgs e)
        {
            //  Object modification takes place in placeObjects()
            WordList_NumVisible = -1;

            placeObjects();
        }

        private void FormEagarthoirFoclora_Activated(object sender, EventArgs e)
        {
            // Only the first activation restores the saved format or lays out the form; later
            // activations do nothing.
            if (bolActivated) return;
            bolActivated = true;

            // A successful load sets the size, which raises SizeChanged and lays out the form when
            // the size actually changes. Otherwise placeObjects runs here.
            if (!Format_Load())
                placeObjects();
        }

        private void ChxSpellingValid_CheckedChanged(object sender, EventArgs e)
        {
            if (bolIgnoreChangeValidSpelling) return;

            // The tree reports whether the spelling could be set. On false, the checkbox is put
            // back to unchecked under the guard so the revert is not sent again, and the list is
            // redrawn either way.
            bool bolSpellingValid = classALLETO_BinaryTree.SpellingValid_Set(txtSpelling.Text, chxSpellingValid.Checked);

            bolIgnoreChangeValidSpelling = true;
            if (!bolSpellingValid)
                chxSpellingValid.Checked = false;
            bolIgnoreChangeValidSpelling = false;

            WordList_Set(txtSpelling.Text);
        }

        /// <summary>
        /// Twelve pairs covering upper- and lower-case A, E, I, O, U and Y, each plain letter
        /// followed by its acute form.
        /// </summary>
        private static string strAccentTransform = "AÁaáEÉeéIÍiíOÓoóUÚuúYÝyý";

        /// <summary>
        /// Rows that fit below the text box, computed once from the form height and cached until
        /// set again. A 600-pixel form with a text box bottom of 50 and height of 27 gives (600 -
        /// 50) / 27 = 20 rows. Setting it clears the above and below caches.
        /// </summary>
        private int WordList_NumVisible
        {
            get
            {
                if (_intWordList_NumVisible < 0)
                {
                    _intWordList_NumVisible = (this.Height - txtSpelling.Bottom) / txtSpelling.Height;
                }
                return _intWordList_NumVisible;
            }
            set
            {
                _intWordList_NumVisible = value;
                _intWordList_NumAbove = _intWordList_NumBelow = -1;
            }
        }
        private int _intWordList_NumVisible = -1;
        /// <summary>
        /// Rows shown above the selection: (20 - 1) / 2 = 9 when 20 rows fit. A value under zero
        /// means not yet computed.
        /// </summary>
        private int WordList_NumAbove
        {
            get
            {
                if (_intWordList_NumAbove < 0)
                {
                    _intWordList_NumAbove = (WordList_NumVisible - 1) / 2;
                }
                return _intWordList_NumAbove;
            }
        }
        private int _intWordList_NumAbove = -1;
        /// <summary>
        /// Rows below fill the rest, so above + below + 1 equals the visible count, here 10. If no
        /// row fits, above is 0 and below is -1, which is never cached and is recomputed on each
        /// read.
        /// </summary>
        private int WordList_NumBelow
        {
            get
            {
                if (_intWordList_NumBelow < 0)
                    _intWordList_NumBelow = WordList_NumVisible - 1 - WordList_NumAbove;

                return _intWordList_NumBelow;
            }
        }
        private int _intWordList_NumBelow = -1;


        /// <summary>
        /// Shared by every instance. fnt_Regular draws the text box and live rows, and
        /// fnt_StrikeOut draws removed rows.
        /// </summary>
        public static Font fnt_Regular = new Font("Mongolian baiti", 14, FontStyle.Regular);
        public static Font fnt_Bold = new Font("Mongolian baiti", 14, FontStyle.Bold);
        public static Font fnt_Italic = new Font("Mongolian baiti", 14, FontStyle.Italic);
        public static Font fnt_StrikeOut = new Font("Mongolian baiti", 14, FontStyle.Strikeout);

        /// <summary>
        /// A semaphore with a count of one, so only one wheel scroll runs at a time.
        /// </summary>
        System.Threading.Semaphore semMouseWheel = new System.Threading.Semaphore(1, 1);

        PictureBox pic = new PictureBox();
        SPContainer SPContainer = null;
        RichTextBox rtx = new RichTextBox();

        TextBox txtSpelling = new TextBox();

        CheckBox chxSpellingValid = new CheckBox();
        CheckBox chxShowDeletedWords = new CheckBox();
        CheckBox chxShowDeletedTypes = new CheckBox();

        System.Windows.Forms.Label lblWordInfo_Filename = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblWordInfo_Spelling = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblWordInfo_WordType = new System.Windows.Forms.Label();
        System.Windows.Forms.Label lblWordInfo_Valid = new System.Windows.Forms.Label();


        
        /// <summary>
        /// Last result from WordList_Get. Positions found in it are used to read labels from
        /// SPContainer.lstElements.
        /// </summary>
        List<classALLETO_BinaryTree.classTraversalResult> lstWordList = new List<classALLETO_BinaryTree.classTraversalResult>();


        
        






        




        /// <summary>
        /// Loads the RTF for the panel's entry into the viewer. The path is the source directory
        /// with HTML replaced by RTF, passed with the filename to getDirectory, followed by the
        /// filename and .rtf, so for DOG it ends in DOG.rtf. Nothing loads if the mapped path has
        /// no file.
        /// </summary>
        public void Panel_LoadRTF(ref panel_WordInfo pnlWord)
        {
            classALLETO_LLItem data = pnlWord.cData;
            string strFilename = data.Filename;
            string strFilepath_rtf = formRenneRa.getDirectory(formRenneRa.strDirectory_Source.Replace("HTML", "RTF"), strFilename) + strFilename + ".rtf";
            if (File.Exists(formRenneRa.IOMap(strFilepath_rtf))) rtx.LoadFile(strFilepath_rtf);
        }









        /// <summary>
        /// Set on first activation so that format loading and layout run only once.
        /// </summary>
        bool bolActivated = false;
        /// <summary>
        /// True while code changes chxSpellingValid, so its handler ignores that change.
        /// </summary>
        bool bolIgnoreChangeValidSpelling = false;

        /// <summary>
        /// Fixed when the type is first used, from the working directory at that moment.
        /// </summary>
        private static string strFormatFilename = Directory.GetCurrentDirectory() + @"\EagarthoirFoclora.format";
        private static char chrFormatDelimiter = '|';
        /// <summary>
        /// Writes width, height, left, top and the typed text joined by '|', for example
        /// 800|600|10|20|fáol, replacing the file each time.
        /// </summary>
        private void Format_Save()
        {
            string strFormat = Width.ToString() + chrFormatDelimiter.ToString() + Height.ToString() + chrFormatDelimiter.ToString() + Left.ToString() + chrFormatDelimiter.ToString() + Top.ToString() + chrFormatDelimiter.ToString() + txtSpelling.Text;

            File.WriteAllText(strFormatFilename, strFormat);
        }

        /// <summary>
        /// Applies a saved format and returns true. It returns false when the file is missing or a
        /// field is absent or not a number; fields applied before such an error stay applied. The
        /// typed text is the fifth field, and the list is rebuilt for it.
        /// </summary>
        private bool Format_Load()
        {
            if (File.Exists(formRenneRa.IOMap(strFormatFilename)))
            {
                string strFormat = File.ReadAllText(strFormatFilename);
                string[] formats = strFormat.Split(chrFormatDelimiter);
                try
                {
                    Width = Convert.ToInt32(formats[0]);
                    Height = Convert.ToInt32(formats[1]);
                    Left = Convert.ToInt32(formats[2]);
                    Top = Convert.ToInt32(formats[3]);

                    panel_WordInfo.bolIgnoreChanges = true;
                    txtSpelling.Text = formats[4];
                    WordList_Set(txtSpelling.Text);
                    panel_WordInfo.bolIgnoreChanges = false;

                    return true;
                }
                catch (Exception)
                { }
            }
            return false;
        }

        private void WordList_ScrollUp()
        {
            // The last word of the list before the typed word, the row just above the selected
            // word wherever it stands, becomes the new selection; at the first word there is none.
            int intAbove = lstWordList.FindLastIndex(data => String.Compare(data.Text, txtSpelling.Text) < 0);
            if (intAbove >= 0)
            {
                // The new selection is read from the drawn label at the same index, and an empty
                // label leaves the selection as it is.
                string strSelected_Old = ((SPObjects.Label)SPContainer.lstElements[intAbove].obj).Text;

                if (strSelected_Old.Length > 0)
                {
                    txtSpelling.Text = strSelected_Old;
                    WordList_Set(strSelected_Old);
                }
            }
        }

        private void WordList_ScrollDown()
        {
            // The first word of the list after the typed word, the row just below the selected
            // word, becomes the new selection; at the last word there is none.
            int intBelow = lstWordList.FindIndex(data => String.Compare(data.Text, txtSpelling.Text) > 0);
            if (intBelow >= 0)
            {
                string strSelected_Old = ((SPObjects.Label)SPContainer.lstElements[intBelow].obj).Text;
                if (strSelected_Old.Length > 0)
                {
                    txtSpelling.Text = strSelected_Old;
                    WordList_Set(strSelected_Old);
                }
            }
        }

        /// <summary>
        /// Lays out the form from the cached row counts and the current size, then rebuilds the
        /// list so it has rows for the new counts.
        /// </summary>
        private void placeObjects()
        {
            //  panel adjustments
            int dmRightMargin = 20;

            //  left hand list box
            pic.Location = new Point(txtSpelling.Left, txtSpelling.Bottom);
            // Leaves room for above + below + 2 rows of text-box height; with 9 and 10 that is 21
            // rows.
            pic.Size = new Size(200, txtSpelling.Height * (WordList_NumAbove + WordList_NumBelow + 2));
            pic.BackColor = Color.White;

            //  top elements
            chxShowDeletedWords.Width = txtSpelling.Width = pic.Width;
            chxShowDeletedWords.Location = new Point(0, 5);
            txtSpelling.Location = new Point(chxShowDeletedWords.Left, chxShowDeletedWords.Bottom);

            //  valid check box in text box
            chxSpellingValid.Size = new Size(13, 13);
            // Centres the 13-pixel checkbox vertically in the text box, with the same gap from its
            // right edge; a 27-pixel box gives an offset of 7.
            int intOffset = (txtSpelling.Height - chxSpellingValid.Height) / 2;
            chxSpellingValid.Location = new Point(txtSpelling.Width - chxSpellingValid.Width - intOffset, intOffset);

            //  right hand rich text box
            rtx.Size = new Size((this.Width - dmRightMargin - pic.Right) / 2, this.Height - rtx.Top - 45);
            rtx.Location = new Point(this.Width - rtx.Width - dmRightMargin, 0);


            //  Headers
            lblWordInfo_Valid.Top = lblWordInfo_WordType.Top = chxShowDeletedTypes.Bottom;
            lblWordInfo_Spelling.Top = lblWordInfo_Filename.Top = lblWordInfo_Valid.Top;

            for (int i = 0; i < panel_WordInfo.lstPanels_OnScreen.Count; i++)
            {
                panel_WordInfo pnlWordInfo = panel_WordInfo.lstPanels_OnScreen[i];

                // Panels already shown are restacked under the headers, each one panel height
                // lower than the last.
                pnlWordInfo.Location = new Point(pic.Right, pnlWordInfo.Height * i + lblWordInfo_Filename.Bottom);
                pnlWordInfo.Width = rtx.Width;
            }

            // Header labels line up over the matching controls of the first panel; with no panels
            // shown, they keep their last positions.
            if (panel_WordInfo.lstPanels_OnScreen.Count > 0)
            {
                panel_WordInfo pnlWordInfo = panel_WordInfo.lstPanels_OnScreen[0];
                lblWordInfo_Valid.Left = txtSpelling.Right + pnlWordInfo.chxValidWordInfo.Left;
                lblWordInfo_WordType.Left = txtSpelling.Right + pnlWordInfo.cmbWordType.Left;
                lblWordInfo_Spelling.Left = txtSpelling.Right + pnlWordInfo.lblWord.Left;
                lblWordInfo_Filename.Left = txtSpelling.Right + pnlWordInfo.lbtnFileName.Left;                
            }

            chxShowDeletedTypes.Location = new Point(txtSpelling.Right, chxShowDeletedWords.Top);
            chxShowDeletedTypes.Width = rtx.Left - chxShowDeletedTypes.Left;

            // Brought to front so the text box and its checkbox draw over the list area.
            txtSpelling.BringToFront();
            chxSpellingValid.BringToFront();

            WordList_Set(txtSpelling.Text);
        }
    }




    /// <summary>
    /// Shows one tree entry as a word label, a filename button, a word-type combo, a valid checkbox
    /// and a copy button. Instances are pooled: get reuses a hidden panel or builds a new one, and
    /// Clear hides all shown panels and returns them to the pool.
    /// </summary>
    public class panel_WordInfo : Panel
    {
        public static Font fnt_Regular = new Font("Mongolian baiti", 10, FontStyle.Regular);
        public static Font fnt_Bold = new Font("Mongolian baiti", 10, FontStyle.Bold);
        public static Font fnt_Italic = new Font("Mongolian baiti", 10, FontStyle.Italic);
        public static Font fnt_StrikeOut = new Font("Mongolian baiti", 10, FontStyle.Strikeout);

        public System.Windows.Forms.Label lblWord = new System.Windows.Forms.Label();
        public ComboBox cmbWordType = new ComboBox();
        public classLabelButton lbtnFileName = new classLabelButton();

        public CheckBox chxValidWordInfo = new CheckBox();
        public classLabelButton lbtnCopy = new classLabelButton();

        private classALLETO_LLItem _cData = null;

        /// <summary>
        /// Panels are only moved between these two lists, and they stay in the form's controls
        /// while hidden.
        /// </summary>
        public static List<panel_WordInfo> lstPanels_OnScreen = new List<panel_WordInfo>();
        private static List<panel_WordInfo> lstPanels_OffScreen = new List<panel_WordInfo>();

        /// <summary>
        /// Built only through get. The shared ignore flag is raised while the controls are filled,
        /// so setting SelectedIndex and Checked does not reach the form's handlers; it is lowered
        /// at the end.
        /// </summary>
        private panel_WordInfo(classALLETO_LLItem cData)
        {
            bolIgnoreChanges = true;

            Control[] ctls = new Control[] { lblWord, lbtnFileName, cmbWordType, chxValidWordInfo, lbtnCopy };
            //  lblWord = 0
            //  lbtnFileName = 1
            //  cmbWordType = 2
            //  chxValidWordInfo = 3
            //  lbtnCopy = 4

            int dmHeight = (this.Height = chxValidWordInfo.Height = lbtnCopy.Height = 20);
            // dmHeight is 20, also given to the panel, checkbox and copy button. Walking down from
            // index 3 sets the checkbox, combo, filename button and word label.
            for (int i = ctls.Length - 2; i >= 0; i--) ctls[i].Height = dmHeight;



            //  Panel Info
            BorderStyle = BorderStyle.FixedSingle;



            //  label for Word
            Controls.Add(lblWord);
            lblWord.Text = cData.Word;



            //  Word Type combo
            Controls.Add(cmbWordType);
            // Adds one item per word-type value from 0 up to _num, so an item's index equals the
            // enum value that cData casts back.
            for (int i = 0; i < (int)enuALLETO_WordType._num; i++)
            {
                cmbWordType.Items.Add(((enuALLETO_WordType)i).ToString());
            }

            cmbWordType.SelectedIndex = (byte)cData.eWordType;
            cmbWordType.Width = 120;
            cmbWordType.Tag = this;
            // The handlers live on the form and find this panel through Tag.
            cmbWordType.SelectedIndexChanged += formEagarthoirFoclora.instance.Panel_CmbWordType_SelectedIndexChanged;



            //  Root Word Filename label/button
            Controls.Add(lbtnFileName);
            lbtnFileName.Text = cData.Filename;
            lbtnFileName.Tag = this;
            lbtnFileName.Click += formEagarthoirFoclora.instance.Panel_lbtnFileName_Click;



            //  Word Valid checkbox
            Controls.Add(chxValidWordInfo);
            chxValidWordInfo.Text = "";
            chxValidWordInfo.Checked = cData.Valid;
            chxValidWordInfo.Size = new Size(15, 15);
            chxValidWordInfo.Tag = this;
            chxValidWordInfo.CheckedChanged += formEagarthoirFoclora.instance.Panel_chxValid_CheckChanged;

            //  Copy to Target button
            Controls.Add(lbtnCopy);
            lbtnCopy.Text = "Copy";
            lbtnCopy.Tag = this;
            lbtnCopy.AutoSize = true;
            lbtnCopy.Click += formEagarthoirFoclora.instance.Panel_lbtnCopy_Click;



            //  Load positions
            placeObjects();


            //  Recenter objects when resizing occurs
            SizeChanged += Panel_WordInfo_SizeChanged;

            bolIgnoreChanges = false;
        }

        private void Panel_WordInfo_SizeChanged(object sender, EventArgs e)
        {
            placeObjects();
        }

        /// <summary>
        /// Lays controls out from the right. The copy button sits at the right edge, then the
        /// checkbox and the combo follow with a margin between them, and the word label and
        /// filename button share the width left of the combo. For a 400-pixel panel with a 40-pixel
        /// button, the margin is (20 - 15) / 2 = 2: button at 360, checkbox at 343, combo at 221,
        /// and label and button 110 pixels each.
        /// </summary>
        private void placeObjects()
        {
            //  text margin width
            int dmMargin = (Height - chxValidWordInfo.Height) / 2;

            //  copy button
            lbtnCopy.Location = new Point(Width - lbtnCopy.Width, 0);

            //  valid checkbox
            chxValidWordInfo.Location = new Point(lbtnCopy.Left - dmMargin - chxValidWordInfo.Width, dmMargin);

            //  cmbWordType
            cmbWordType.Location = new Point(chxValidWordInfo.Left - cmbWordType.Width - dmMargin, 0);


            int dmWidth = cmbWordType.Left;

            //  lbtnFileName
            lbtnFileName.Width = lblWord.Width = dmWidth / 2;

            lblWord.Location = new Point(0, 0);
            lbtnFileName.Location = new Point(lblWord.Right, lblWord.Top);
        }


        



        /// <summary>
        /// Read from the controls on every get, so callers always see what is on screen; the held
        /// item is created on first read and then reused. The setter pushes an item into the
        /// controls under the ignore flag and strikes the text out when the entry is not valid.
        /// </summary>
        public classALLETO_LLItem cData
        {
            get
            {
                if (_cData == null) _cData = new classALLETO_LLItem();

                _cData.eWordType = (enuALLETO_WordType)cmbWordType.SelectedIndex;
                _cData.Filename = lbtnFileName.Text;
                _cData.Valid = chxValidWordInfo.Checked;
                _cData.Word = lblWord.Text;

                return _cData;
            }
            set
            {
                bolIgnoreChanges = true;

                _cData = value;

                cmbWordType.SelectedIndex = (byte)value.eWordType;
                lbtnFileName.Text = value.Filename;
                chxValidWordInfo.Checked = value.Valid;
                lblWord.Text = value.Word;

                lblWord.Font = lbtnFileName.Font = cmbWordType.Font = value.Valid ? fnt_Regular : fnt_StrikeOut;

                bolIgnoreChanges = false;
            }
        }

        /// <summary>
        /// Hides every shown panel and moves it to the pool, leaving lstPanels_OnScreen empty.
        /// </summary>
        public static void Clear()
        {
            while (lstPanels_OnScreen.Count > 0)
            {
                panel_WordInfo pnlWord = lstPanels_OnScreen[0];

                pnlWord.Hide();
                lstPanels_OnScreen.Remove(pnlWord);
                lstPanels_OffScreen.Add(pnlWord);
            }
        }

        /// <summary>
        /// Takes the first pooled panel, resets it and loads cData, or builds a new one; either way
        /// the panel ends up in lstPanels_OnScreen.
        /// </summary>
        public static panel_WordInfo get(classALLETO_LLItem cData)
        {
            if (lstPanels_OffScreen.Count > 0)
            {
                panel_WordInfo pnlWord = lstPanels_OffScreen[0];

                lstPanels_OffScreen.Remove(pnlWord);
                lstPanels_OnScreen.Add(pnlWord);

                pnlWord.Reset();
                pnlWord.cData = cData;

                return pnlWord;
            }

            panel_WordInfo pnlNew = new panel_WordInfo(cData);

            lstPanels_OnScreen.Add(pnlNew);

            return pnlNew;
        }

        /// <summary>
        /// Puts the controls back to defaults under the ignore flag before new data is loaded.
        /// </summary>
        public void Reset()
        {
            bolIgnoreChanges = true;

            cmbWordType.SelectedIndex = 0;
            lbtnFileName.Text = "A";
            chxValidWordInfo.Checked = false;

            bolIgnoreChanges = false;
        }

        /// <summary>
        /// Static, so one flag covers every panel and the form's panel handlers. It starts true,
        /// and the constructor, Reset and the cData setter each leave it false when they finish.
        /// </summary>
        public static bool bolIgnoreChanges = true;
    }
}
