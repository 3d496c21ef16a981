/*
 * Builds rich text piece by piece. Each appended piece is written to an internal RichTextBox and
 * recorded in a list with its start position, font, colours, character offset, alignment and
 * indents. Display rebuilds any RichTextBox from that list in two passes: it writes all the text,
 * then selects each recorded range to apply its formatting. SaveToFile runs Display on the
 * internal box and saves it. The list and the internal box's text must stay in step, because each
 * start index is the box's text length at the moment its piece was appended.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ObdeRen
{
    public class classRTX
    {
        public List<classRTX_FontInfo> lstRTXFonts = new List<classRTX_FontInfo>();
        public RichTextBox _rtx = new RichTextBox();

        /// <summary>
        /// Empties the list and the box together, so start indices recorded afterwards begin again
        /// at 0.
        /// </summary>
        public virtual void clear()
        {
            lstRTXFonts.Clear();
            _rtx.Text = "";
        }

        public virtual void AppendText(classRTX_FontInfo cRTXFont)
        {
            // The start index is the box's length before appending, so pieces follow one another:
            // appending "Hi" then "there" records start 0, length 2, then start 2, length 5.
            cRTXFont.intStartIndex = _rtx.Text.Length;
            _rtx.AppendText(cRTXFont.strText);
            lstRTXFonts.Add(cRTXFont);
        }

        public virtual void AppendText(string strText, Font fnt, Color clrFore)
        {
            classRTX_FontInfo cRTXFI = new classRTX_FontInfo(strText, fnt, clrFore);
            cRTXFI.intStartIndex = _rtx.Text.Length;
            _rtx.AppendText(strText);
            lstRTXFonts.Add(cRTXFI);
        }

        public class classRTX_FontInfo
        {
            public int intStartIndex;
            public string strText
            {
                get
                {
                    return _strText;
                }
                set
                {
                    // The length is cached on every set so Display can select the range directly;
                    // assigning null throws here when Length is read.
                    _strText = value;
                    _intLength = _strText.Length;
                }
            }
            public int intLength
            {
                get
                {
                    return _intLength;
                }
            }
            public Font fnt = new Font("ms sans-serif", 8, FontStyle.Regular);
            public Color clrFore = Color.Black;
            public Color clrBack = Color.White;
            public int SelectionCharOffset = 0;
            public HorizontalAlignment eHorizontalAlignment = HorizontalAlignment.Left;
            public object Tag = null;
            /// <summary>
            /// With -1, Display leaves the hanging indent unchanged; only values of 0 or more are
            /// applied.
            /// </summary>
            public int intIndent = -1;
            public int intIndent_Right = 20;

            private string _strText = "";
            private int _intLength = 0;

            public classRTX_FontInfo()
            {
            }

            public classRTX_FontInfo(string _strText)
            {
                this.strText = _strText;
            }

            public classRTX_FontInfo(string _strText, Font _fnt)
            {
                this.strText = _strText;
                this.fnt = _fnt;
            }

            public classRTX_FontInfo(string _strText, Font _fnt, Color _clrFore)
            {
                this.strText = _strText;
                this.fnt = _fnt;
                this.clrFore = _clrFore;
            }

            public classRTX_FontInfo(string _strText, Font _fnt, Color _clrFore, Color _clrBack)
            {
                this.strText = _strText;
                this.fnt = _fnt;
                this.clrFore = _clrFore;
                this.clrBack = _clrBack;
            }

            public classRTX_FontInfo(string _strText, Font _fnt, Color _clrFore, Color _clrBack, int intCharOffset)
            {
                this.strText = _strText;
                this.fnt = _fnt;
                this.clrFore = _clrFore;
                this.clrBack = _clrBack;
                this.SelectionCharOffset = intCharOffset;
            }

            public classRTX_FontInfo Copy()
            {
                // The start index is not copied, so the copy keeps 0 until AppendText sets it; the
                // Font and Tag objects are shared with the original, not duplicated.
                classRTX_FontInfo cRTXFI = new classRTX_FontInfo();
                cRTXFI.clrBack = this.clrBack;
                cRTXFI.clrFore = this.clrFore;
                cRTXFI.fnt = this.fnt;
                cRTXFI.strText = this.strText;
                cRTXFI.intIndent = this.intIndent;
                cRTXFI.intIndent_Right = this.intIndent_Right;
                cRTXFI.eHorizontalAlignment = this.eHorizontalAlignment;
                cRTXFI.SelectionCharOffset = this.SelectionCharOffset;
                cRTXFI.Tag = Tag;
                return cRTXFI;
            }
        }//end class RTX_FontInfo

        public virtual void Display(ref RichTextBox rtx)
        {
            // All text is written first and formatted in a second pass, because the recorded start
            // indices refer to the complete concatenated text.
            rtx.Text = "";
            for (int i = 0; i < lstRTXFonts.Count; i++)
            {
                rtx.AppendText(lstRTXFonts[i].strText);
                rtx.Refresh();
            }
            for (int j = 0; j < lstRTXFonts.Count; j++)
            {
                classRTX_FontInfo info = lstRTXFonts[j];
                // The selection covers exactly one piece's characters, so its font, colours and
                // paragraph settings apply to that piece.
                rtx.Select(info.intStartIndex, info.intLength);
                rtx.SelectionFont = info.fnt;
                rtx.SelectionColor = info.clrFore;
                rtx.SelectionBackColor = info.clrBack;

                if (info.intIndent >= 0) rtx.SelectionHangingIndent = info.intIndent;
                if (info.intIndent_Right >= 0) rtx.SelectionRightIndent = info.intIndent_Right;
                rtx.SelectionAlignment = info.eHorizontalAlignment;
                rtx.Refresh();
            }
            // Five line breaks end the displayed text; SaveToFile deletes them from the internal
            // box after saving.
            rtx.AppendText("\r\n\r\n\r\n\r\n\r\n");
            rtx.Refresh();
        }

        public void SaveToFile(string strFilename)
        {
            // Rebuilds _rtx from the list before writing it out as rich text, then takes off the
            // blank lines Display adds, so pieces appended later start where the text ends.
            int intLength = _rtx.TextLength;
            Display(ref _rtx);
            _rtx.SaveFile(strFilename);
            _rtx.Select(intLength, _rtx.TextLength - intLength);
            _rtx.SelectedText = "";
        }

    }//end class classRTX
} //end namespace ObdeRen
