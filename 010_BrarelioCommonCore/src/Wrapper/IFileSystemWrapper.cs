namespace Brarelio.Common.Core.Wrapper
{
    /// <summary>
    /// Wraps the <see cref="System.IO"/> File-System static API.
    /// </summary>
    public interface IFileSystemWrapper
    {
        /// <summary>
        /// Determines whether the given path exists and refer to a directory.
        /// </summary>
        /// <param name="path">The directory to check.</param>
        /// <returns>True if the path exists and refers to a directory.</returns>
        bool DirectoryExists(string path);

        /// <summary>
        /// Determines whether the given path exists and refer to a file.
        /// </summary>
        /// <param name="path">The file to check.</param>
        /// <returns>True if the path exists and refers to a file.</returns>
        bool FileExists(string path);

        /// <summary>
        /// Returns the names of subdirectories (including their paths) that match the specified search pattern in the specified directory.
        /// </summary>
        /// <param name="path">The path to the directory to search.</param>
        /// <param name="searchPattern">The search string to match against the names of directories in path.</param>
        /// <returns>An array of the full names (including paths) of subdirectories that match the specified criteria.</returns>
        string[] GetSubdirectories(string path, string? searchPattern = null);

        /// <summary>
        /// Returns the names of files (including their paths) that match the specified search pattern in the specified directory.
        /// </summary>
        /// <param name="path">The path to the directory to search.</param>
        /// <param name="searchPattern">The search string to match against the names of files in path.</param>
        /// <returns>An array of the full names (including paths) of files that match the specified criteria.</returns>
        string[] GetFiles(string path, string? searchPattern = null);

        /// <summary>
        /// Returns the directory name of the specified path string.
        /// </summary>
        /// <param name="path">The path of a file or directory.</param>
        /// <returns>The parent directory name.</returns>
        string GetDirectoryName(string path);

        /// <summary>
        ///  Returns the file name and extension of the specified path string.
        /// </summary>
        /// <param name="path">The path string from which to obtain the file name and extension.</param>
        /// <returns>The characters after the last directory character in path.</returns>
        string GetFileName(string path);

        /// <summary>
        /// Returns the file name of the specified path without the extension.
        /// </summary>
        /// <param name="path">The path of the file.</param>
        /// <returns>The string returned by <see cref="GetFileName(string)"/>, minus the last period (.) and all characters following it.</returns>
        string GetFileNameWithoutExtension(string path);

        /// <summary>
        /// Opens a text file, reads all the text in the file, and then closes the file.
        /// </summary>
        /// <param name="path">The file to open for reading.</param>
        /// <returns>A string containing all text in the file.</returns>
        string ReadAllText(string path);

        /// <summary>
        /// Opens a file, writes a string to the file, and then closes the file. 
        /// If the target file already exists, it is overwritten.
        /// </summary>
        /// <param name="path">The file to write to.</param>
        /// <param name="contents">The string to write to the file</param>
        void WriteAllText(string path, string contents);

        /// <summary>
        /// Opens a binary file, reads the contents of the file into a byte array, and then closes the file.
        /// </summary>
        /// <param name="path">The file to open for reading.</param>
        /// <returns>A byte array containing the contents of the file.</returns>
        byte[] ReadAllBytes(string path);

        /// <summary>
        /// Opens a file, writes bytes to the file, and then closes the file. 
        /// If the target file already exists, it is overwritten.
        /// </summary>
        /// <param name="path">The file to write to.</param>
        /// <param name="bytes">The bytes to write to the file</param>
        void WriteAllBytes(string path, byte[] bytes);

        /// <summary>
        /// Combines two paths into a single path.
        /// </summary>
        /// <param name="path1">The first path</param>
        /// <param name="path2">The second path</param>
        /// <returns>The combined path.</returns>
        string CombinePath(string path1, string path2);

        /// <summary>
        /// Combines zero or more paths into a single path.
        /// </summary>
        /// <param name="paths">The paths to combine.</param>
        /// <returns>The combined path.</returns>
        string CombinePath(params string[] paths);
    }
}
