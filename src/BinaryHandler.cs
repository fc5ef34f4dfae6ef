using System.IO;

/// <summary>
/// File helpers under persistentDataPath; missing directories are created.
/// </summary>
public static class BinaryHandler
{
    /// <summary>
    /// Truncates the file when overwrite is true, otherwise creates it only if missing.
    /// </summary>
    public static FileStream CreateFile(string path, bool overwrite)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        return new FileStream(path, overwrite ? FileMode.Create : FileMode.OpenOrCreate);
    }

    public static void SaveBinary(string path, byte[] data)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, data);
    }
}
