/*
 * Pairs a DevelopLine with a stored position.
 */
using UnityEngine;

class LineData
{
    public DevelopLine  data;
    public Vector3      pos;
}
