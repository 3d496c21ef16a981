/*
 * Turns a System.Drawing.Rectangle into an XML element and reads one back. XML_GetNode builds a
 * Rectangle element that holds the title as text, followed by X, Y, Width and Height children in
 * that order. Xml_Get depends on that order, so the two methods must change together.
 */
using System;
using System.Xml;
using System.Drawing;

namespace Math3
{
    public class Xml_Rec
    {
        private const string conNode_Rectangle = "Rectangle";
        private const string conNode_Rectangle_X = "X";
        private const string conNode_Rectangle_Y = "Y";
        private const string conNode_Rectangle_Width = "Width";
        private const string conNode_Rectangle_Height = "Height";


        /// <summary>
        /// The element is only created by xDoc, not added to it, so the caller must append the
        /// returned node. The title is set before the children are appended because setting
        /// InnerText replaces every existing child.
        /// </summary>
        public static XmlNode XML_GetNode(ref XmlDocument xDoc, Rectangle rec, string strTitle)
        {
            XmlElement xEle = xDoc.CreateElement(conNode_Rectangle);
            xEle.InnerText = strTitle;

            XmlElement xEleX = xDoc.CreateElement(conNode_Rectangle_X);
            xEleX.InnerText = rec.Location.X.ToString();
            xEle.AppendChild(xEleX);

            XmlElement xEleY = xDoc.CreateElement(conNode_Rectangle_Y);
            xEleY.InnerText = rec.Location.Y.ToString();
            xEle.AppendChild(xEleY);

            XmlElement xEleW = xDoc.CreateElement(conNode_Rectangle_Width);
            xEleW.InnerText = rec.Width.ToString();
            xEle.AppendChild(xEleW);

            XmlElement xEleH = xDoc.CreateElement(conNode_Rectangle_Height);
            xEleH.InnerText = rec.Height.ToString();
            xEle.AppendChild(xEleH);

            return xEle;
        }

        /// <summary>
        /// Finds the X element by name, past the title text that XML_GetNode puts first (an empty
        /// title leaves none), and takes the next three siblings as Y, Width and Height.
        /// </summary>
        public static Rectangle Xml_Get(ref XmlNode xNode)
        {
            XmlNode xNode_X = xNode[conNode_Rectangle_X];
            // Y, Width and Height are found by position, so any node placed between the children
            // shifts them. If there is no X child, xNode_X is null and this line throws.
            XmlNode xNode_Y = xNode_X.NextSibling;
            XmlNode xNode_W = xNode_Y.NextSibling;
            XmlNode xNode_H = xNode_W.NextSibling;

            // Convert.ToInt32 throws a FormatException on text that is not an integer.
            int intX = Convert.ToInt32(xNode_X.InnerText);
            int intY = Convert.ToInt32(xNode_Y.InnerText);
            int intW = Convert.ToInt32(xNode_W.InnerText);
            int intH = Convert.ToInt32(xNode_H.InnerText);

            return new Rectangle(intX, intY, intW, intH);
        }
    }//class
}
