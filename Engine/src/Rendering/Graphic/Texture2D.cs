using StbImageSharp;
using OpenTK.Graphics.OpenGL;
using System;
using System.IO;

namespace Engine.Rendering.Graphic;

/// <summary>
/// OpenGL texture loaded from an image file, with nearest filtering and RGBA pixels.
/// </summary>
public class Texture2D : IDisposable
{
    /// <summary>
    /// Default asset folders probed when a texture path isn't found directly.
    /// If a caller passes just a file name (e.g. "player.png"), the engine will
    /// look for it here so users don't have to write the full path every time.
    /// </summary>
    private static readonly string[] ProbeFolders = new[]
    {
        "Assets/Textures",
        "Assets/Images"
    };

    /// <summary>
    /// Resolves a user-supplied texture path to an actual file on disk.
    /// Tries the path as-is first, then probes known asset folders.
    /// Backslashes in probed paths are normalised to forward slashes.
    /// </summary>
    public static string? ResolvePath(string path)
    {
        // Rooted paths are never probed: a rooted path that does not exist resolves to null.
        if (Path.IsPathRooted(path) || File.Exists(path))
        {
            return File.Exists(path) ? path : null;
        }

        // The path is tried under each folder in order, so Assets/Textures wins over
        // Assets/Images.
        foreach (var folder in ProbeFolders)
        {
            var probed = Path.Combine(folder, path).Replace('\\', '/');
            if (File.Exists(probed)) return probed;
        }

        // As a last resort only the file name is kept, so "ui/icon.png" can be found as
        // Assets/Textures/icon.png.
        var fileName = Path.GetFileName(path);
        if (!string.IsNullOrEmpty(fileName))
        {
            foreach (var folder in ProbeFolders)
            {
                var probed = Path.Combine(folder, fileName).Replace('\\', '/');
                if (File.Exists(probed)) return probed;
            }
        }

        return null;
    }

    private int _textureHandle;
    private string _filePath;
    
    /// <summary>
    /// Throws FileNotFoundException when no candidate resolves; GL calls need a current OpenGL
    /// context.
    /// </summary>
    public Texture2D(string path)
    {
        var resolved = ResolvePath(path);
        if (resolved == null)
        {
            throw new FileNotFoundException("Texture file not found in any known assets folder.", path);
        }

        _filePath = resolved;
        Handle = GL.GenTexture();
        GL.ActiveTexture(TextureUnit.Texture0);
        GL.BindTexture(TextureTarget.Texture2D, Handle);

        using (var stream = File.OpenRead(resolved))
        {
            // Pixels are always expanded to four channels to match the Rgba upload below.
            var image = ImageResult.FromStream(stream, ColorComponents.RedGreenBlueAlpha);
            Width = image.Width;
            Height = image.Height;
            GL.TexImage2D(
                TextureTarget.Texture2D,
                0,
                PixelInternalFormat.Rgba,
                Width,
                Height,
                0,
                PixelFormat.Rgba,
                PixelType.UnsignedByte,
                image.Data
            );
        }

        // Nearest filtering keeps pixel edges sharp when scaled instead of blending neighbours.
        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Nearest);
        GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Nearest);

        // Unbinding leaves no texture bound, so later texture calls do not change this one by
        // accident.
        GL.BindTexture(TextureTarget.Texture2D, 0);
    }


    public int Handle { get; private set; }
    public int Width { get; private set; }
    public int Height { get; private set; }
    public string FilePath => _filePath;

    /// <summary>
    /// Creates a Sprite from a specific index in the Texture2D
    /// </summary>
    public Sprite? GetSprite(int index)
    {
        // The bound is the grid's Width times Height places, so a 64 by 32 texture allows indices
        // up to 2047.
        if (index < 0 || index >= Width * Height)
        {
            return null;
        }

        int row = index / Width;
        int col = index % Width;

        // Each place is one pixel: the sprite is one pixel in size, at that pixel's offset.
        return new Sprite(this, new(1, 1)) { Position = new(col, row) };
    }

    public void Dispose()
    {
        // Handle 0 is skipped; deleting sets Handle to 0, so a second Dispose deletes nothing.
        if (Handle > 0)
        {
            GL.DeleteTexture(Handle);
            Handle = 0;
        }
    }
}
