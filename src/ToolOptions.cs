/// <summary>
/// Eraser sizes
/// </summary>
public enum EraserSize
{
    /// <summary>4 pixels</summary>
    Small = 0,
    /// <summary>6 pixels</summary>
    Medium = 1,
    /// <summary>8 pixels</summary>
    Large = 2,
    /// <summary>10 pixels</summary>
    ExtraLarge = 3
}
/// <summary>
/// Selection states
/// </summary>
public enum SelectionState
{
    /// <summary>No selection</summary>
    None = 0,
    /// <summary>An area of the picture is selected</summary>
    Selected = 1,
    /// <summary>A pasted image floats as the selection</summary>
    Pasted = 2
}
/// <summary>
/// Line widths
/// </summary>
public enum LineThickness
{
    /// <summary>1 pixel</summary>
    Width1 = 0,
    /// <summary>2 pixels</summary>
    Width2 = 1,
    /// <summary>3 pixels</summary>
    Width3 = 2,
    /// <summary>4 pixels</summary>
    Width4 = 3,
    /// <summary>5 pixels</summary>
    Width5 = 4
}
/// <summary>
/// Zoom levels
/// </summary>
public enum ZoomLevel
{
    /// <summary>1x</summary>
    Zoom100 = 0,
    /// <summary>2x</summary>
    Zoom200 = 1,
    /// <summary>4x</summary>
    Zoom400 = 2,
    /// <summary>8x</summary>
    Zoom800 = 3
}
/// <summary>
/// Spray densities
/// </summary>
public enum SprayDensityLevel
{
    /// <summary>9 dots</summary>
    Small = 0,
    /// <summary>17 dots</summary>
    Medium = 1,
    /// <summary>25 dots</summary>
    Large = 2
}
/// <summary>
/// Fill styles of rectangle and ellipse
/// </summary>
public enum FillStyle
{
    /// <summary>Outline only</summary>
    Outline = 0,
    /// <summary>Filled with the fill colour, outlined with the drawing colour</summary>
    FilledWithOutline = 1,
    /// <summary>Filled with the drawing colour</summary>
    Filled = 2
}
/// <summary>
/// Self defined enums for paint tools
/// </summary>
public enum Tool
{
    /// <summary>Tool for Brush</summary>
    Brush = 0,
    /// <summary>Tool for Ellipse</summary>
    Ellipse = 1,
    /// <summary>Tool for eraser</summary>
    Eraser = 2,
    /// <summary>Tool for eye dropper</summary>
    EyeDropper = 3,
    /// <summary>Tool for Fill color</summary>
    Fill = 4,
    /// <summary>Tool for Line</summary>
    Line = 5,
    /// <summary>Tool for Pen</summary>
    Pen = 6,
    /// <summary>Tool for Rectangle</summary>
    Rectangle = 7,
    /// <summary>Tool for Round rectangle</summary>
    RoundRect = 8,
    /// <summary>Tool for Select area</summary>
    Selection = 9,
    /// <summary>Tool for Spray</summary>
    Spray = 10,
    /// <summary>Tool for text</summary>
    Text = 11,
    /// <summary>Tool for zoom</summary>
    Zoom = 12
}
/// <summary>
/// Brush shapes
/// </summary>
public enum BrushShape
{
    /// <summary>Circle 7</summary>
    RoundLarge = 0,
    /// <summary>Circle 5</summary>
    RoundMedium = 1,
    /// <summary>Circle 2</summary>
    RoundSmall = 2,
    /// <summary>Square 7</summary>
    SquareLarge = 3,
    /// <summary>Square 5</summary>
    SquareMedium = 4,
    /// <summary>Square 3</summary>
    SquareSmall = 5,
    /// <summary>"/" line 7</summary>
    SlashLarge = 6,
    /// <summary>"/" line 5</summary>
    SlashMedium = 7,
    /// <summary>"/" line 3</summary>
    SlashSmall = 8,
    /// <summary>"\" line 7</summary>
    BackslashLarge = 9,
    /// <summary>"\" line 5</summary>
    BackslashMedium = 10,
    /// <summary>"\" line 3</summary>
    BackslashSmall = 11
}
/// <summary>
/// Text backgrounds
/// </summary>
public enum TextBackground
{
    /// <summary>Drawn on the fill colour</summary>
    Opaque = 0,
    /// <summary>Drawn without a background</summary>
    Transparent = 1
}
