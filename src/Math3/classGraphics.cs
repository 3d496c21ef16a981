/*
 * Static GDI+ helpers for bitmaps and text. They compare two bitmaps by their PNG encoding, draw
 * or copy a bitmap with its alpha scaled through a ColorMatrix, and make a grayscale copy. They
 * also fit text into a rectangle. The text path runs through DrawString: the short overload
 * defaults to left alignment, and the full one shrinks the font until the text's area fits. It
 * then splits the text into lines at break characters, using CutToWidth when a single word is too
 * wide, and draws the lines from the top down.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;


namespace Math3
{
    public class classGraphics
    {
        public enum enuAlign
        {
            Left = 0,
            Center = 1,
            Right = 2,
        }

        public static bool ImagesAreTheSame(Bitmap firstImage, Bitmap secondImage)
        {
            // Two nulls count as equal, and one null against a bitmap counts as unequal.
            if (firstImage == null || secondImage == null) return secondImage == firstImage;

            MemoryStream ms = new MemoryStream();
            firstImage.Save(ms, ImageFormat.Png);
            string firstBitmap = Convert.ToBase64String(ms.ToArray());
            // The second save then writes from the start of the same stream, over the first
            // image's bytes, instead of after them.
            ms.Position = 0; //we've already read it; so we need to revert it back

            //repeat the save process for secondImage
            secondImage.Save(ms, ImageFormat.Png);
            string secondBitmap = Convert.ToBase64String(ms.ToArray());

            // Equality here is of the PNG encodings, compared as Base64 text.
            return firstBitmap.Equals(secondBitmap);
        }

        public static void DrawOpacity(ref Graphics g, ref Bitmap bmp, Point pt, float fltOpacity)
        {
            // A new ColorMatrix is the identity, and Matrix33 scales alpha only. A value of 0.5
            // therefore draws an opaque pixel at about half alpha and leaves its colour channels
            // unchanged.
            ColorMatrix objColorMatrix = new ColorMatrix();
            objColorMatrix.Matrix33 = fltOpacity;
            ImageAttributes objImageAttributes = new ImageAttributes();
            objImageAttributes.SetColorMatrix(objColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            g.DrawImage(bmp, new Rectangle(pt.X, pt.Y, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, objImageAttributes);
            objImageAttributes.Dispose();
        }

        /// <summary>
        /// The matrix sets each of R, G and B to 0.3R + 0.59G + 0.11B and keeps alpha, so pure red
        /// (255, 0, 0) becomes 76.5 on all three channels before rounding. The result is a new
        /// bitmap that the caller owns, and the original is left unchanged.
        /// </summary>
        public static Bitmap MakeGrayscale3(Bitmap original)
        {
            //create a blank bitmap the same size as original
            Bitmap newBitmap = new Bitmap(original.Width, original.Height);

            //get a graphics object from the new image
        using (Graphics g = Graphics.FromImage(newBitmap))
            {
            //create the grayscale ColorMatrix
                ColorMatrix colorMatrix = new ColorMatrix(
                   new float[][]
                   {
         new float[] {.3f, .3f, .3f, 0, 0},
         new float[] {.59f, .59f, .59f, 0, 0},
         new float[] {.11f, .11f, .11f, 0, 0},
         new float[] {0, 0, 0, 1, 0},
         new float[] {0, 0, 0, 0, 1}
                   });

                //create some image attributes
                using (ImageAttributes attributes = new ImageAttributes())
                {

                    //set the color matrix attribute
                    attributes.SetColorMatrix(colorMatrix);

                    //draw the original image on the new image
                    //using the grayscale color matrix
                    g.DrawImage(original, new Rectangle(0, 0, original.Width, original.Height),
                                0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attributes);
                }

                return newBitmap;
            }

        }

        /// <summary>
        /// fltEffect is subtracted from full opacity, so 0.3 yields a copy at 0.7 alpha. A null
        /// from SetImageOpacity passes through the cast as null.
        /// </summary>
        public static Bitmap Get_FlashedBitmap(Bitmap bmp, float fltEffect)
        {
            //Make sure the image being flashed is semi-transparent
            return (Bitmap)SetImageOpacity(bmp, 1.0f - fltEffect);
        }
            /// <summary>
            /// Draws the image into a new bitmap of the same size through an alpha-scaling matrix,
            /// as DrawOpacity does, and returns that copy.
            /// </summary>
            public static Image SetImageOpacity(Image image, float opacity)
            {
                // Any failure is shown in a message box and becomes a null return, so callers must
                // check for null.
                try
                {
                    //create a Bitmap the size of the image provided  
                    Bitmap bmp = new Bitmap(image.Width, image.Height);

                    //create a graphics object from the image  
                    using (Graphics gfx = Graphics.FromImage(bmp))
                    {

                        //create a color matrix object  
                        ColorMatrix matrix = new ColorMatrix();

                        //set the opacity  
                        matrix.Matrix33 = opacity;

                        //create image attributes  
                        ImageAttributes attributes = new ImageAttributes();

                        //set the color(opacity) of the image  
                        attributes.SetColorMatrix(matrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                        //now draw the image  
                        gfx.DrawImage(image, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                        attributes.Dispose();
                    }
                    return bmp;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return null;
                }
            }

            public static void DrawString(string strText, string strFontFamilyName, Color clr, Rectangle rec, ref Graphics g )
        {
            DrawString(strText, strFontFamilyName, clr, rec, ref g, enuAlign.Left);
        }
        public static void DrawString(string strText, string strFontFamilyName, Color clr, Rectangle rec, ref Graphics g, enuAlign eAlign)
        {
            Font fnt = null;

            List<string> lstTemp = new List<string>();

            SolidBrush bsh = new SolidBrush(clr);

            // The fitting target is 80% of the rectangle's area; a 200 by 100 rectangle gives
            // 16000 square pixels.
            int intArea = (int)(rec.Width * rec.Height * 0.8);
            // The loop decrements before it measures, so the first size tried is 72.
            int intSize = 73;
            int _intArea = 0;

            //find the optimal size of the text.
            Size sz;
            // The text is measured as a single line, so the chosen size only roughly matches the
            // wrapped layout. The loop also runs once more after size 8 fails, so 7 is the
            // smallest size used.
            do
            {
                intSize--;
                if (fnt != null) fnt.Dispose();
                fnt = new Font(strFontFamilyName, intSize);
                sz = TextRenderer.MeasureText(strText, fnt);
                _intArea = sz.Width * sz.Height;

            } while (_intArea > intArea && intSize >= 8);

            //divide the text into lines
            // and save them into the list

            string strRemainingText = strText;
            char[] spaceSymbols = " .,-:!?".ToArray();
            // Holds the longest prefix, ending before a break character, that has fitted so far.
            string strLast = "";

            while (strRemainingText.Length > 0)
            {
                // Searching from just past strLast extends the candidate to the next break. Take
                // "ab cd ef" in a rectangle that fits "ab" but not "ab cd": k is 2, "ab" fits and
                // becomes strLast, then k is 5, "ab cd" is too wide, so "ab" is stored and "cd ef"
                // remains.
                int k = strRemainingText.IndexOfAny(spaceSymbols, strLast.Length + 1);

                if (k > 0)
                {
                    string strTempActual = strRemainingText.Substring(0, k);
                    if (TextRenderer.MeasureText(strTempActual, fnt).Width > rec.Width)
                    {
                        // With no fitting prefix, the first word alone is too wide, so it is cut
                        // by characters instead.
                        if (strLast.Length == 0) strLast = CutToWidth(strRemainingText, fnt, rec);
                        lstTemp.Add(strLast);
                        strRemainingText = strRemainingText.Substring(strLast.Length).Trim();
                        strLast = "";
                    }
                    else
                        strLast = strTempActual;
                }

                else if (strLast.Length > 0 && TextRenderer.MeasureText(strRemainingText, fnt).Width > rec.Width)
                {
                    // No break is left, but the rest is too wide: the line built so far ends here.
                    lstTemp.Add(strLast);
                    strRemainingText = strRemainingText.Substring(strLast.Length).Trim();
                    strLast = "";
                }
                else
                {
                    // Reached when the rest fits, or when nothing fitted before the last break;
                    // either way the rest goes in as one line.
                    lstTemp.Add(strRemainingText);
                    strRemainingText = "";
                }
            }

            int intY = rec.Top;
            //find the width and height of the line at hand.
            for (int intA = 0; intA < lstTemp.Count; intA++)
            {
                string strTemp = lstTemp[intA];
                Size szLine = TextRenderer.MeasureText(strTemp, fnt);

                switch (eAlign)
                {
                    case enuAlign.Left:
                        g.DrawString(strTemp, fnt, bsh, new Point(rec.Left, intY));
                        break;
                    case enuAlign.Center:
                        // With rec.Left 10, rec.Width 200 and a 120-pixel line, x is 10 + 40 = 50.
                        g.DrawString(strTemp, fnt, bsh, new Point(rec.Left + (rec.Width - szLine.Width) / 2, intY));
                        break;
                    case enuAlign.Right:
                        g.DrawString(strTemp, fnt, bsh, new Point(rec.Right - szLine.Width, intY));
                        break;
                }
                intY = intY + szLine.Height;

            }
            fnt.Dispose();
            bsh.Dispose();
        }

        /// <summary>
        /// Grows a prefix one character at a time, measuring each one, and stops after the first
        /// prefix that measures wider than rec.
        /// </summary>
        private static string CutToWidth(string strText, Font fnt, Rectangle rec)
        {
            int intSize = 0;
            do
            {
                intSize++;

                if (TextRenderer.MeasureText(strText.Substring(0, intSize), fnt).Width > rec.Width)
                {
                    intSize++;
                    break;
                }

            } while (intSize < strText.Length);

            // Text that never measures too wide, or a cut that reaches the full length, is
            // returned whole.
            if (intSize > 0 && intSize < strText.Length)
                return strText.Substring(0, intSize);
            else
                return strText;

        }




    }//class
}
