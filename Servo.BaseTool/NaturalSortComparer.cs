/*
 * Compares two strings by walking both at once. Digit runs are compared by numeric value and other
 * characters one at a time by character code; when one string runs out, the lengths left over
 * decide.
 */
using System;
using System.Collections.Generic;

namespace Servo.BaseTool
{
    /// <summary>
    /// Orders strings with their digit runs compared as numbers: P0-2 before P0-10.
    /// </summary>
    public class NaturalSortComparer : IComparer<string>
    {
        public int Compare(string x, string y)
        {
            // A null sorts before any string, and two nulls are equal.
            if (x == null || y == null) return string.Compare(x, y, StringComparison.Ordinal);
            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped so "007" and "7" compare equal; a run of only
                    // zeros becomes empty and ranks lowest.
                    var nx = x.Substring(si, i - si).TrimStart('0');
                    var ny = y.Substring(sj, j - sj).TrimStart('0');
                    // Without leading zeros a longer run is the larger number, so long runs
                    // compare without overflow: "10" against "2" is decided by length, 2 > 1.
                    int c = nx.Length != ny.Length ? nx.Length.CompareTo(ny.Length) : string.Compare(nx, ny, StringComparison.Ordinal);
                    if (c != 0) return c;
                }
                else
                {
                    int c = x[i].CompareTo(y[j]);
                    if (c != 0) return c;
                    i++;
                    j++;
                }
            }
            // The remainders decide: "P0-2" against "P0-2a" leaves 0 and 1, so the shorter string
            // comes first.
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}
