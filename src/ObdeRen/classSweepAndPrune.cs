using System.Collections.Generic;
using System.Drawing;

namespace ObdeRen
{
    /// <summary>
    /// Finds the element under a point. lstElements keeps the order of adding; beside it the
    /// elements are kept sorted by their left edge, so a search sweeps only those that start at or
    /// before the point. Call Reset after rectangles have moved.
    /// </summary>
    public class classSweepAndPrune
    {
        public class classElement
        {
            public object obj = null;
            public Rectangle rec = new Rectangle();
        }

        public List<classElement> lstElements = new List<classElement>();
        private List<classElement> lstSorted = new List<classElement>();

        public void Add(ref classElement cEle)
        {
            lstElements.Add(cEle);
            lstSorted.Insert(SortedIndex(cEle.rec.Left), cEle);
        }

        public void Sub(ref classElement cEle)
        {
            lstElements.Remove(cEle);
            lstSorted.Remove(cEle);
        }

        public void Reset()
        {
            lstSorted.Clear();
            foreach (classElement cEle in lstElements)
                lstSorted.Insert(SortedIndex(cEle.rec.Left), cEle);
        }

        /// <summary>
        /// Returns null when no element's rectangle holds the point.
        /// </summary>
        public classElement Search(Point pt)
        {
            foreach (classElement cEle in lstSorted)
            {
                if (cEle.rec.Left > pt.X) break;
                if (cEle.rec.Contains(pt)) return cEle;
            }
            return null;
        }

        // After the last element starting at or before intLeft, so equal edges keep their order.
        private int SortedIndex(int intLeft)
        {
            int intIndex = 0;
            while (intIndex < lstSorted.Count && lstSorted[intIndex].rec.Left <= intLeft) intIndex++;
            return intIndex;
        }
    }
}
