/// <summary>
/// Side of a tile that a neighbouring tile is linked on.
/// </summary>
public enum LinkDir
{
    None,
    Up,
    Down,
    Left,
    Right
}
