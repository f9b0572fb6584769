/// <summary>
/// Nine touch regions: top, middle and bottom rows, each with left and right variants.
/// </summary>
public enum TouchPosition
{
    Top,
    Middle,
    Bottom,
    TopLeft,
    TopRight,
    MiddleLeft,
    MiddleRight,
    BottomLeft,
    BottomRight
}
