/*
 * Stores objects under 2-D points in an unbalanced binary search tree and finds them by exact
 * point. The tree is keyed on each point's "X;Y" text. Insert and Search walk the same path down
 * from cRoot, comparing keys with string.Compare. Objects inserted under an equal key share one
 * node's list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Math3 {
    public class classPointTree {
        /// <summary>
        /// One tree node: ptf is its key point, left holds keys that compare lower, right holds
        /// keys that compare higher, and lstData keeps every object inserted under this key in
        /// insertion order.
        /// </summary>
        public class classPointTreeElement {
            public PointF ptf;
            public classPointTreeElement left = null, right = null;
            public classPointTreeElement YTreeRoot = null;
            public List<object> lstData = new List<object>();
            
            public classPointTreeElement(PointF _ptf, ref object obj) {
                ptf = _ptf;
                lstData.Add(obj);
            }
        }

        classPointTreeElement cRoot = null;


        /// <summary>
        /// The first insert becomes the root, and later ones descend until they reach an empty
        /// child, so the tree's shape depends on insert order and sorted input turns it into a
        /// chain.
        /// </summary>
        public void Insert(PointF ptf, ref object data) {
            if (cRoot == null) {
                cRoot = new classPointTreeElement(ptf, ref data);
                return;
            }
            classPointTreeElement ptr = cRoot;
            string ptfString = getPointString(ptf);
            while (true) {
                string ptrString = getPointString(ptr.ptf);
                // The comparison is textual, not numeric: "10;0" sorts before "9;0", so neighbours
                // in the tree need not be numeric neighbours.
                int Comparison = string.Compare(ptfString, ptrString);
                if (Comparison > 0) {
                    if (ptr.right != null) ptr = ptr.right;
                    else {
                        ptr.right = new classPointTreeElement(ptf, ref data); break;
                    }
                } else if (Comparison < 0) {
                    if (ptr.left != null) ptr = ptr.left;
                    else {
                        ptr.left = new classPointTreeElement(ptf, ref data); break;
                    }
                } else {
                    ptr.lstData.Add(data);
                    break;
                }
            }

        }

        private string getPointString(PointF ptf) {
            // Point (3,4) becomes "3;4"; a ';' can stand in neither number, so (1.5,2) and (1,5.2)
            // keep apart.
            return ptf.X.ToString() + ";" + ptf.Y.ToString();
        }

        /// <summary>
        /// Whole-number coordinates widened to float produce the same key text as a PointF with
        /// those values.
        /// </summary>
        public List<object> Search(Point pt) {
            PointF ptf = new PointF(pt.X, pt.Y);
            return Search(ptf);
        }
        public List<object> Search(PointF ptf) {
            if (cRoot == null) return new List<object>();
            classPointTreeElement ptr = cRoot;
            string ptfString = getPointString(ptf);

            while (true) {
                string ptrString = getPointString(ptr.ptf);
                int Comparison = string.Compare(ptfString, ptrString);

                if (Comparison > 0) {
                    if (ptr.right != null) ptr = ptr.right;
                    else {
                        return new List<object>();
                    }
                } else if (Comparison < 0) {
                    if (ptr.left != null) ptr = ptr.left;
                    else {
                        return new List<object>();
                    }

                } else {
                    // This is the node's own list, not a copy, so changes the caller makes show up
                    // in later searches; a miss returns a fresh empty list instead.
                    return ptr.lstData;
                }
            }
        }

    }
}
