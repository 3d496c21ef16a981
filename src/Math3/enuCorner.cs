/*
 * Four corner values, 0 to 3; _num equals their count, 4.
 */
namespace Math3
{
    public enum enuCorner { TL = 0, TR, BR, BL, _num };
}
