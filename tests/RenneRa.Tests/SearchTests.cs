/*
 * Tests the English search: the search form lists the entries that hold all the typed words and
 * previews the one selected, and the index built by classBinTrees.classDictionary returns the
 * matching file names. Files writes the word files in their quoted-token form: the spelling, the
 * shown heading and more tokens up to "end of list", then the text up to "end of file". Matching
 * ignores case and accents, and every word has to be found.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObdeRen;
using Xunit;

namespace RenneRa.Tests
{
    public class SearchTests
    {
        /// <summary>
        /// The trailing "/" is kept because the folder is passed to Build as a prefix.
        /// </summary>
        static string English { get { return Path.Combine(UI.WD, "English") + "/"; } }

        static void Files()
        {
            // Dog has an extra heading token "x" before "end of list"; its text holds "animal" and
            // "barks" in separate tokens.
            UI.Write("c:/Focloir_Gaeilge_Bearla/English/letterd/dog.txt", "\"dog\" \"Dog\" \"x\" \"end of list\" \"a domestic animal, \" \"barks\" \"end of file\"");
            UI.Write("c:/Focloir_Gaeilge_Bearla/English/letterc/cat.txt", "\"cat\" \"Cat\" \"end of list\" \"a small domestic animal\" \"end of file\"");
            // The accented "Café" lets the tests check that the plain "cafe" and the upper-case
            // "CAFÉ" both match it.
            UI.Write("c:/Focloir_Gaeilge_Bearla/English/altsub/1up.txt", "\"1up\" \"One-up\" \"end of list\" \"a small advantage (Café)\" \"end of file\"");
        }

        [Fact]
        public void TheSearchListsTheFilesWithAllTheWordsAndPreviewsOne()
        {
            UI.Run(() =>
            {
                Files();
                // The hen file has no "end of list" and no "end of file" marker.
                UI.Write("c:/Focloir_Gaeilge_Bearla/English/letterh/hen.txt", "\"hen\" \"Hen\" \"a bird\"");
                formRenneRa main = UI.Start();
                UI.Click(UI.Get<classLabelButton>(main, "lbtnSearch"));
                formBinSearchResults frm = formBinSearchResults.instance;
                // Mixed case is typed on purpose: the results must still be Cat and Dog, listed in
                // heading order.
                frm.txtSearch.Text = "Domestic ANIMAL";
                UI.Key(frm.txtSearch, Keys.Return);
                Assert.Equal(new object[] { "Cat", "Dog" }, frm.lbxResults.Items.Cast<object>().ToArray());

                // The preview opens at the mouse and hides when the mouse leaves it.
                Cursor.Position = new Point(10, 10);
                frm.lbxResults.SelectedIndex = 1;
                RichTextBox rtx = formPreview.instance.rtx_Preview;
                Assert.True(formPreview.instance.Visible);
                // The two replaces give one line-ending form: "Dog\n" becomes "Dog\r\n", and
                // "Dog\r\n" first becomes "Dog\r\r\n" and then "Dog\r\n" again.
                Assert.StartsWith("Dog\r\n", rtx.Text.Replace("\n", "\r\n").Replace("\r\r", "\r"));
                int i = rtx.Text.IndexOf("animal");
                rtx.Select(i, 6);
                // The searched word "animal" is bold in the preview, while "barks", which was not
                // searched, is not.
                Assert.True(rtx.SelectionFont.Bold);
                rtx.Select(rtx.Text.IndexOf("barks"), 5);
                Assert.False(rtx.SelectionFont.Bold);

                frm.txtSearch.Text = "cafe";
                UI.Key(frm.txtSearch, Keys.Return);
                // "cafe" matches the "Café" in 1up's text, so accents are ignored.
                Assert.Equal(new object[] { "One-up" }, frm.lbxResults.Items.Cast<object>().ToArray());

                // A file with no "end of list" shows its heading alone; one gone since the index
                // was built shows an empty preview.
                frm.txtSearch.Text = "hen";
                UI.Key(frm.txtSearch, Keys.Return);
                frm.lbxResults.SelectedIndex = 0;
                Assert.StartsWith("Hen", rtx.Text);
                File.Delete(Path.Combine(English, "letterh", "hen.txt"));
                // The selection goes to -1 and back to 0 so that a change of selection is raised
                // again after the file has been deleted.
                frm.lbxResults.SelectedIndex = -1;
                frm.lbxResults.SelectedIndex = 0;
                Assert.Equal("", rtx.Text.Trim());
            });
        }

        [Fact]
        public void TheIndexFindsEveryWordOfEachFile()
        {
            UI.Run(() =>
            {
                Files();
                classBinTrees.classDictionary dict = new classBinTrees.classDictionary();
                dict.Build(English);
                // Words splits the text into search words; the result is the file names without
                // folder or extension.
                List<string> Find(string words) => dict.Search(classBinTrees.classDictionary.Words(words)).Select(r => r.filename).ToList();
                Assert.Equal(new[] { "cat", "dog" }, Find("domestic"));
                // Every word has to match: "small" is only in the cat file, so dog drops out.
                Assert.Equal(new[] { "cat" }, Find("small animal"));
                Assert.Empty(Find("zebra"));
                // One unknown word empties the result even though "small" alone would match.
                Assert.Empty(Find("small zebra"));
                Assert.Empty(Find(""));
                // "one" matches 1up through its heading "One-up", and "CAFÉ" matches "Café".
                Assert.Equal(new[] { "1up" }, Find("CAFÉ one"));
                // The next free linked-list record index of the English data equals the number of
                // list items, so every item was written as a record.
                Assert.Equal(dict.lstLL.Count, dict.cFileData[(int)classBinTrees.enuFileDataTypes.English].int_LL_RecordIndex_NextAvailable);
            });
        }
    }
}
