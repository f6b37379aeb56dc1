/*
 * A tile that stores the names of its neighbours in four directions. It can report whether a name
 * is linked and in which direction. SetLink overwrites one direction at a time, and LinkDir values
 * other than the four sides change nothing.
 */
using UnityEngine;

public class TileBase : MonoBehaviour
{
    protected  string  m_Up      = string.Empty;
    protected  string  m_Down    = string.Empty;
    protected  string  m_Left    = string.Empty;
    protected  string  m_Right   = string.Empty;

    public void SetPosition(Vector2 pos)
    {
        transform.position = pos;
    }

    public void SetLink(LinkDir dir, string name)
    {
        switch (dir)
        {
            case LinkDir.Up:
                m_Up = name;
                break;
            case LinkDir.Down:
                m_Down = name;
                break;
            case LinkDir.Left:
                m_Left = name;
                break;
            case LinkDir.Right:
                m_Right = name;
                break;
        }    
    }

    public bool IsLinkCheck(string name)
    {
        return (m_Up.Equals(name) || m_Down.Equals(name) || m_Left.Equals(name) || m_Right.Equals(name));
    }
    public LinkDir GetDirection(string name)
    {
             // Up, Down, Left and Right are checked in that order, so a name linked in two
             // directions reports the first one. LinkDir.None means there is no match.
             if (m_Up.Equals(name))      return LinkDir.Up;
        else if (m_Down.Equals(name))    return LinkDir.Down;
        else if (m_Left.Equals(name))    return LinkDir.Left;
        else if (m_Right.Equals(name))   return LinkDir.Right;

        return LinkDir.None;
    }


    public void LogToLinkObjects()
    {
        // Prints the tile's GameObject name first, then each direction label with its link.
        Debug.LogFormat("{8} [{0}{1}] [{2}{3}] [{4}{5}] [{6}{7}]", "Up:", m_Up, "Down:", m_Down, "Left:", m_Left, "Right:", m_Right, name);
    }
}
