/*
 * Tests the shared control and helper library: the multi-button picture and label button under
 * simulated mouse input, rich-text pieces and their RTF output, bitmap rotation, string drawing,
 * grayscale and image comparison, the point tree and the rectangle XML round trip. Tests that
 * build controls run their body through UI.Run, so they execute on the single STA thread with a
 * fresh start folder and reset statics. The bitmap, tree and XML tests need no message loop and
 * run directly on the xUnit thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Math3;
using ObdeRen;
using Xunit;

namespace RenneRa.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void AClickTogglesTheButtonUnderTheMouse()
        {
            UI.Run(() =>
            {
                // The fixed 300 by 60 size gives the corner point used further down a spot that no
                // autosized button reaches.
                classMultiButtonPic mbp = new classMultiButtonPic { Size = new Size(300, 60) };
                classMultiButtonPic.classButton[] btns = new classMultiButtonPic.classButton[3];
                for (int i = 0; i < 3; i++)
                {
                    // The picture is passed by reference to each button and then to AddButton;
                    // only the third button has CanBeToggled false, which the clicks below rely
                    // on.
                    btns[i] = new classMultiButtonPic.classButton(ref mbp) { Text = "Button " + i, AutoSize = true, CanBeToggled = i != 2 };
                    mbp.AddButton(ref btns[i]);
                }
                // Laid out side by side in the order they were added.
                Assert.True(btns[0].Right <= btns[1].Left && btns[1].Right <= btns[2].Left);

                // Each simulated point sits 2 pixels inside a button's top-left corner, so it
                // falls on that button and not on a gap or border.
                UI.MouseMove(mbp, new Point(btns[1].Left + 2, btns[1].Top + 2));
                // ButtonsUnderMouse holds a single button, not a list, so Assert.Same checks it is
                // exactly the second button.
                Assert.Same(btns[1], mbp.ButtonsUnderMouse);
                Assert.True(btns[1].Highlight);
                UI.MouseClick(mbp, new Point(btns[1].Left + 2, btns[1].Top + 2));
                Assert.True(btns[1].Toggled);
                Assert.False(btns[0].Toggled);

                UI.MouseMove(mbp, new Point(btns[2].Left + 2, btns[2].Top + 2));
                Assert.Same(btns[2], mbp.ButtonsUnderMouse);
                // Button 1 was toggled by the click above, and it still reports Highlight after
                // the mouse has moved on to button 2.
                Assert.True(btns[1].Highlight);
                Assert.False(btns[2].Toggled);
                UI.MouseClick(mbp, new Point(btns[2].Left + 2, btns[2].Top + 2));
                // Button 2 was built with CanBeToggled false, so a click on it leaves Toggled off.
                Assert.False(btns[2].Toggled);
                // (299, 59) is the last pixel of the 300 by 60 picture, past the autosized
                // buttons, so nothing is under the mouse and the old highlight is cleared.
                UI.MouseMove(mbp, new Point(299, 59));
                Assert.Null(mbp.ButtonsUnderMouse);
                Assert.False(btns[2].Highlight);

                // Removing the first button lays the rest out again from the left, so button 1 now
                // starts at x = 5.
                mbp.SubButton(ref btns[0]);
                Assert.Equal(5, btns[1].Left);

                // A new colour shows at once; at no width nothing is drawn until the width is back.
                btns[2].Backcolor_Idle = Color.Red;
                // Reading the bottom-right pixel of the idle image right after the assignment
                // shows the image is redrawn when the colour is set, not on the next paint.
                Assert.Equal(Color.Red.ToArgb(), btns[2].Image_Idle.GetPixel(btns[2].Width - 1, btns[2].Height - 1).ToArgb());
                // The width passes through 0 and comes back; the picture's Image must again be 300
                // wide, so a zero-width step must not leave it stale.
                mbp.Width = 0;
                mbp.Width = 300;
                Assert.Equal(300, mbp.Image.Width);
            });
        }

        [Fact]
        public void TheLabelButtonTogglesCyclesAndHighlights()
        {
            UI.Run(() =>
            {
                // lstText gives the texts the button cycles through on each click; the two
                // highlight colours are set so the test can tell which one is shown.
                classLabelButton lbtn = new classLabelButton { CanBeToggled = true, lstText = new List<string> { "a", "b", "c" }, Backcolor_Highlight = Color.Yellow, BackColor_Toggled_Highlight = Color.Green };
                int intChanges = 0;
                // Counts toggle-change events; three clicks must give three events.
                lbtn.eToggleChanged_Event = (s, e) => intChanges++;
                Assert.Equal("a", lbtn.Text);
                UI.MouseEnter(lbtn);
                Assert.Equal(lbtn.Backcolor_Highlight, lbtn.BackColor);
                // The first click toggles on and moves the text from "a" to "b".
                UI.Click(lbtn);
                Assert.True(lbtn.Toggled);
                Assert.Equal("b", lbtn.Text);
                UI.Click(lbtn);
                UI.Click(lbtn);
                // Three clicks cycle a → b → c → a and toggle on → off → on, so the button ends
                // toggled with its first text.
                Assert.Equal("a", lbtn.Text);
                Assert.Equal(3, intChanges);
                UI.MouseEnter(lbtn);
                // While toggled, entering the button shows the toggled highlight colour instead of
                // the plain one.
                Assert.Equal(lbtn.BackColor_Toggled_Highlight, lbtn.BackColor);
            });
        }

        [Fact]
        public void TheRtxKeepsThePiecesAndSavesThemAsRtf()
        {
            UI.Run(() =>
            {
                classRTX rtx = new classRTX();
                Font fntBold = new Font(FontFamily.GenericSansSerif, 12, FontStyle.Bold);
                // Each piece records the index where it starts: "head" is 4 characters and " body"
                // 5, so the starts are 0, 4 and 4 + 5 = 9.
                rtx.AppendText("head", fntBold, Color.Blue);
                rtx.AppendText(new classRTX.classRTX_FontInfo(" body", new Font(FontFamily.GenericSansSerif, 9), Color.Red));
                rtx.AppendText(" tail", fntBold, Color.Green);
                Assert.Equal(new[] { 0, 4, 9 }, rtx.lstRTXFonts.Select(f => f.intStartIndex).ToArray());

                RichTextBox shown = new RichTextBox();
                // Display writes the pieces into the given box with their fonts and colours;
                // selecting characters 4 to 8 then checks the " body" piece kept red and a regular
                // font.
                rtx.Display(ref shown);
                shown.Select(4, 5);
                Assert.Equal(Color.Red.ToArgb(), shown.SelectionColor.ToArgb());
                Assert.False(shown.SelectionFont.Bold);

                string strFile = Path.Combine(UI.Dir, "a.rtf");
                // The file is written into this test's start folder, so tests do not share it.
                rtx.SaveToFile(strFile);
                // A piece appended after a save starts where the text ends.
                rtx.AppendText(" more", fntBold, Color.Red);
                // "head body tail" is 14 characters, so the piece added after the save starts at
                // 14; saving leaves the running index unchanged.
                Assert.Equal(14, rtx.lstRTXFonts.Last().intStartIndex);
                RichTextBox loaded = new RichTextBox();
                // Loading the saved file into a separate RichTextBox checks the RTF itself carries
                // the text, bold and colours, not just the in-memory list.
                loaded.LoadFile(strFile);
                Assert.StartsWith("head body tail", loaded.Text);
                loaded.Select(0, 4);
                Assert.True(loaded.SelectionFont.Bold);
                Assert.Equal(Color.Blue.ToArgb(), loaded.SelectionColor.ToArgb());
                loaded.Select(4, 5);
                Assert.Equal(Color.Red.ToArgb(), loaded.SelectionColor.ToArgb());

                rtx.clear();
                // clear empties the piece list.
                Assert.Empty(rtx.lstRTXFonts);
            });
        }

        [Fact]
        public void RotatingAQuarterTurnSwapsTheSidesAndMovesAMarkedPixel()
        {
            // A 41 by 21 blue image with two red pixels at (35, 10) and (36, 10), about 15 pixels
            // right of the centre at x = 20.
            Bitmap bmp = new Bitmap(41, 21);
            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Blue);
            bmp.SetPixel(35, 10, Color.Red);
            bmp.SetPixel(36, 10, Color.Red);
            Bitmap rotated = classRotateImage.RotateImage(bmp, Math.PI / 2);
            // A quarter turn swaps the sides to about 21 by 41; the ranges leave a couple of
            // pixels for rounding of the new size.
            Assert.InRange(rotated.Width, 20, 23);
            Assert.InRange(rotated.Height, 40, 43);
            List<Point> red = new List<Point>();
            for (int x = 0; x < rotated.Width; x++)
                for (int y = 0; y < rotated.Height; y++)
                    if (rotated.GetPixel(x, y).ToArgb() == Color.Red.ToArgb()) red.Add(new Point(x, y));
            // A point right of the centre turns to above or below it.
            Assert.NotEmpty(red);
            // After the turn the red pixels must sit on the vertical centre line, within 2 pixels
            // either way.
            Assert.All(red, p => Assert.InRange(p.X, rotated.Width / 2 - 2, rotated.Width / 2 + 2));
            // They must lie at least 13 pixels above or below the centre row, close to their
            // 15-pixel distance from the centre before the turn.
            Assert.All(red, p => Assert.True(Math.Abs(p.Y - rotated.Height / 2) >= 13));
            // An angle of 0 returns the very same bitmap instance, not a copy.
            Assert.Same(bmp, classRotateImage.RotateImage(bmp, 0));
        }

        [Fact]
        public void ARotatedImageStaysInsideItsOutline()
        {
            Bitmap bmp = new Bitmap(40, 20);
            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Blue);
            // 2.5 radians is not a multiple of a quarter turn, so the result is larger than the
            // source and has corners the image does not cover.
            Bitmap rotated = classRotateImage.RotateImage(bmp, 2.5);
            int intBlue = 0;
            for (int x = 0; x < rotated.Width; x++)
                for (int y = 0; y < rotated.Height; y++)
                    if (rotated.GetPixel(x, y).ToArgb() == Color.Blue.ToArgb()) intBlue++;
            // The fill stops at the outline, so no more pixels are coloured than the image has.
            Assert.InRange(intBlue, 600, 800);
        }

        [Fact]
        public void DrawnTextKeepsToTheWidthOfItsBox()
        {
            Bitmap bmp = new Bitmap(300, 200);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(Color.White);
            Rectangle rec = new Rectangle(10, 10, 100, 100);
            // The long string has to wrap inside a box 100 wide that starts at x = 10; g is passed
            // by reference.
            classGraphics.DrawString("one two three four five six seven eight nine ten", FontFamily.GenericSansSerif.Name, Color.Black, rec, ref g);
            // Every column from 112 on, two pixels past the box's right edge at 110, must stay
            // white over the full height.
            for (int x = rec.Right + 2; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(x, y).ToArgb());
        }

        [Fact]
        public void GrayscaleAndImageComparison()
        {
            Bitmap red = new Bitmap(4, 4);
            using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
            Color gray = classGraphics.MakeGrayscale3(red).GetPixel(1, 1);
            // Pure red becomes a gray of 75 to 77, which fits a red weight of about 0.3: 255 × 0.3
            // = 76.5.
            Assert.InRange(gray.R, 75, 77);
            Assert.Equal(gray.R, gray.G);
            Assert.Equal(gray.G, gray.B);

            Bitmap same = new Bitmap(4, 4);
            using (Graphics g = Graphics.FromImage(same)) g.Clear(Color.Red);
            // Two images cleared to the same colour compare equal; one changed pixel makes them
            // differ.
            Assert.True(classGraphics.ImagesAreTheSame(red, same));
            same.SetPixel(2, 2, Color.Green);
            Assert.False(classGraphics.ImagesAreTheSame(red, same));
            // One null image never equals a real one, while two nulls count as the same.
            Assert.False(classGraphics.ImagesAreTheSame(red, null));
            Assert.True(classGraphics.ImagesAreTheSame(null, null));
        }

        [Fact]
        public void ThePointTreeFindsWhatWasStoredAtAPoint()
        {
            classPointTree tree = new classPointTree();
            object a = "a", b = "b", c = "c";
            tree.Insert(new PointF(3, 4), ref a);
            tree.Insert(new PointF(10, 4), ref b);
            // A second insert at the same point keeps both objects, and Search returns them in
            // insertion order.
            tree.Insert(new PointF(3, 4), ref c);
            object d = "d", e = "e";
            tree.Insert(new PointF(1.5f, 2), ref d);
            tree.Insert(new PointF(1, 5.2f), ref e);
            Assert.Equal(new object[] { "d" }, tree.Search(new PointF(1.5f, 2)).ToArray());
            // The integer Point (3, 4) finds what was stored at the PointF (3, 4).
            Assert.Equal(new object[] { "a", "c" }, tree.Search(new Point(3, 4)).ToArray());
            Assert.Equal(new object[] { "b" }, tree.Search(new PointF(10, 4)).ToArray());
            // (4, 3) has the coordinates swapped and matches nothing, so the search is by exact
            // point, not by the pair of values alone.
            Assert.Empty(tree.Search(new Point(4, 3)));
        }

        [Fact]
        public void ARectangleGoesToXmlAndBack()
        {
            XmlDocument xDoc = new XmlDocument();
            Rectangle rec = new Rectangle(-3, 7, 120, 45);
            // The node is built for this document and named by the title, here "window"; the
            // negative X checks that signed values survive.
            XmlNode xNode = Xml_Rec.XML_GetNode(ref xDoc, rec, "window");
            xDoc.AppendChild(xNode);
            XmlNode xRead = xDoc.DocumentElement;
            Assert.Equal(rec, Xml_Rec.Xml_Get(ref xRead));

            // Saved with no title and read back.
            xDoc.DocumentElement.AppendChild(Xml_Rec.XML_GetNode(ref xDoc, rec, ""));
            XmlDocument xLoaded = new XmlDocument();
            // Reloading from OuterXml proves the untitled node is well-formed XML that a fresh
            // parser accepts.
            xLoaded.LoadXml(xDoc.OuterXml);
            XmlNode xUntitled = xLoaded.DocumentElement.LastChild;
            Assert.Equal(rec, Xml_Rec.Xml_Get(ref xUntitled));
        }
    }
}
