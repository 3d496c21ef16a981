using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RenneRa
{
    /// <summary>
    /// Searches the English entry files: Enter in the text box lists, by heading, the files that
    /// hold every one of the words typed; choosing one shows it in formPreview.
    /// </summary>
    public class formBinSearchResults : Form
    {
        public static formBinSearchResults instance;
        public static string strDirectory_English { get { return classALLETO_LLItem.WorkingDirectory + "English\\"; } }

        private static classBinTrees.classDictionary cDictionary = null;

        public TextBox txtSearch = new TextBox();
        public ListBox lbxResults = new ListBox();
        private List<class_LL_Record> lstResults = new List<class_LL_Record>();
        private List<string> lstWords = new List<string>();

        public formBinSearchResults()
        {
            instance = this;
            Text = "Search";
            Size = new Size(400, 500);
            Controls.Add(lbxResults);
            lbxResults.Dock = DockStyle.Fill;
            lbxResults.SelectedIndexChanged += LbxResults_SelectedIndexChanged;
            Controls.Add(txtSearch);
            txtSearch.Dock = DockStyle.Top;
            txtSearch.KeyDown += TxtSearch_KeyDown;
        }

        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Return) return;
            e.SuppressKeyPress = true;
            // Built once, the first time a search needs it.
            if (cDictionary == null)
            {
                cDictionary = new classBinTrees.classDictionary();
                cDictionary.Build(strDirectory_English);
            }
            lstWords = classBinTrees.classDictionary.Words(txtSearch.Text);
            lstResults = cDictionary.Search(lstWords);
            lbxResults.Items.Clear();
            foreach (class_LL_Record cLL in lstResults) lbxResults.Items.Add(cLL.strHeading);
        }

        private void LbxResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lbxResults.SelectedIndex < 0) return;
            classEnglishFileContent cContent = new classEnglishFileContent(strDirectory_English, lstResults[lbxResults.SelectedIndex].filename);
            if (formPreview.instance == null || formPreview.instance.IsDisposed)
            {
                new formPreview();
                // Made while the text box is empty: Mono fails to lay out text in several fonts
                // when the handle is made after it.
                IntPtr hndPreview = formPreview.instance.rtx_Preview.Handle;
            }
            formPreview.instance.ShowFileContent(ref cContent, ref lstWords);
        }
    }
}
