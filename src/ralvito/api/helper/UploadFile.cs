/*
 * Manages the image resources folder: it creates the folder, turns a stored path into its served
 * path and writes downloaded bytes under the URL's file name.
 */
namespace ralvito.api.helper;

public interface IFileUploadSetting
{
    string ResourcesPath { get; }
}

public class FileUploadSetting : IFileUploadSetting
{
    public string ResourcesPath { get; set; }
}

public static class UploadFile
{
    public static void EnsureResourcesDirectory(IFileUploadSetting setting)
    {
        Directory.CreateDirectory(setting.ResourcesPath);
    }

    /// <summary>
    /// the local path that the server serves an item's image from
    /// </summary>
    public static string NormalizeResourcePath(string path)
    {
        // Example: "C:/img/a.png" becomes "resources/a.png"; null or blank input comes back
        // unchanged.
        return string.IsNullOrWhiteSpace(path) ? path : $"resources/{Path.GetFileName(path)}";
    }

    public static void Download(string url, byte[] bytes, IFileUploadSetting setting)
    {
        if (bytes != null)
        {
            // Null bytes write nothing; an existing file with the same name is overwritten.
            File.WriteAllBytes(Path.Combine(setting.ResourcesPath, Path.GetFileName(url)), bytes);
        }
    }
}
