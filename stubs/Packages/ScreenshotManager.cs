// Stand-in for the screenshot plug-in: saves an image as a PNG file under the user's documents folder and
// tells who listens.
using UnityEngine;

public static class ScreenshotManager
{
    public static event Action<string> OnScreenshotSaved;
    public static event Action<string> OnImageSaved;

    /// <summary>
    /// Writes the texture to Documents/fileName.png and raises OnImageSaved with the file's path.
    /// </summary>
    public static void SaveImage(Texture2D texture, string fileName)
    {
        var folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify);
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, fileName + ".png");
        File.WriteAllBytes(path, texture.EncodeToPNG());
        if (OnImageSaved != null) OnImageSaved(path);
    }

    internal static void ClearEvents()
    {
        OnScreenshotSaved = null;
        OnImageSaved = null;
    }
}
