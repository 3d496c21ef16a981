/*
 * Shows a bracket binary tree in a picture box that fills this topmost window. The drawing comes
 * from an SPContainer whose content classUserDefinedVariant.SPContainer_Build creates. The window
 * widens to fit that content the first time it is activated, and each resize sets the container's
 * visible rectangle to the picture's size.
 */
using System;
using System.Windows.Forms;

namespace RenneRa
{
    public class formTraverseBracketBinTree : Form
    {
        private PictureBox pic = new PictureBox();

        private SPObjects.SPContainer SPContainer = null;
        private bool bolActivated = false;

        public formTraverseBracketBinTree()
        {
            this.Controls.Add(pic);
            pic.Dock = DockStyle.Fill;
            this.TopMost = true;
            this.SPContainer = new SPObjects.SPContainer(ref pic, "Traverse Bin Tree");
            classUserDefinedVariant.SPContainer_Build(ref this.SPContainer);
            this.Icon = Properties.Resources.Traversal;
            SizeChanged += FormTraverseBracketBinTree_SizeChanged;
            this.Activated += FormTraverseBracketBinTree_Activated;

        } // The default constructor for class formTraverseBracketBinTree


        private void FormTraverseBracketBinTree_Activated(object sender, EventArgs e)
        {
            // This runs only once, so later activations do not reset the width; the window is made
            // 25 pixels wider than the content width recSPArea.Width.
            if (bolActivated) return;
            bolActivated = true;
            this.Width = this.SPContainer.recSPArea.Width + 25;
        } // private void FormTraverseBracketBinTree_Activated(object sender, EventArgs e)



        private void FormTraverseBracketBinTree_SizeChanged(object sender, EventArgs e)
        {
            // A build is started around the recVisible change and is completed only if none was
            // running at entry, so a resize during an outer build leaves that build to be
            // completed by the outer code.
            bool bolBuildInProgressAtStart = this.SPContainer.BuildingInProgress;
            this.SPContainer.Building_Start();
            this.SPContainer.recVisible = new System.Drawing.Rectangle(0, 0, this.pic.Width, this.pic.Height);
            if (!bolBuildInProgressAtStart) this.SPContainer.Building_Complete();
        } // private void FormTraverseBracketBinTree_SizeChanged(object sender, EventArgs e)

    } // public class formTraverseBracketBinTree : Form
} // namespace RenneRa
