/// <summary>
/// Text alignment options
/// </summary>
public enum Alignment
{
    /// <summary>Align left</summary>
    Left = 0,
    /// <summary>Align center</summary>
    Center = 1,
    /// <summary>Align right</summary>
    Right = 2,
    /// <summary>Justify</summary>
    Justify = 3
}
/// <summary>
/// Orientation options
/// </summary>
public enum Orientation
{
    /// <summary>Horizontal</summary>
    Horizontal = 0,
    /// <summary>Vertical</summary>
    Vertical = 1,
    /// <summary>Diagonal</summary>
    Diagonal = 2
}
/// <summary>
/// Image file formats
/// </summary>
public enum FileFormat
{
    /// <summary>Bitmap</summary>
    Bmp = 0,
    /// <summary>PNG</summary>
    Png = 1,
    /// <summary>JPEG</summary>
    Jpeg = 2,
    /// <summary>GIF</summary>
    Gif = 3,
    /// <summary>TIFF</summary>
    Tiff = 4
}
/// <summary>
/// Border style options
/// </summary>
public enum BorderStyle
{
    /// <summary>No border</summary>
    None = 0,
    /// <summary>Solid border</summary>
    Solid = 1,
    /// <summary>Dashed border</summary>
    Dashed = 2,
    /// <summary>Dotted border</summary>
    Dotted = 3
}
/// <summary>
/// Scroll mode options
/// </summary>
public enum ScrollMode
{
    /// <summary>Fixed</summary>
    Fixed = 0,
    /// <summary>Automatic</summary>
    Auto = 1,
    /// <summary>Manual</summary>
    Manual = 2
}
/// <summary>
/// Log levels
/// </summary>
public enum LogLevel
{
    /// <summary>Debug</summary>
    Debug = 0,
    /// <summary>Information</summary>
    Info = 1,
    /// <summary>Error</summary>
    Error = 2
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
/// Menu commands
/// </summary>
public enum MenuCommand
{
    /// <summary>New file</summary>
    New = 0,
    /// <summary>Open file</summary>
    Open = 1,
    /// <summary>Save file</summary>
    Save = 2,
    /// <summary>Save file as</summary>
    SaveAs = 3,
    /// <summary>Print</summary>
    Print = 4,
    /// <summary>Undo action</summary>
    Undo = 5,
    /// <summary>Redo action</summary>
    Redo = 6,
    /// <summary>Cut area</summary>
    Cut = 7,
    /// <summary>Copy area</summary>
    Copy = 8,
    /// <summary>Paste area</summary>
    Paste = 9,
    /// <summary>Select all</summary>
    SelectAll = 10,
    /// <summary>Exit</summary>
    Exit = 11
}
/// <summary>
/// View modes
/// </summary>
public enum ViewMode
{
    /// <summary>Normal view</summary>
    Normal = 0,
    /// <summary>Full screen view</summary>
    FullScreen = 1
}
