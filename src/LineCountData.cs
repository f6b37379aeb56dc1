/*
 * Keeps a fixed max and a current count clamped to 0 through max - 1, so a count of 3 starts at 2.
 */
using UnityEngine;

internal class LineCountData
{
    public readonly int max;
    private int m_curr;
    public LineCountData(int count)
    {
        max = count;
        curr = count;
    }
    public int curr
    {
        get { return m_curr; }
        set
        {
            m_curr = Mathf.Clamp(value, 0, max - 1);
        }
    }
}
