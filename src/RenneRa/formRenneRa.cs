using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using ObdeRen;
using StringLibrary;

namespace RenneRa
{
    /// <summary>
    /// The main window: the converted entry in rtx, the content-type labels beside it while
    /// lbtnShow_ContentFormatting is toggled, and a button for each screen.
    /// </summary>
    public class formRenneRa : Form
    {
        public static formRenneRa instance;
        public static List<classALLETO_AppendWordInfo> lstAppendWordsInfo = new List<classALLETO_AppendWordInfo>();
        public const string strEnd_Span = "</span>";

        public RichTextBox rtx = new RichTextBox();
        public RichTextBox rtx_Labels = new RichTextBox();
        public classLabelButton lbtnShow_ContentFormatting = new classLabelButton();
        public BackgroundWorker bckALLETO = new BackgroundWorker();

        private classLabelButton lbtnHTML_to_RTF = new classLabelButton();
        private classLabelButton lbtnEagarthoirFoclora = new classLabelButton();
        private classLabelButton lbtnBracketTree = new classLabelButton();
        private classLabelButton lbtnSearch = new classLabelButton();
        private classLabelButton[] lbtnsInRow;

        private classRTX_Writer cRTX_Writer = new classRTX_Writer();

        /// <summary>
        /// The folder of the HTML pages, with no separator at its end; the RTF folder is the same
        /// with "HTML" replaced by "RTF".
        /// </summary>
        public static string strDirectory_Source { get { return classALLETO_LLItem.WorkingDirectory + "HTML"; } }

        public formRenneRa()
        {
            instance = this;
            Text = "RenneRa";
            Icon = Properties.Resources.RenneRa;
            Size = new Size(1000, 700);

            // The tree and data files are opened with FileStreams, which do not create folders.
            Directory.CreateDirectory(IOMap(classALLETO_LLItem.WorkingDirectory));

            lbtnsInRow = new classLabelButton[] { lbtnHTML_to_RTF, lbtnEagarthoirFoclora, lbtnBracketTree, lbtnSearch, lbtnShow_ContentFormatting };
            string[] strTexts = { "HTML to RTF", "Eagarthóir Foclóra", "Bracket Tree", "Search", "Content Formatting" };
            for (int i = 0; i < lbtnsInRow.Length; i++)
            {
                Controls.Add(lbtnsInRow[i]);
                lbtnsInRow[i].Text = strTexts[i];
                lbtnsInRow[i].AutoSize = true;
            }
            lbtnHTML_to_RTF.Click += LbtnHTML_to_RTF_Click;
            lbtnEagarthoirFoclora.Click += LbtnEagarthoirFoclora_Click;
            lbtnBracketTree.Click += (sender, e) => new formTraverseBracketBinTree().Show();
            lbtnSearch.Click += LbtnSearch_Click;
            lbtnShow_ContentFormatting.CanBeToggled = true;
            lbtnShow_ContentFormatting.eToggleChanged_Event = (sender, e) => placeObjects();

            Controls.Add(rtx);
            Controls.Add(rtx_Labels);

            bckALLETO.WorkerReportsProgress = true;
            bckALLETO.WorkerSupportsCancellation = true;
            bckALLETO.DoWork += BckALLETO_DoWork;
            bckALLETO.ProgressChanged += BckALLETO_ProgressChanged;
            bckALLETO.RunWorkerCompleted += BckALLETO_RunWorkerCompleted;

            SizeChanged += (sender, e) => placeObjects();
            placeObjects();
        }

        private void placeObjects()
        {
            Point pnt = new Point(5, 5);
            foreach (Control ctl in lbtnsInRow)
            {
                ctl.Location = pnt;
                pnt.X = ctl.Right + 5;
            }
            rtx.Location = new Point(0, lbtnHTML_to_RTF.Bottom + 5);
            rtx.Size = new Size(ClientSize.Width, ClientSize.Height - rtx.Top);
            rtx_Labels.Visible = lbtnShow_ContentFormatting.Toggled;
            if (rtx_Labels.Visible)
            {
                rtx.Width = ClientSize.Width / 2;
                rtx_Labels.Bounds = new Rectangle(rtx.Right, rtx.Top, ClientSize.Width - rtx.Right, rtx.Height);
            }
        }

