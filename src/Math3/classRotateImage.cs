/*
 * Rotates a bitmap by an angle in radians, either directly or on a shared BackgroundWorker, into a
 * new bitmap large enough to hold the turned rectangle. RotateImage rotates the four corners to
 * size the output, draws and traces their outline to find border pixels, then flood-fills from the
 * output's centre, sampling each filled pixel from the source by turning it back through the
 * angle. All state is static: the background path stores its inputs in static fields before
 * starting the worker, DoWork stores the result in Image_Rotated, and progress and completion go
 * to the caller's ProgressChanged and WorkCompleted handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.ComponentModel;

namespace Math3 {
    public class classRotateImage {
        /// <summary>
        /// Created once by Init and reused for every background rotation, so only one job can run
        /// at a time.
        /// </summary>
        private static BackgroundWorker bckRotate = null;
        private static bool bolMaintainSize = false;
        public static bool MaintainSize {
            get { return bolMaintainSize; }
            set { bolMaintainSize = value; }
        }
        private static Color clrTransparentColor = Color.White;
        public static Color TransparentColor {
            get { return clrTransparentColor; }
            // The setter rebuilds the brush, so any background painted after a change uses the new
            // colour.
            set {
                clrTransparentColor = value;
                _brTransparent = new SolidBrush(clrTransparentColor);
            }
        }
        private static SolidBrush _brTransparent = new SolidBrush(clrTransparentColor);
        private static SolidBrush brTransparent { get { return _brTransparent; } }

        /// <summary>
        /// Creates the worker and wires its three events only on the first call; later calls do
        /// nothing, so the handlers are never attached twice.
        /// </summary>
        private static void Init() {
            if (bckRotate == null) {
                bckRotate = new BackgroundWorker();
                bckRotate.WorkerReportsProgress = true;
                bckRotate.DoWork += new DoWorkEventHandler(BckRotate_DoWork);
                bckRotate.ProgressChanged += new ProgressChangedEventHandler(BckRotate_ProgressChanged);
                bckRotate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BckRotate_RunWorkerCompleted);
            }
        }

        private static ProgressChangedEventHandler _ProgressChanged = null;
        public static ProgressChangedEventHandler ProgressChanged {
            get { return _ProgressChanged; }
            set { _ProgressChanged = value; }
        }

        private static RunWorkerCompletedEventHandler _WorkCompleted = null;
        public static RunWorkerCompletedEventHandler WorkCompleted {
            get { return _WorkCompleted; }
            set { _WorkCompleted = value; }
        }

        private static Bitmap _Image_Rotated = null;
        public static Bitmap Image_Rotated {
            get { return _Image_Rotated; }
        }
        /// <summary>
        /// Forwards completion with a null sender; DoWork has already set Image_Rotated, and an
        /// exception thrown by the rotation arrives in e.Error with Image_Rotated left null.
        /// </summary>
        private static void BckRotate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            if (_WorkCompleted != null) _WorkCompleted(null, e);
        }

        private static void BckRotate_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            if (ProgressChanged != null) ProgressChanged(null, e);
        }

        /// <summary>
        /// Runs on the worker thread and reads the inputs stored by RotateImage_BackgroundWorker,
        /// so those fields must be set before RunWorkerAsync.
        /// </summary>
        private static void BckRotate_DoWork(object sender, DoWorkEventArgs e) {

            _Image_Rotated = RotateImage(bmpInput, dblRadians);
        }

        /// <summary>
        /// Counts filled pixels across calls unless AutoResetProgressCounter zeroes it at the start
        /// of each fill; ReportProgress sends this value.
        /// </summary>
        private static int intProgressCounter = 0;
        public static int ProgressCounter {
            get { return intProgressCounter; }
            set { intProgressCounter = value; }
        }
        private static bool bolAutoResetProgressCounter = false;
        public static bool AutoResetProgressCounter {
            get { return bolAutoResetProgressCounter; }
            set { bolAutoResetProgressCounter = value; }
        }

        /// <summary>
        /// These inputs serve the background path only; RotateImage's parameters of the same names
        /// hide them.
        /// </summary>
        private static Bitmap bmpInput = null;
        private static double dblRadians = 0.0;

        public static Bitmap RotateImage(Bitmap bmpInput, double dblRadians) {
            // A zero angle returns the input object itself, not a copy.
            if (dblRadians == 0) return bmpInput;

            // Corners are measured from the centre using integer halves: a 5x4 bitmap gives centre
            // (2,2) and corners from (-2,-2) to (2,2).
            Point ptCenter = new Point(bmpInput.Width / 2, bmpInput.Height / 2);
            List<Point> lstOriginalCoordinates_FromCenter = new List<Point>();
            Point ptUL = new Point(-ptCenter.X, -ptCenter.Y);
            Point ptUR = new Point(ptCenter.X, -ptCenter.Y);
            Point ptDL = new Point(-ptCenter.X, ptCenter.Y);
            Point ptDR = new Point(ptCenter.X, ptCenter.Y);
            lstOriginalCoordinates_FromCenter.Add(ptUL);
            lstOriginalCoordinates_FromCenter.Add(ptUR);
            lstOriginalCoordinates_FromCenter.Add(ptDR);
            lstOriginalCoordinates_FromCenter.Add(ptDL);

            List<Point> lstOriginalRotated_FromCenter = new List<Point>();

            // The bounds start at (0,0), so the box always contains the centre even if every
            // corner lands on one side.
            Point ptLeftBound = new Point(0, 0);
            Point ptRightBound = new Point(0, 0);
            for (int i = 0; i < 4; i++) {
                classRadialCoordinate rc = new classRadialCoordinate(lstOriginalCoordinates_FromCenter[i]);
                // Corners turn by minus the angle here, while output pixels later turn by plus it,
                // so sampling undoes this rotation.
                rc.Radians -= dblRadians;


                Point pt = rc.toPoint();
                if (pt.X < ptLeftBound.X) ptLeftBound.X = pt.X;
                if (pt.X > ptRightBound.X) ptRightBound.X = pt.X;
                if (pt.Y < ptLeftBound.Y) ptLeftBound.Y = pt.Y;
                if (pt.Y > ptRightBound.Y) ptRightBound.Y = pt.Y;
                lstOriginalRotated_FromCenter.Add(pt);
            }

            // The +1 counts both end pixels: corners spanning X from -3 to 3 give a width of 7,
            // and the offset of 3 below maps -3 to column 0 and 3 to column 6.
            Size szOutput = new Size(ptRightBound.X - ptLeftBound.X + 1, ptRightBound.Y - ptLeftBound.Y + 1);

            Point ptOffset = new Point(szOutput.Width / 2, szOutput.Height / 2);

            for (int i = 0; i < 4; i++) lstOriginalRotated_FromCenter[i] = classMath3.AddTwoPoints(lstOriginalRotated_FromCenter[i], ptOffset);
            Bitmap bmpEdges = new Bitmap(szOutput.Width, szOutput.Height);
            using (Graphics g = Graphics.FromImage(bmpEdges)) {
                // Fills the background in the transparent colour, then draws a black polygon that
                // joins the corners in order and closes from the last corner back to the first.
                g.FillRectangle(brTransparent, new RectangleF(0, 0, szOutput.Width, szOutput.Height));
                for (int i = 0; i < 4; i++) {
                    g.DrawLine(Pens.Black, lstOriginalRotated_FromCenter[i], lstOriginalRotated_FromCenter[(i + 1) % 4]);
                }
            }
            // Collects the pixels connected to the first shifted corner that share its colour; the
            // edge bitmap is needed only for this step and is disposed next.
            List<Point> lstClosedEdges = TraceLine(bmpEdges, lstOriginalRotated_FromCenter[0]);
            bmpEdges.Dispose();

            // Locked pixels are ones the fill below must neither paint nor pass through.
            bool[,] bPixelIsLocked = new bool[szOutput.Width, szOutput.Height];

            Bitmap bmpScratchpad = new Bitmap(szOutput.Width, szOutput.Height);
            using (Graphics g = Graphics.FromImage(bmpScratchpad)) {
                g.FillRectangle(brTransparent, new RectangleF(0, 0, bmpScratchpad.Width, bmpScratchpad.Height));
            }
            while (lstClosedEdges.Count > 0) {
                Point pt = lstClosedEdges[0];
                lstClosedEdges.RemoveAt(0);
                bPixelIsLocked[pt.X, pt.Y] = true;
                bmpScratchpad.SetPixel(pt.X, pt.Y, Color.Red);
            }
            // This repaint covers the red marks, so border pixels end in the transparent colour
            // and only bPixelIsLocked remembers them.
            using (Graphics g = Graphics.FromImage(bmpScratchpad)) {
                g.FillRectangle(brTransparent, new RectangleF(0, 0, bmpScratchpad.Width, bmpScratchpad.Height));
            }

            if (AutoResetProgressCounter) intProgressCounter = 0;
            //Fill the empty area using a fill algorithm
            Point ptStart = ptOffset;
            // Breadth-first fill from the centre of the output. A point can enter the queue more
            // than once, so the lock is checked and set when the point is taken out, not when it
            // is added.
            List<Point> lstQ = new List<Point>();
            lstQ.Add(ptStart);
            while (lstQ.Count > 0) {
                ptStart = lstQ[0];
                lstQ.RemoveAt(0);
                if (bPixelIsLocked[ptStart.X, ptStart.Y]) continue;
                bPixelIsLocked[ptStart.X, ptStart.Y] = true;

                if (ptStart.X > 1) {
                    Point pt1 = new Point(ptStart.X - 1, ptStart.Y);
                    if (!bPixelIsLocked[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                    }
                }
                if (ptStart.Y > 1) {
                    Point pt1 = new Point(ptStart.X, ptStart.Y - 1);
                    if (!bPixelIsLocked[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                    }
                }
                if (ptStart.X < bmpScratchpad.Width - 1) {
                    Point pt1 = new Point(ptStart.X + 1, ptStart.Y);
                    if (!bPixelIsLocked[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                    }
                }
                if (ptStart.Y < bmpScratchpad.Height - 1) {
                    Point pt1 = new Point(ptStart.X, ptStart.Y + 1);
                    if (!bPixelIsLocked[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                    }
                }

                // The vector from the output centre to this pixel, turned by the angle and added
                // to the source centre, gives the source pixel to copy.
                classRadialCoordinate ptRC = new classRadialCoordinate(ptOffset, ptStart);
                ptRC.Radians += dblRadians;

                Point pt2 = classMath3.AddTwoPoints(ptCenter, ptRC.toPoint());

                // Samples that fall outside the source are clamped to its nearest edge pixel
                // rather than skipped.
                if (pt2.X < 0) pt2.X = 0;
                if (pt2.X >= bmpInput.Width) pt2.X = bmpInput.Width - 1;
                if (pt2.Y < 0) pt2.Y = 0;
                if (pt2.Y >= bmpInput.Height) pt2.Y = bmpInput.Height - 1;

                bmpScratchpad.SetPixel(ptStart.X, ptStart.Y, bmpInput.GetPixel(pt2.X, pt2.Y));

                intProgressCounter++;

                // Progress is reported every 1024 filled pixels, and only while the worker is
                // running.
                if (bckRotate != null) {
                    if (bckRotate.IsBusy) {
                        if (intProgressCounter % 1024 == 0) bckRotate.ReportProgress(intProgressCounter);
                    }
                }
            }



            return bmpScratchpad;
        }

        /// <summary>
        /// Ignores the call while a job is running. Otherwise it stores the inputs, clears
        /// Image_Rotated so it reads null until the new result is ready, and starts the worker.
        /// </summary>
        public static void RotateImage_BackgroundWorker(Bitmap bmpSource, double dblRotateRadians) {
            if (bckRotate != null) {
                if (bckRotate.IsBusy) return;
            }
            bmpInput = bmpSource;
            dblRadians = dblRotateRadians;
            Init();
            _Image_Rotated = null;
            bckRotate.RunWorkerAsync();
        }


        /// <summary>
        /// Flood-fills from ptSeed over 8-connected pixels whose RGB matches the seed's, ignoring
        /// alpha, and returns them in visiting order; a null bitmap or an out-of-range seed gives
        /// an empty list.
        /// </summary>
        private static List<Point> TraceLine(Bitmap bmp, Point ptSeed) {
            if (bmp == null || ptSeed.X < 0 || ptSeed.Y < 0 || ptSeed.X >= bmp.Width || ptSeed.Y >= bmp.Height) return new List<Point>();
            bool[,] bTaggedPixels = new bool[bmp.Width, bmp.Height];
            Color clrBackground = bmp.GetPixel(ptSeed.X, ptSeed.Y);

            List<Point> lstQ = new List<Point>();
            lstQ.Add(ptSeed);
            // A pixel is tagged when it is queued, so each pixel is queued at most once; tagged
            // pixels of another colour are dropped and never examined again.
            bTaggedPixels[ptSeed.X, ptSeed.Y] = true;

            List<Point> lstResults = new List<Point>();
            while (lstQ.Count > 0) {
                //get a new seed
                Point ptStart = lstQ[0];
                lstQ.RemoveAt(0);

                Color clrStart = bmp.GetPixel(ptStart.X, ptStart.Y);
                if (clrStart.R != clrBackground.R || clrStart.G != clrBackground.G || clrStart.B != clrBackground.B) continue;
                if (lstResults.Contains(ptStart)) continue;

                lstResults.Add(ptStart);

                if (ptStart.X > 0) {
                    Point pt1 = new Point(ptStart.X - 1, ptStart.Y);
                    if (!bTaggedPixels[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                        bTaggedPixels[pt1.X, pt1.Y] = true;
                    }
                }
                if (ptStart.Y > 0) {
                    Point pt1 = new Point(ptStart.X, ptStart.Y - 1);
                    if (!bTaggedPixels[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                        bTaggedPixels[pt1.X, pt1.Y] = true;
                    }
                }
                if (ptStart.X < bmp.Width - 1) {
                    Point pt1 = new Point(ptStart.X + 1, ptStart.Y);
                    if (!bTaggedPixels[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                        bTaggedPixels[pt1.X, pt1.Y] = true;
                    }
                }
                if (ptStart.Y < bmp.Height - 1) {
                    Point pt1 = new Point(ptStart.X, ptStart.Y + 1);
                    if (!bTaggedPixels[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                        bTaggedPixels[pt1.X, pt1.Y] = true;
                    }
                }

                // Diagonal steps let the region follow one-pixel lines whose pixels touch only at
                // corners, as a drawn slanted edge does.
                if (ptStart.X > 0 && ptStart.Y > 0) {
                    Point pt1 = new Point(ptStart.X - 1, ptStart.Y - 1);
                    if (!bTaggedPixels[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                        bTaggedPixels[pt1.X, pt1.Y] = true;
                    }
                }
                if (ptStart.X < bmp.Width - 1 && ptStart.Y > 0) {
                    Point pt1 = new Point(ptStart.X + 1, ptStart.Y - 1);
                    if (!bTaggedPixels[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                        bTaggedPixels[pt1.X, pt1.Y] = true;
                    }
                }
                if (ptStart.X < bmp.Width - 1 && ptStart.Y < bmp.Height - 1) {
                    Point pt1 = new Point(ptStart.X + 1, ptStart.Y + 1);
                    if (!bTaggedPixels[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                        bTaggedPixels[pt1.X, pt1.Y] = true;
                    }
                }
                if (ptStart.X > 0 && ptStart.Y < bmp.Height - 1) {
                    Point pt1 = new Point(ptStart.X - 1, ptStart.Y + 1);
                    if (!bTaggedPixels[pt1.X, pt1.Y]) {
                        lstQ.Add(pt1);
                        bTaggedPixels[pt1.X, pt1.Y] = true;
                    }
                }
            }
            return lstResults;
        }
    }
}
