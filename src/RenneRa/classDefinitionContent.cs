/*
 * Collects formatted text pieces, writes them into rich text boxes, keeps tips, checks word
 * entries and shows a feedback window. classRTX_Writer records each appended piece with its start
 * index in lstRTXFonts. While the content-formatting toggle is on, it also records a copy tagged
 * with its content type in lstRTXFonts_Label. Display first writes all text and then formats it by
 * selection. classTip keeps visible-text/pop-up-text pairs in two binary search trees plus a list
 * that Load and Save carry to and from TipList.txt. classALLETO_AppendWordInfo resolves its word
 * type through those trees and judges whether an entry looks suspicious.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;


namespace RenneRa
{
    /// <summary>
    /// Pairs a start index and content type with font info looked up by both the text and the type;
    /// Text reads strText from that font info, not the constructor argument, and gives an empty
    /// string while cRTXFontInfo is null.
    /// </summary>
    public class classDefinitionContent
    {
        public string Text
        {
            get
            {
                if (cRTXFontInfo != null)
                {
                    return cRTXFontInfo.strText;
                }
                else
                    return "";
            }

        }
        public ObdeRen.classRTX.classRTX_FontInfo cRTXFontInfo = null;
        public int intStartIndex = 0;
        public enuDefinitionContentType eDefConType = enuDefinitionContentType._num;
        public bool NL_Override = false;

        public classDefinitionContent(int intIndex,string strText, enuDefinitionContentType _eDefConType)
        {
            eDefConType = _eDefConType;
            intStartIndex = intIndex;
            cRTXFontInfo = classFontDefinitions.get(strText,_eDefConType);
        }

    }


    /// <summary>
    /// Writes pieces into its own box _rtx and keeps them in lstRTXFonts, with labelled copies in
    /// lstRTXFonts_Label for the second box rtx_Labels.
    /// </summary>
    public class classRTX_Writer : ObdeRen.classRTX
    {
        public List<ObdeRen.classRTX.classRTX_FontInfo> lstRTXFonts_Label = new List<ObdeRen.classRTX.classRTX_FontInfo>();

        public override void AppendText(ObdeRen.classRTX.classRTX_FontInfo cRTXFont)
        {
            // The start index is the box's length before the append, so it marks where this piece
            // begins; if the box holds "ab", the new piece starts at 2.
            cRTXFont.intStartIndex = _rtx.Text.Length;
            _rtx.AppendText(cRTXFont.strText);
            lstRTXFonts.Add(cRTXFont);
            // Copies are made only while the toggle is on, so pieces appended while it is off
            // never reach the label box.
            if (formRenneRa.instance.lbtnShow_ContentFormatting.Toggled)
                RTXFonts_LabelsCopy(ref cRTXFont);
        }

        public override void AppendText(string strText, Font fnt, Color clrFore)
        {
            // Same bookkeeping as the overload above, for a piece built here from text, font and
            // colour.
            ObdeRen.classRTX.classRTX_FontInfo info = new ObdeRen.classRTX.classRTX_FontInfo(strText, fnt, clrFore);
            info.intStartIndex = _rtx.Text.Length;
           _rtx.AppendText(strText);
            lstRTXFonts.Add(info);
            if (formRenneRa.instance.lbtnShow_ContentFormatting.Toggled)
                RTXFonts_LabelsCopy(ref info);
        }

        /// <summary>
        /// The copy shows its content type in brackets, so "to" tagged punctuation becomes
        /// "to[punctuation]"; Tag must hold an enuDefinitionContentType or the cast throws.
        /// </summary>
        private void RTXFonts_LabelsCopy(ref ObdeRen.classRTX.classRTX_FontInfo cRTXFont)
        {
            ObdeRen.classRTX.classRTX_FontInfo infLabel = cRTXFont.Copy();
            enuDefinitionContentType eDefCT = (enuDefinitionContentType)cRTXFont.Tag;
            infLabel.strText = infLabel.strText + "[" + eDefCT.ToString() + "]";

            lstRTXFonts_Label.Add(infLabel);
        }
        public override void Display(ref System.Windows.Forms.RichTextBox rtx)
        {
            // All text is written first and formatted afterwards. The stored indexes line up
            // because each was taken from _rtx's length at append time, and this loop rewrites the
            // same texts in the same order into an emptied box; clear empties _rtx together with
            // the lists.
            rtx.Text = "";
            for (int i = 0; i < lstRTXFonts.Count; i++)
            {
                rtx.AppendText(lstRTXFonts[i].strText);
                rtx.Refresh();
            }
            for (int i = 0; i < lstRTXFonts.Count; i++)
            {
                ObdeRen.classRTX.classRTX_FontInfo cRTXFont = lstRTXFonts[i];
                rtx.Select(cRTXFont.intStartIndex, cRTXFont.intLength);
                rtx.SelectionFont = cRTXFont.fnt;
                rtx.SelectionColor = cRTXFont.clrFore;
                rtx.SelectionBackColor = cRTXFont.clrBack;
                rtx.SelectionCharOffset = cRTXFont.SelectionCharOffset;
                enuDefinitionContentType eDefCT = (enuDefinitionContentType)cRTXFont.Tag;
                // Punctuation after the first piece leaves the paragraph indents as the word
                // before it set them, and takes that word's alignment below. Negative indents are
                // never applied here.
                if (i > 0 && eDefCT == enuDefinitionContentType.punctuation)
                {
                }
                else
                {
                    if(cRTXFont.intIndent >=0) rtx.SelectionIndent = cRTXFont.intIndent;
                    if (cRTXFont.intIndent_Right >=0) rtx.SelectionRightIndent = cRTXFont.intIndent_Right;
                }
                if (eDefCT == enuDefinitionContentType.punctuation && i > 0)
                    rtx.SelectionAlignment = lstRTXFonts[i - 1].eHorizontalAlignment;
                else
                    rtx.SelectionAlignment = cRTXFont.eHorizontalAlignment;
            }
            // The line breaks are appended after the formatting loop, so no stored index covers
            // them.
            rtx.AppendText("\r\n\r\n\r\n\r\n\r\n");
            rtx.Refresh();
            if (formRenneRa.instance.lbtnShow_ContentFormatting.Toggled)
                Display_Labels();
        }

        private void Display_Labels()
        {
            // The label box is rebuilt from scratch on every Display while the toggle is on.
            System.Windows.Forms.RichTextBox rtx = formRenneRa.instance.rtx_Labels;
            rtx.Text = "";

            for (int i = 0; i < lstRTXFonts_Label.Count; i++)
            {
                // Copies still carry the start index of the original in _rtx, and each label is
                // longer by its bracket suffix, so the index is recomputed here. For example, "a"
                // and "b" of type word become "a[word]" at 0 and "b[word]" at 7.
                lstRTXFonts_Label[i].intStartIndex = rtx.Text.Length;
                rtx.AppendText(lstRTXFonts_Label[i].strText);
                rtx.Refresh();
            }
            for (int i = 0; i < lstRTXFonts_Label.Count; i++)
            {
                ObdeRen.classRTX.classRTX_FontInfo cRTXFont = lstRTXFonts_Label[i];
                rtx.Select(cRTXFont.intStartIndex, cRTXFont.intLength);
                rtx.SelectionFont = cRTXFont.fnt;
                rtx.SelectionColor = cRTXFont.clrFore;
                rtx.SelectionBackColor = cRTXFont.clrBack;
                enuDefinitionContentType eDefCT = (enuDefinitionContentType)cRTXFont.Tag;
                if (i > 0 && eDefCT == enuDefinitionContentType.punctuation)
                {
                    // Unlike Display, label indents are applied even when negative, and
                    // punctuation copies them from the previous label; a negative right indent,
                    // which the box refuses, leaves it unchanged as in Display.
                    rtx.SelectionIndent = lstRTXFonts_Label[i - 1].intIndent;
                    if (lstRTXFonts_Label[i - 1].intIndent_Right >= 0) rtx.SelectionRightIndent = lstRTXFonts_Label[i - 1].intIndent_Right;
                }
                else
                {
                    rtx.SelectionIndent = cRTXFont.intIndent;
                    if (cRTXFont.intIndent_Right >= 0) rtx.SelectionRightIndent = cRTXFont.intIndent_Right;
                }
                if (eDefCT == enuDefinitionContentType.punctuation && i > 0)
                    rtx.SelectionAlignment = lstRTXFonts_Label[i - 1].eHorizontalAlignment;
                else
                    rtx.SelectionAlignment = cRTXFont.eHorizontalAlignment;
            }
            rtx.AppendText("\r\n\r\n\r\n\r\n\r\n");
            rtx.Refresh();
        }
        /// <summary>
        /// Empties both lists and _rtx, but not rtx_Labels or any box passed to Display; those keep
        /// their text until the next Display.
        /// </summary>
        public override void clear()
        {
            lstRTXFonts.Clear();
            lstRTXFonts_Label.Clear();
            _rtx.Text = "";
        }
    }

    /// <summary>
    /// Each tip is one node in two unbalanced binary search trees: one keyed by pop-up text through
    /// Left/Right, one keyed by visible text through Left_Visible/Right_Visible. lstTips keeps
    /// insertion order for Save.
    /// </summary>
    public class classTip
    {
        public string PopUpText = "";
        public string VisibleText = "";
        private classTip Left = null;
        private classTip Right = null;
        private classTip Left_Visible = null;
        private classTip Right_Visible = null;
        static string Tip_ListFilename = System.IO.Directory.GetCurrentDirectory() +"\\TipList.txt";
        static public List<classTip> lstTips = new List<classTip>();
        public const string strPopUpText_Start = "<span title=\"";
        static char chrDelimiter_Tip = '\n';
        static char chrDelimiter_Field = '|';
        static classTip BT_PopUpKey_Root = null;
        static classTip BT_VisibleKey_Root = null;

        static public string Search_PopUpKey(string strPopUpText)
        {
            // Walks the pop-up tree with the same string.Compare used for insertion, so the search
            // follows the path the insert took. It returns the stored pop-up text, or an empty
            // string when nothing matches or no tips are loaded.
            classTip cTip = BT_PopUpKey_Root;
            while (cTip != null)
            {
                int int_strCompare = string.Compare(strPopUpText, cTip.PopUpText);

                if (int_strCompare > 0)
                    cTip = cTip.Right;
                else if (int_strCompare < 0)
                    cTip = cTip.Left;
                else
                    return cTip.PopUpText;
            }
            return "";
        }
        static public string Search_VisibleKey(string strVisibleText)
        {
            // Maps a visible text to its tip's pop-up text by walking the visible tree; an empty
            // string means no match. classALLETO_AppendWordInfo uses this to translate word types.
            classTip cTip = BT_VisibleKey_Root;
            while (cTip != null)
            {
                int int_strCompare = string.Compare(strVisibleText, cTip.VisibleText);

                if (int_strCompare > 0)
                    cTip = cTip.Right_Visible;
                else if (int_strCompare < 0)
                    cTip = cTip.Left_Visible;
                else
                    return cTip.PopUpText;
            }
            return "";
        }

        static public classTip Get(string strTip)
        {
            // Parses a span such as <span title="noun" class="alleto tip">n.</span>. The visible
            // text is what remains after markup removal; the pop-up text is the rest after the
            // title prefix, minus the class attribute, the visible text, the end tag and one
            // closing quote.
            string strVisibleText = StringLibrary.classStringLibrary.HTML_RemoveMarkUpLanguage(strTip);
            string strToolTip = strTip.Substring(strPopUpText_Start.Length);
            // Worked case: after the prefix, noun" class="alleto tip">n.</span> has 34 characters.
            // 34 - 20 - 2 - 7 - 1 = 4 gives "noun". The cut is right only for exactly this shape
            // and when the stripped text matches what stands between the tags.
            strToolTip = strToolTip.Substring(0, strToolTip.Length - " class=\"alleto tip\">".Length - strVisibleText.Length - "</span>".Length - 1);
            // Creating the tip also links it into both trees and the list as a side effect.
            return new classTip(strVisibleText, strToolTip);
        }
        /// <summary>
        /// The parameters shadow the fields, so both are trimmed before being stored; keys in both
        /// trees are therefore the trimmed texts.
        /// </summary>
        private classTip(string VisibleText, string PopUpText)
        {
            PopUpText = PopUpText.Trim();
            VisibleText = VisibleText.Trim();
            this.PopUpText = PopUpText;
            this.VisibleText = VisibleText;

            // Left/Right link the pop-up text tree and Left_Visible/Right_Visible the visible text
            // tree.
            //build the binary tree of pop-up text
            if (BT_PopUpKey_Root == null)
            {
                BT_PopUpKey_Root = this;
                // lstTips lists a tip once, when the first of the two trees takes it.
                lstTips.Add(this);
            }
            else
            {
                // An equal pop-up key stops the walk without linking, so a duplicate is left out
                // of this tree.
                classTip cTip_CompareTo = BT_PopUpKey_Root;
                while (true)
                {
                    int intStrCompare = string.Compare(this.PopUpText, cTip_CompareTo.PopUpText);
                    if (intStrCompare > 0)
                    {
                        if (cTip_CompareTo.Right == null)
                        {
                            cTip_CompareTo.Right = this;
                            lstTips.Add(this);
                            break;
                        }
                        else
                            cTip_CompareTo = cTip_CompareTo.Right;
                    }
                    else if (intStrCompare < 0)
                    {
                        if (cTip_CompareTo.Left == null)
                        {
                            cTip_CompareTo.Left = this;
                            lstTips.Add(this);
                            break;
                        }
                        else
                            cTip_CompareTo = cTip_CompareTo.Left;
                    }
                    else
                        break;
                }
            }

            //build the binary tree of visible text
            if (BT_VisibleKey_Root == null)
            {
                BT_VisibleKey_Root = this;
                if (!lstTips.Contains(this)) lstTips.Add(this);
            }
            else
            {
                    // A tip whose two keys both match existing tips joins neither tree nor
                    // lstTips. One new in either key still gets listed, once.
                    classTip cTip_CompareTo = BT_VisibleKey_Root;
                    while (true)
                    {
                        int intStrCompare = string.Compare(this.VisibleText, cTip_CompareTo.VisibleText);
                        if (intStrCompare > 0)
                        {
                            if (cTip_CompareTo.Right_Visible == null)
                            {
                                cTip_CompareTo.Right_Visible = this;
                                if (!lstTips.Contains(this)) lstTips.Add(this);
                                break;
                            }
                            else
                                cTip_CompareTo = cTip_CompareTo.Right_Visible;
                        }
                        else if (intStrCompare < 0)
                        {
                            if (cTip_CompareTo.Left_Visible == null)
                            {
                                cTip_CompareTo.Left_Visible = this;
                                if (!lstTips.Contains(this)) lstTips.Add(this);
                                break;
                            }
                            else
                                cTip_CompareTo = cTip_CompareTo.Left_Visible;
                        }
                        else
                            break;
                }
            }
        }

        static public bool IsATip(string strHTML)
        {
            // Needs the title prefix at the very start and text beyond it. The span's inner part,
            // as returned by GetNext, must contain the alleto tip class.
            if (strHTML.Length > strPopUpText_Start.Length)
            {
                if (string.Compare(strHTML.Substring(0, strPopUpText_Start.Length), strPopUpText_Start) == 0)
                {
                    string strVisibleText = RenneRa.formRenneRa.GetNext(strHTML, strPopUpText_Start, RenneRa.formRenneRa.strEnd_Span);
                    if (strVisibleText.Length > 0)
                        return strVisibleText.Contains("class=\"alleto tip\">");
                    else
                        formRenneRa.ThisShouldNotHappen();
                }
            }
            return false;
        }

        static public void Load()
        {
            // The list and both trees start again from the file.
            lstTips.Clear();
            // Without the reset, reloading would link the file's tips under the old roots and list
            // them again.
            BT_PopUpKey_Root = BT_VisibleKey_Root = null;
            if (System.IO.File.Exists(formRenneRa.IOMap(Tip_ListFilename)))
            {
                // The file holds one tip per '\n'-separated line as visible|pop-up. A trailing
                // '\r' from CRLF lines is removed by the constructor's Trim.
                string strTips = System.IO.File.ReadAllText(Tip_ListFilename);
                string[] strLines = strTips.Split(chrDelimiter_Tip);
                foreach (string strLine in strLines)
                {
                    if (strLine.Length > 0)
                    {
                        string[] strField = strLine.Split(chrDelimiter_Field);
                        // A line with any other field count, for example a visible text containing
                        // '|', is reported and skipped.
                        if (strField.Length == 2)
                            new classTip(strField[0], strField[1]);
                        else
                            formRenneRa.ThisShouldNotHappen();
                    }
                }
            }
        }
        static public void Save()
        {
            // Writes in lstTips order and in Load's format. Reloading then inserts in the same
            // order and rebuilds the same tree shapes, since any tip rejected as a duplicate
            // follows the one that blocked it.
            string strTips = "";
            foreach (classTip cTip in lstTips)
            {
                strTips += cTip.VisibleText;
                strTips += chrDelimiter_Field.ToString();
                strTips += cTip.PopUpText;
                strTips += chrDelimiter_Tip.ToString();
            }
            System.IO.File.WriteAllText(Tip_ListFilename, strTips);
        }
    }
    /// <summary>
    /// One word entry: a spelling, a word type shown as visible tip text, a head word and a
    /// bracket. With a null or empty spelling the constructor returns early, leaving every field at
    /// its default, so eWordType stays _num.
    /// </summary>
    public class classALLETO_AppendWordInfo
    {
        public string strSpelling { get { 
                return _strSpelling;
            }
            set { 
                _strSpelling = value;
            } 
        }
        public string _strSpelling = "";
        public string strWordType = "";
        public string strHeadWord = "";
        public string strBracket = "";
        public enuALLETO_WordType eWordType = enuALLETO_WordType._num;
        public bool AboveSuspicion = false;
        public static string strValidChar = "AÁaáBbCcDdEÉeéDdFfGgHhIÍiííJjKkLlMmNnOÓoóPpQqRrSsTtUÚuúVvWwXxYÝyýZz";

        public classALLETO_AppendWordInfo(string strSpelling, string strWordType, string strHeadWord, string strBracket)
        {
            if (strSpelling == null || strSpelling.Length == 0)
                return;
            this.strSpelling = strSpelling;
            this.strWordType = strWordType;
            string strALLETO_WT = classTip.Search_VisibleKey(strWordType);
            // The word type text is first mapped to its pop-up text through the visible-key tree
            // and only then to the enum. A word type missing from the tips gives an empty string
            // to eWordType_FromString.
            eWordType = formRenneRa.eWordType_FromString(strALLETO_WT);
            this.strHeadWord = strHeadWord;
            this.strBracket = strBracket;
        }
        public bool Suspicious
        {
            // Checks run in order. An entry set AboveSuspicion is never suspicious. One whose type
            // resolves to InvalidEntry or _num always is. One whose spelling equals the head word,
            // after '|' becomes '-' and both are trimmed, is not. Otherwise any character outside
            // strValidChar makes it suspicious.
            get
            {
                if (AboveSuspicion)
                    return false;

                string strALLETO_WT = classTip.Search_VisibleKey(strWordType);
                enuALLETO_WordType _eWordType_ = formRenneRa.eWordType_FromString(strALLETO_WT);
                bool Suspect = (_eWordType_ == enuALLETO_WordType.InvalidEntry || _eWordType_ == enuALLETO_WordType._num);
                if (Suspect)
                    return Suspect;
                string strHeadWord_ = strHeadWord.Replace('|', '-');
                if (string.Compare(strSpelling.Trim(), strHeadWord_.Trim()) == 0)
                    return false;
                // Example: spelling "ab-c" with head word "ab|c" matched above and returned false.
                // Spelling "abc" with the same head word reaches this line, and its '|' is not a
                // valid character, so the result is true. Underscores are dropped first so the
                // enum name can pass.
                string str_Test = (strSpelling + _eWordType_.ToString() + strHeadWord).Replace("_", "");
                foreach (char chrTest in str_Test)
                {
                    if (!strValidChar.Contains(chrTest))
                        return true;
                }
                // Suspect is false here, so an entry that passes every character is not
                // suspicious.
                return Suspect;
            }
        }
        public classALLETO_AppendWordInfo Copy()
        {
            // Going through the constructor recomputes eWordType from the current tips and leaves
            // AboveSuspicion false on the copy.
            return new classALLETO_AppendWordInfo(strSpelling, strWordType, strHeadWord, strBracket);
        }
    }

    /// <summary>
    /// A progress window showing the latest messages in a list and a growing row of dots. The
    /// constructor stores the new form in the static instance and a new list box in the static lbx,
    /// so the last form created replaces both.
    /// </summary>
    public class formFeedback : System.Windows.Forms.Form
    {
        public static formFeedback instance;
        public static ListBox lbx;
        private System.Windows.Forms.Label lblAnimation = new Label();
        private string strAnimation = "";
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public formFeedback()
        {
            instance = this;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            TopMost = false;
            this.BackColor = Color.White;
            Icon = RenneRa.Properties.Resources.RenneRa;
            this.Text = "HTML to RTF";
            this.Controls.Add(lblAnimation);
            lblAnimation.Font = new Font("sans serif", 12);
            lblAnimation.AutoSize = true;
            
            // This position is temporary: the Size assignment at the end raises SizeChanged, whose
            // handler moves the label to (5,5).
            lblAnimation.Location = new Point(10, 25);
            lbx = new ListBox();
            this.Controls.Add(lbx);
            lbx.Size = new Size(250, 600);
            lbx.Location = new Point(15, 25);
            this.Font = new Font("new courier", 12);


            this.SizeChanged += FormFeedback_SizeChanged;
            this.VisibleChanged += FormFeedback_VisibleChanged;
            this.Disposed += FormFeedback_Disposed;
            // The handler is attached before this assignment, so changing from the designer's
            // client size fires it once here.
            Size = new Size(900, 500);
        }


        /// <summary>
        /// Closing the window asks whether to cancel the background conversion; answering No sends
        /// progress code 3 instead while it runs (a finished worker takes no progress). This
        /// requires the worker to allow cancellation and progress reporting.
        /// </summary>
        private void FormFeedback_Disposed(object sender, EventArgs e)
        {
            // Disposed fires after the window has already gone, so either answer only affects the
            // background worker.
            if(System.Windows.Forms.MessageBox.Show("Quit?", "Quit?", MessageBoxButtons.YesNo)== DialogResult.Yes)
                formRenneRa.instance.bckALLETO.CancelAsync();
            else if (formRenneRa.instance.bckALLETO.IsBusy)
                formRenneRa.instance.bckALLETO.ReportProgress(3);
        }

        private void FormFeedback_SizeChanged(object sender, EventArgs e)
        {
            lblAnimation.Location = new System.Drawing.Point(5, 5);
        }

        private void FormFeedback_VisibleChanged(object sender, EventArgs e)
        {

        }

        public void Animate()
        {
            // Shows 1 to 16 dots; the 17th call resets the text to empty, so the count starts
            // over.
            strAnimation += ".";
            if (strAnimation.Length > 16)
                strAnimation = "";
            lblAnimation.Text = strAnimation;
            // Refresh repaints at once instead of waiting for the message loop.
            this.Refresh();
        }
        public string Heading
        {
            get
            {
                return this.Text;
            }

            set
            {
                this.Text = value;
            }
        }
        public void Message(string strMessage)
        {
            // The list keeps at most 16 entries: adding a 17th removes the oldest.
            lbx.Items.Add(strMessage);
            if (lbx.Items.Count > 16)
                lbx.Items.Remove(lbx.Items[0]);
            lbx.Refresh();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formFeedback));
            this.SuspendLayout();
            // 
            // formFeedback
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(452, 88);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "formFeedback";
            this.Text = "formFeedback";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