        private void LbtnEagarthoirFoclora_Click(object sender, EventArgs e)
        {
            // One editor: its word panels are kept for reuse, so closing it only hides it.
            if (formEagarthoirFoclora.instance == null)
            {
                new formEagarthoirFoclora();
                formEagarthoirFoclora.instance.FormClosing += (s, ev) => { if (ev.CloseReason == CloseReason.UserClosing) { ev.Cancel = true; formEagarthoirFoclora.instance.Hide(); } };
            }
            formEagarthoirFoclora.instance.Show();
            formEagarthoirFoclora.instance.BringToFront();
        }

        private void LbtnSearch_Click(object sender, EventArgs e)
        {
            if (formBinSearchResults.instance == null || formBinSearchResults.instance.IsDisposed) new formBinSearchResults();
            formBinSearchResults.instance.Show();
            formBinSearchResults.instance.BringToFront();
        }

        //  --------------------------------------------------
        //  Shared members
        //  --------------------------------------------------
        /// <summary>
        /// The sub-folder of strDirectory that holds the word's file, with its separator at the end.
        /// </summary>
        public static string getDirectory(string strDirectory, string strWord)
        {
            return strDirectory + "\\" + strWord.Substring(0, 1).ToUpper() + "\\";
        }

        /// <summary>
        /// The path as MONO_IOMAP reads it. Mono maps '\' in the paths that a FileStream opens,
        /// but not in File.Exists or in Directory's members, so their paths go through here; on
        /// Windows the path is unchanged.
        /// </summary>
        public static string IOMap(string strPath)
        {
            return strPath.Replace('\\', Path.DirectorySeparatorChar);
        }

        public static void ThisShouldNotHappen()
        {
            MessageBox.Show("this should not happen");
        }

        /// <summary>
        /// The member whose name matches the text, case ignored and spaces read as '_'; _num when
        /// none does.
        /// </summary>
        public static enuALLETO_WordType eWordType_FromString(string strWordType)
        {
            foreach (enuALLETO_WordType eWordType in Enum.GetValues(typeof(enuALLETO_WordType)))
                if (string.Compare(eWordType.ToString(), strWordType.Replace(' ', '_'), true) == 0) return eWordType;
            return enuALLETO_WordType._num;
        }

        /// <summary>
        /// The text after the first strStart up to the next strEnd; "" when either is missing.
        /// </summary>
        public static string GetNext(string strText, string strStart, string strEnd)
        {
            int intStart = strText.IndexOf(strStart, StringComparison.Ordinal);
            if (intStart < 0) return "";
            intStart += strStart.Length;
            int intEnd = strText.IndexOf(strEnd, intStart, StringComparison.Ordinal);
            if (intEnd < 0) return "";
            return strText.Substring(intStart, intEnd - intStart);
        }

        //  --------------------------------------------------
        //  HTML to RTF
        //  --------------------------------------------------
        private void LbtnHTML_to_RTF_Click(object sender, EventArgs e)
        {
            if (bckALLETO.IsBusy) return;
            new formFeedback().Show();
            bckALLETO.RunWorkerAsync();
        }

        /// <summary>
        /// Takes page after page from the random list until it is empty or the run is cancelled.
        /// Each page is converted on the UI thread, which owns the controls it writes to.
        /// </summary>
        private void BckALLETO_DoWork(object sender, DoWorkEventArgs e)
        {
            classTip.Load();
            // A new variants tree restarts the random list, which has to happen before the first
            // page is taken from it.
            classUserDefinedVariant.Search("");
            while (!bckALLETO.CancellationPending)
            {
                string strEntry = classRTF_RandomList.Next();
                if (strEntry.Length == 0) break;
                if (!(bool)Invoke(new Func<string, bool>(HTML_to_RTF), strEntry)) break;
            }
            classTip.Save();
        }

