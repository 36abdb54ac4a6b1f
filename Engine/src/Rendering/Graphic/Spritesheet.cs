using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;


namespace Engine.Rendering.Graphic;

/// <summary>
/// Grid of equal cells cut from a texture, with an animation window of AnimationColumns by
/// AnimationRows starting at ColumnStart and RowStart.
/// </summary>
public class Spritesheet
{
    public Texture2D Texture { get; set; } = null!;
    public int ColumnStart { get; set; } = 0;
    public int RowStart { get; set; } = 0;
    public int Columns { get; set; }
    public int Rows { get; set; }
    public int AnimationColumns { get; set; } = 10;
    public int AnimationRows { get; set; } = 10;
    public float CellSizeX { get; set; }
    public float CellSizeY { get; set; }
    public string[]? AnimationNames { get; set; }
    public float[]? AnimationFrameTimes { get; set; }
    public bool IsRowBased { get; set; } = false;
    public bool IsAnimation { get; set; } = false;

    public Spritesheet(Texture2D texture, int columns, int rows)
    {
        Texture = texture;
        Columns = columns;
        Rows = rows;
        ColumnStart = 0;
        RowStart = 0;
        AnimationColumns = columns;
        AnimationRows = rows;
        // Cell size is texture size over the grid count; a 256 wide texture with 8 columns gives
        // 32.
        CellSizeX = texture.Width / (float)columns;
        CellSizeY = texture.Height / (float)rows;
    }

    public Spritesheet(Texture2D texture, int columns, int rows, int startCol, int startRow, int animCols, int animRows)
    {
        Texture = texture;
        Columns = columns;
        Rows = rows;
        ColumnStart = startCol;
        RowStart = startRow;
        AnimationColumns = animCols;
        AnimationRows = animRows;
        CellSizeX = texture.Width / (float)columns;
        CellSizeY = texture.Height / (float)rows;
    }

    /// <summary>
    /// Get a Sprite from the spritesheet using column and row coordinates
    /// </summary>
    public Sprite? GetSpriteAt(int col, int row)
    {
        // Columns and rows here are absolute sheet coordinates, so cells before the window's start
        // return null.
        if (col < ColumnStart || row < RowStart)
            return null;

        int actualCol = col - ColumnStart;
        int actualRow = row - RowStart;

        // A cell must sit inside both the animation window and the full grid, or null is returned.
        if (actualCol >= AnimationColumns || actualRow >= AnimationRows)
            return null;

        if (col >= Columns || row >= Rows || actualCol < 0 || actualRow < 0)
            return null;

        // The sprite's Size is the cell's size and its Position the cell's pixel offset: column 2
        // at 32 wide gives X 64.
        var sprite = new Sprite(Texture, new Vector2(CellSizeX, CellSizeY));
        sprite.Position = new Vector2((actualCol + ColumnStart) * CellSizeX, (actualRow + RowStart) * CellSizeY);
        sprite.Texture = Texture;
        return sprite;
    }

    /// <summary>
    /// Get a Sprite from the spritesheet using linear index
    /// </summary>
    public Sprite? GetSpriteAt(int index)
    {
        // The index counts across the animation window row by row, then is passed on as an
        // absolute column and row.
        if (index < 0 || index >= AnimationColumns * AnimationRows)
            return null;

        int row = index / AnimationColumns;
        int col = index % AnimationColumns;
        return GetSpriteAt(col + ColumnStart, row + RowStart);
    }

    

    /// <summary>
    /// Check if the spritesheet has a valid sprite at the given coordinates
    /// </summary>
    public bool IsInBounds(int col, int row)
    {
        return col >= 0 && col < Columns && row >= 0 && row < Rows;
    }
}
