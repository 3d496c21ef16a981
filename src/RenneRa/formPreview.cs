/*
 * Shows a borderless, always-on-top popup that previews one entry's text with search words in
 * bold, and defines small record and state types used elsewhere. classEnglishFileContent reads an
 * entry file of quoted fields into a heading and a definition. ShowFileContent then fills the
 * popup with that text, underlines the heading, and bolds whole-word matches found in a
 * lowercased, deaccented copy. It finally sizes the popup to its text and places it near the
 * mouse, inside the screen's working area. The popup hides itself when the mouse leaves the text
 * box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using System.Threading;

namespace RenneRa
{
    public class formPreview:Form
    {
        /// <summary>
        /// Each constructor call overwrites this, so it holds the most recently created popup.
        /// </summary>
        public static formPreview instance;
        public RichTextBox rtx_Preview = new RichTextBox();
        public formPreview() {
            instance = this;
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Controls.Add(rtx_Preview);
            this.TopMost = true;
            rtx_Preview.Multiline = true;
            rtx_Preview.BackColor = System.Drawing.Color.Bisque;
            rtx_Preview.Dock = DockStyle.Fill;
            rtx_Preview.KeyDown += new KeyEventHandler(Rtx_Preview_KeyDown);
            rtx_Preview.MouseLeave += new EventHandler(rtx_Preview_MouseLeave);
            this.Size = new System.Drawing.Size(300, 300);
        }

        /// <summary>
        /// Escape hides the search results form, not this popup; the popup itself hides only on
        /// mouse leave.
        /// </summary>
        private void Rtx_Preview_KeyDown(object sender, KeyEventArgs e) {
            switch (e.KeyData) {
                case Keys.Escape:
                    formBinSearchResults.instance.Hide();
                    break;
            }
        }

        private void rtx_Preview_MouseLeave(object sender, EventArgs e) {
            this.Hide();
        }

        /// <summary>
        /// Does nothing when cFileContent is null. The words are searched for as given in
        /// lowercased, deaccented text, so a word matches only if it is already lowercase and
        /// unaccented.
        /// </summary>
        public void ShowFileContent(ref classEnglishFileContent cFileContent,ref List<string> strWords) {

            if (cFileContent != null) {
                // A hidden RichTextBox holds the search copy so its Text has the same line breaks
                // as rtx_Preview's. That keeps match offsets valid for Select.
                RichTextBox ToSearch = new RichTextBox();
                // A missing file leaves the heading null and a file with no "end of list" the
                // definition; both show as empty.
                string strHeading = cFileContent.Heading ?? "";
                rtx_Preview.Text = cFileContent.Heading + "\r\n"+ cFileContent.alt_Heading +"\r\n" + cFileContent.Definition;
                ToSearch.Text = StringLibrary.classStringLibrary.Deaccent(rtx_Preview.Text.ToLower());
                Font font_Normal = new Font("Ms Sans-Serif",10);
                Font font_hdr = new Font(font_Normal.FontFamily, font_Normal.Size, FontStyle.Underline);
                Font font_matched = new Font(font_Normal.FontFamily, font_Normal.Size, FontStyle.Bold);
                string strDefinition = StringLibrary.classStringLibrary.Deaccent((cFileContent.Definition ?? "").ToLower());

                rtx_Preview.Select(0, strHeading.Length);
                rtx_Preview.SelectionFont = font_hdr;
                // The +1 skips the single newline character a RichTextBox keeps for each line
                // break, so normal font starts at the alternate heading.
                rtx_Preview.Select(strHeading.Length +1, rtx_Preview.Text.Length- strHeading.Length -1);
                rtx_Preview.SelectionFont = font_Normal;

                for (int i = 0; i < strWords.Count; i++) {
                    string strWord = strWords[i];
                    int iIndex = ToSearch.Text.IndexOf(strWord);
                    // A match counts only if neither neighbour is a letter. For "cat" in "concat
                    // cat", the hit at 3 follows 'n' and is skipped, while the hit at 7 is bolded.
                    while (iIndex >= 0) {
                        bool bolWholeWord = true;
                        if (iIndex > 0) {
                            char before = ToSearch.Text[iIndex - 1];
                            if (StringLibrary.classStringLibrary.isAlpha(before)) bolWholeWord = false;
                        }
                        if (iIndex + strWord.Length < ToSearch.Text.Length) {
                            char after = ToSearch.Text[iIndex + strWord.Length];
                            if (StringLibrary.classStringLibrary.isAlpha(after)) bolWholeWord = false;
                        }
                        if (bolWholeWord) {
                            rtx_Preview.Select(iIndex, strWord.Length);
                            rtx_Preview.SelectionFont = font_matched;
                        }
                        // Searching again from one past the last hit, not past its end, also finds
                        // overlapping matches.
                        iIndex = ToSearch.Text.IndexOf(strWords[i], iIndex + 1);

                    }
                }
                ToSearch.Dispose();
                this.Show();
                // The popup is shown and made as tall as the screen first so every line that can
                // show lays out; the last character's Y position then sets the real height, 35
                // pixels below it. Mono draws a window as tall as asked and fails past the screen.
                this.Height = Screen.PrimaryScreen.WorkingArea.Height;
                rtx_Preview.HideSelection = true;
                rtx_Preview.SelectionLength = 0;
                rtx_Preview.Refresh();
                Point pt = rtx_Preview.GetPositionFromCharIndex(rtx_Preview.Text.Length - 1);
                this.Height = pt.Y + 35;
                // Each loop moves the point one pixel until the popup fits. With mouse X 1800,
                // width 300 and a 1920-wide working area, X ends at 1620. If the popup is larger
                // than the area, the second loop of each pair stops it at 0.
                Point ptMouse = MousePosition;
                while (ptMouse.X + this.Width > Screen.PrimaryScreen.WorkingArea.Width) ptMouse.X--;
                while (ptMouse.X < 0) ptMouse.X++;
                while (ptMouse.Y + this.Height > Screen.PrimaryScreen.WorkingArea.Height) ptMouse.Y--;
                while (ptMouse.Y < 0) ptMouse.Y++;
                this.Location = ptMouse;
            }
        }
    }
    /// <summary>
    /// Child links start at -1, outside any valid index, and weight starts at 1.
    /// </summary>
    public class class_BinTree_Record {
        public string strWord;
        public int LL;
        public bool flag;
        public int left = -1;
        public int right = -1;
        public int weight = 1;

    }
    public class class_LL_Record {
        public string filename;
        private int _next;
        public int Weight;
        public string strHeading;
        public classBinTrees.classDictionary cDictionary;
        public int next {
            get { return _next; }
            set { _next = value; }
        }
        public int left = -1;
        public int right = -1;
        public int intMyIndex = -1;


        /// <summary>
        /// Takes its index from the next-available counter of the file-data slot for eFileDataType.
        /// The constructor only reads that counter and does not advance it.
        /// </summary>
        public class_LL_Record(ref classBinTrees.classDictionary Dictionary,classBinTrees.enuFileDataTypes eFileDataType) {
            cDictionary = Dictionary;
            intMyIndex = cDictionary.cFileData[(int)eFileDataType].int_LL_RecordIndex_NextAvailable;
        }

    }

    /// <summary>
    /// Pairs a FileStream with a one-count semaphore, so each WaitOne must be matched by one
    /// Release before the next caller proceeds. A second Release without a wait throws, because the
    /// count cannot exceed 1.
    /// </summary>
    public class classFileStreamManager {
        public FileStream fs;
        Semaphore sem = new Semaphore(1, 1);
        public void WaitOne() {
            sem.WaitOne();
        }
        public void Release(){
            sem.Release();
        }
    }
    public class classInitFileInfo {
        public string[] strDir;
        public string[] strFiles;
        public int intCurrentDir;
        public int intCurrentFile;
        public int intNumRec;
        public bool bolInit;
        public bool bolNewDirectory;
    }


    /// <summary>
    /// Parses a file made of double-quoted fields; text between a closing quote and the next
    /// opening quote is ignored. The first field is skipped and the second becomes the heading.
    /// Later fields are skipped up to "end of list", and the ones after it are joined into the
    /// definition until "end of file".
    /// </summary>
    public class classEnglishFileContent {
        enum enuFields { filename, heading, garbage,Definition, _num};
        const string conNL = "\r\n";

        public string Heading;
        public string alt_Heading;
        public string Definition;
        public classEnglishFileContent(string strSourceDirectory,string filename) {
            // Empty or null arguments leave every field null.
            if (strSourceDirectory == null || strSourceDirectory.Length == 0 || filename == null || filename.Length == 0) return;
            string strFilenameAndDirectory = getFilenameAndDirectory(strSourceDirectory, filename);
            if (File.Exists(formRenneRa.IOMap(strFilenameAndDirectory))) {
                char chQuote = '"';
                string strText = File.ReadAllText(strFilenameAndDirectory);
                int iFrom = strText.IndexOf(chQuote);
                int iTo = strText.IndexOf(chQuote, iFrom + 1);
                int iMode = (int)enuFields.filename;
                // The fields "f" "Cat" "x" "end of list" "A small" " animal" "end of file" give
                // Heading "Cat" and Definition "A small animal". The loop ends when no further
                // opening quote is found.
                while (iTo > iFrom && iFrom >= 0) {
                    string strField = strText.Substring(iFrom + 1, iTo - iFrom - 1);
                    iFrom = strText.IndexOf(chQuote, iTo + 1);
                    iTo = strText.IndexOf(chQuote, iFrom + 1);
                    switch ((enuFields)iMode) {
                        case enuFields.filename:
                            iMode++;
                            break;
                        case enuFields.heading:
                            Heading = strField;
                            iMode++;
                            break;
                        case enuFields.garbage:
                            // The marker must match exactly, including case.
                            if (string.Compare("end of list", strField)==0) {
                                iMode++;
                            }
                            break;
                        case enuFields.Definition:
                            if (string.Compare("end of file", strField)==0) {
                                return;
                            }
                            // Fields are appended with no separator, so any spacing must come from
                            // the file.
                            Definition += strField;

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A name starting with a letter maps to source + "letter" + that first character + "\" +
        /// name + ".txt"; any other name goes under "altsub\". The source directory is concatenated
        /// directly, so it must end with a separator. On any exception a message box is shown and
        /// "" is returned.
        /// </summary>
        private static string getFilenameAndDirectory(string strSourceDirectory, string strFilename) {
            try{
                if(char.IsLetter(strFilename[0])){
                    return strSourceDirectory + @"letter" + strFilename[0] + @"\" + strFilename +".txt";
                }
                else{
                    return strSourceDirectory +@"altsub\" + strFilename +".txt";
                }
            }
            catch (Exception ex){
                MessageBox.Show("error :"+ex.Message);
            }
            return "";
        }

    }
}