        private void BckALLETO_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // formFeedback sends 3 when it was closed but the run is to go on.
            if (e.ProgressPercentage == 3) new formFeedback().Show();
        }

        private void BckALLETO_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null) MessageBox.Show(e.Error.Message, "HTML to RTF");
        }

        private class classEntry
        {
            public string strHeading = "";
            public string strText = "";
            public List<string> lstTips = new List<string>();
        }

        /// <summary>
        /// Converts one page, "sub-folder\word" of the source folder, into its RTF file and its
        /// words in the word tree. Returns false when the person cancels the review.
        /// </summary>
        public bool HTML_to_RTF(string strEntry)
        {
            strEntry = strEntry.Trim();
            string strFilename = classStringLibrary.FilenameFromPath(strEntry).ToUpper();
            string strHTML = File.ReadAllText(strDirectory_Source + "\\" + strEntry + ".html");

            cRTX_Writer.clear();
            List<classEntry> lstEntries = new List<classEntry>();
            int intHeading = 0, intBold = 0, intItalic = 0, intSkip = 0;
            int i = 0;
            while (i < strHTML.Length)
            {
                if (strHTML[i] != '<')
                {
                    int intEnd = strHTML.IndexOf('<', i);
                    if (intEnd < 0) intEnd = strHTML.Length;
                    string strText = WebUtility.HtmlDecode(Regex.Replace(strHTML.Substring(i, intEnd - i), @"\s+", " "));
                    i = intEnd;
                    // A space between two pieces is kept; at the start of a line it is dropped.
                    string strRTX = cRTX_Writer._rtx.Text;
                    if (intSkip > 0 || (strText.Trim().Length == 0 && (strRTX.Length == 0 || char.IsWhiteSpace(strRTX[strRTX.Length - 1])))) continue;

                    enuDefinitionContentType eType = enuDefinitionContentType.Text_regular;
                    if (intHeading > 0) eType = enuDefinitionContentType.WordEntry_Heading;
                    else if (intBold > 0) eType = enuDefinitionContentType.Text_Bold;
                    else if (intItalic > 0) eType = enuDefinitionContentType.Text_Italic;
                    else if (strText.Trim().Length > 0 && strText.Trim().All(char.IsPunctuation)) eType = enuDefinitionContentType.punctuation;
                    RTX_Append(strText, eType);

                    if (lstEntries.Count == 0) continue;
                    if (intHeading > 0) lstEntries.Last().strHeading += strText;
                    else lstEntries.Last().strText += strText;
                }
                else if (string.CompareOrdinal(strHTML, i, classTip.strPopUpText_Start, 0, classTip.strPopUpText_Start.Length) == 0 && classTip.IsATip(strHTML.Substring(i)))
                {
                    int intEnd = strHTML.IndexOf(strEnd_Span, i, StringComparison.Ordinal) + strEnd_Span.Length;
                    classTip cTip = classTip.Get(strHTML.Substring(i, intEnd - i));
                    i = intEnd;
                    RTX_Append(cTip.VisibleText, enuDefinitionContentType.Tip);
                    if (lstEntries.Count > 0) lstEntries.Last().lstTips.Add(cTip.VisibleText);
                }
                else
                {
                    int intEnd = strHTML.IndexOf('>', i);
                    if (intEnd < 0) intEnd = strHTML.Length - 1;
                    string strTag = strHTML.Substring(i + 1, intEnd - i - 1).Trim().ToLower();
                    i = intEnd + 1;
                    int intStep = strTag.StartsWith("/") ? -1 : 1;
                    string strTagName = new string(strTag.TrimStart('/').TakeWhile(char.IsLetterOrDigit).ToArray());
                    switch (strTagName)
                    {
                        case "h1": case "h2": case "h3": case "h4": case "h5": case "h6":
                            // Each heading begins a word entry.
                            if (intStep > 0) lstEntries.Add(new classEntry());
                            else RTX_Append("\n", enuDefinitionContentType.Text_regular);
                            intHeading = Math.Max(0, intHeading + intStep);
                            break;
                        case "b": case "strong": intBold = Math.Max(0, intBold + intStep); break;
                        case "i": case "em": intItalic = Math.Max(0, intItalic + intStep); break;
                        case "head": case "script": case "style": intSkip = Math.Max(0, intSkip + intStep); break;
                        case "p": case "div": case "li":
                            if (intStep < 0) RTX_Append("\n", enuDefinitionContentType.Text_regular);
                            break;
                        case "br": RTX_Append("\n", enuDefinitionContentType.Text_regular); break;
                    }
                }
            }

            // Each tip of an entry is a word type of its heading; the bracket is the entry's first
            // text in round brackets.
            List<classALLETO_AppendWordInfo> lstWords = new List<classALLETO_AppendWordInfo>();
            foreach (classEntry cEntry in lstEntries)
            {
                Match mBracket = Regex.Match(cEntry.strText, @"\(([^()]*)\)");
                string strBracket = mBracket.Success ? mBracket.Groups[1].Value.Trim() : "";
                foreach (string strTip in cEntry.lstTips)
                    lstWords.Add(new classALLETO_AppendWordInfo(cEntry.strHeading.Trim(), strTip, strFilename, strBracket));
            }

            // Saved now, so that the review shows it.
            string strDirectory_RTF = getDirectory(strDirectory_Source.Replace("HTML", "RTF"), strFilename);
            Directory.CreateDirectory(IOMap(strDirectory_RTF));
            cRTX_Writer.SaveToFile(strDirectory_RTF + strFilename + ".rtf");

            // A bracket decided before stands for the page's entries with that bracket.
            List<string> lstBrackets = lstWords.Select(cWord => cWord.strBracket).Where(strBracket => strBracket.Length > 0).Distinct().ToList();
            foreach (string strBracket in lstBrackets)
            {
                classUserDefinedVariant.classUDV_SearchResult cResult = classUserDefinedVariant.Search(strBracket);
                if (cResult.Valid)
                {
                    int intIndex = lstWords.FindIndex(cWord => cWord.strBracket == strBracket);
                    lstWords.RemoveAll(cWord => cWord.strBracket == strBracket);
                    lstWords.InsertRange(intIndex, cResult.lst);
                }
            }
            lstAppendWordsInfo = lstWords;

            if (lstAppendWordsInfo.Any(cWord => cWord.Suspicious))
            {
                using (formUserDefinedVariant frm = new formUserDefinedVariant())
                    if (frm.ShowDialog(this) == DialogResult.Cancel) return false;
                // Ok and Skip remember the words of each bracket: Ok as reviewed, Skip as they came.
                foreach (string strBracket in lstBrackets)
                {
                    classUserDefinedVariant.KillWords(strBracket);
                    foreach (classALLETO_AppendWordInfo cWord in lstAppendWordsInfo.Where(cWord => cWord.strBracket == strBracket))
                        classUserDefinedVariant.Insert(strBracket, cWord);
                }
            }

            foreach (classALLETO_AppendWordInfo cWord in lstAppendWordsInfo)
            {
                // The review writes type names; a page's tips give the type by their pop-up text.
                string strWordType = classTip.Search_VisibleKey(cWord.strWordType);
                enuALLETO_WordType eWordType = eWordType_FromString(strWordType.Length > 0 ? strWordType : cWord.strWordType);
                // A word of no known type has no place in the editor's type list.
                if (eWordType != enuALLETO_WordType._num) classALLETO_BinaryTree.Insert(cWord.strSpelling, eWordType, cWord.strHeadWord);
            }
            classRTF_RandomList.Index_Save();

            if (!formFeedback.instance.IsDisposed)
            {
                formFeedback.instance.Animate();
                formFeedback.instance.Message(strFilename);
            }
            cRTX_Writer.Display(ref rtx);
            return true;
        }

        private void RTX_Append(string strText, enuDefinitionContentType eType)
        {
            classDefinitionContent cDefinitionContent = new classDefinitionContent(cRTX_Writer._rtx.TextLength, strText, eType);
            cRTX_Writer.AppendText(cDefinitionContent.cRTXFontInfo);
        }
    }
}
