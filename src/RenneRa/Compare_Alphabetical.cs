using System.Collections.Generic;

namespace RenneRa
{
    /// <summary>
    /// Orders strings by the place of each character in classALLETO_BinaryTree.conAlphabeticalOrder;
    /// characters not in it come after those that are, by code. A string that is the start of
    /// another comes first.
    /// </summary>
    public class Compare_Alphabetical : IComparer<string>
    {
        public int Compare(string strA, string strB)
        {
            for (int i = 0; i < strA.Length && i < strB.Length; i++)
            {
                int intCompare = Rank(strA[i]).CompareTo(Rank(strB[i]));
                if (intCompare != 0) return intCompare;
            }
            return strA.Length.CompareTo(strB.Length);
        }

        private static int Rank(char chr)
        {
            int intRank = classALLETO_BinaryTree.conAlphabeticalOrder.IndexOf(chr);
            return intRank >= 0 ? intRank : classALLETO_BinaryTree.conAlphabeticalOrder.Length + chr;
        }
    }
}
