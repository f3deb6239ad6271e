/*
 * Static file-system helpers over System.IO: existence checks, creating, reading, writing,
 * copying, moving, clearing and deleting files and directories, and size queries. Many are thin
 * wrappers. The directory helpers build on GetFileNames and GetDirectories, and GetFileNames
 * throws FileNotFoundException for a missing directory, which IsEmptyDirectory and Contains catch
 * and log. Several methods close their streams in finally, so the file is closed even when a read
 * or write throws. DeleteDirectory calls back once for each file it deletes, and GetFilesCount
 * counts the same files.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class FileTools
{
    public static string NewLine = "\r\n";

    /// <summary>
    /// 目录是否存在
    /// </summary>
    public static bool IsExistDirectory(string directoryPath)
    {
        return Directory.Exists(directoryPath);
    }

    /// <summary>
    /// 文件是否存在
    /// </summary>
    public static bool IsExistFile(string filePath)
    {
        return File.Exists(filePath);
    }

    /// <summary>
    /// 指定目录是否为空
    /// </summary>
    public static bool IsEmptyDirectory(string directoryPath)
    {
        try
        {
            // A missing directory throws here; the catch logs it and reports the directory as
            // empty.
            string[] fileNames = GetFileNames(directoryPath);
            if (fileNames.Length > 0)
                return false;
            string[] directoryNames = GetDirectories(directoryPath);
            if (directoryNames.Length > 0)
                return false;
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogError("FileUtil:IsEmptyDirectory;Common", ex);
            return true;
        }
    }

    /// <summary>
    /// 指定目录中所有文件（不包括子目录）是否包含指定后缀名的文件
    /// </summary>
    /// <param name="directoryPath">目标目录</param>
    /// <param name="searchPattern">文件后缀名（例:bmp,html）</param>
    public static bool Contains(string directoryPath, string searchPattern)
    {
        try
        {
            // Only the top directory is searched; any error, including a missing directory, is
            // logged and read as no match.
            string[] fileNames = GetFileNames(directoryPath, searchPattern, false);
            if (fileNames.Length == 0)
                return false;
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogError("FileUtil:Contains();Common", ex);
            return false;
        }
    }

    /// <summary>
    /// 指定目录中所有文件（包括子目录）是否包含指定后缀名的文件
    /// </summary>
    /// <param name="directoryPath">目标目录</param>
    /// <param name="searchPattern">文件后缀名（例:bmp,html）</param>
    public static bool Contains(string directoryPath, string searchPattern, bool isSearchChild)
    {
        try
        {
            string[] fileNames = GetFileNames(directoryPath, searchPattern, isSearchChild);
            if (fileNames.Length == 0)
                return false;
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogError("FileUtil:Contains();Common", ex);
            return false;
        }
    }

    /// <summary>
    /// 创建指定目录
    /// </summary>
    public static void CreateDirectory(string directoryPath)
    {
        if (!IsExistDirectory(directoryPath))
        {
            // Directory.CreateDirectory also creates any missing parent directories.
            Directory.CreateDirectory(directoryPath);
        }
    }

    /// <summary>
    /// 创建一个指定文件
    /// </summary>
    public static void CreateFile(string filePath)
    {
        try
        {
            // An existing file is left as it is and is not truncated.
            if (!IsExistFile(filePath))
            {
                FileInfo f = new FileInfo(filePath);
                FileStream fs = f.Create();
                fs.Close();
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 创建指定文件并写入Byte流
    /// </summary>
    public static void CreateFile(string filePath, byte[] buffer)
    {
        try
        {
            // If the file already exists, buffer is not written and the old content stays.
            if (!IsExistFile(filePath))
            {
                FileInfo f = new FileInfo(filePath);
                FileStream fs = f.Create();
                try
                {
                    fs.Write(buffer, 0, buffer.Length);
                }
                finally
                {
                    fs.Close();
                }
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 创建一个文件并将流写入
    /// </summary>
    public static bool CreateFile(string filePath, string s, string encode)
    {
        bool isSuccess = true;
        // An unknown encoding name throws here, before any file is opened.
        Encoding encoding = System.Text.Encoding.GetEncoding(encode);
        StreamWriter sw = null;
        try
        {
            // The append argument is false, so any existing content is replaced.
            sw = new StreamWriter(filePath, false, encoding);
            sw.Write(s);
            sw.Flush();
        }
        catch (Exception ex)
        {
            isSuccess = false;
            throw ex;
        }
        finally
        {
            if (sw != null)
                sw.Close();
        }
        return isSuccess;
    }

    /// <summary>
    /// 获取文件行数
    /// </summary>
    public static int GetLineCount(string filePath)
    {
        // Reads the whole file into memory; a final line break does not add an extra empty line.
        string[] lines = File.ReadAllLines(filePath);
        return lines.Length;
    }

    /// <summary>
    /// 获取文件大小（单位：字节）
    /// </summary>
    public static int GetFileSize(string filePath)
    {
        FileInfo f = new FileInfo(filePath);
        return (int)f.Length;
    }

    /// <summary>
    /// 获取文件大小（单位：KB）
    /// </summary>
    public static double GetFileSizeByKB(string filePath)
    {
        FileInfo f = new FileInfo(filePath);
        // Length divided by 1024 without rounding; 1536 bytes gives 1.5.
        return Convert.ToDouble(f.Length) / 1024;
    }

    /// <summary>
    /// 获取文件大小（单位：MB）
    /// </summary>
    public static double GetFileSizeByMB(string filePath)
    {
        FileInfo f = new FileInfo(filePath);
        return Convert.ToDouble(f.Length) / 1024 / 1024;
    }

    /// <summary>
    /// 获取指定目录中所有文件（不包括子目录）的名称
    /// </summary>
    public static string[] GetFileNames(string directoryPath)
    {
        // A missing directory throws FileNotFoundException; IsEmptyDirectory and ClearDirectory
        // avoid or catch this.
        if (!IsExistDirectory(directoryPath))
            throw new FileNotFoundException();
        //本方法和GetFileNames(directoryPath, "*", false)等效
        return Directory.GetFiles(directoryPath);
    }

    /// <summary>
    /// 获取指定目录中符合条件的文件名
    /// </summary>
    /// <param name="searchPattern">模式字符串，例："*.jpg"</param>
    /// <param name="isSearchChild">是否搜索子目录</param>
    public static string[] GetFileNames(string directoryPath, string searchPattern, bool isSearchChild)
    {
        if (!IsExistDirectory(directoryPath))
            throw new FileNotFoundException();

        try
        {
            if (isSearchChild)
            {
                // AllDirectories returns full paths from every level of subdirectories.
                return Directory.GetFiles(directoryPath, searchPattern, SearchOption.AllDirectories);
            }
            else
            {
                return Directory.GetFiles(directoryPath, searchPattern, SearchOption.TopDirectoryOnly);
            }
        }
        catch (IOException ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 获取目录中所有子目录名称
    /// </summary>
    public static string[] GetDirectories(string directoryPath)
    {
        try
        {
            return Directory.GetDirectories(directoryPath);
        }
        catch (IOException ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 获取文件夹下文件的个数
    /// </summary>
    public static int GetFilesCount(DirectoryInfo dirInfo)
    {
        int fileNum = 0;

        // Counts the files directly in dirInfo plus, recursively, those in every subdirectory;
        // directories themselves are not counted.
        fileNum += dirInfo.GetFiles().Length;
        foreach(DirectoryInfo d in dirInfo.GetDirectories())
        {
            fileNum += GetFilesCount(d);
        }

        return fileNum;
    }

    /// <summary>
    /// 获取指定目录及子目录中所有子目录名称
    /// </summary>
    /// <param name="directoryPath">目录的绝对路径</param>
    /// <param name="searchPattern">模式字符串，"*"代表0或N个字符，"?"代表1个字符。
    /// 范例："Log*.xml"表示搜索所有以Log开头的Xml文件。</param>
    /// <param name="isSearchChild">是否搜索子目录</param>
    public static string[] GetDirectories(string directoryPath, string searchPattern, bool isSearchChild)
    {
        try
        {
            if (isSearchChild)
            {
                return Directory.GetDirectories(directoryPath, searchPattern, SearchOption.AllDirectories);
            }
            else
            {
                return Directory.GetDirectories(directoryPath, searchPattern, SearchOption.TopDirectoryOnly);
            }
        }
        catch (IOException ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// 写文件所有内容
    /// </summary>
    public static void WriteText(string filePath, string content)
    {
        File.WriteAllText(filePath, content);
    }

    /// <summary>
    /// 增加内容
    /// </summary>
    public static void AppendText(string filePath, string content)
    {
        File.AppendAllText(filePath, content);
    }

    /// <summary>
    /// 将源文件的内容复制到目标文件中
    /// </summary>
    /// <param name="sourceFilePath">源文件路径</param>
    /// <param name="destFilePath">目标文件路径</param>
    public static void Copy(string sourceFilePath, string destFilePath)
    {
        File.Copy(sourceFilePath, destFilePath, true);
    }

    /// <summary>
    /// 移动文件
    /// </summary>
    /// <param name="sourceFilePath">源文件路径</param>
    /// <param name="descDirectoryPath">目的目录路径</param>
    public static void Move(string sourceFilePath, string descDirectoryPath)
    {
        string fileName = GetFileName(sourceFilePath);
        // Nothing happens when the target directory does not exist.
        if (IsExistDirectory(descDirectoryPath))
        {
            // An existing target is deleted first because File.Move does not overwrite.
            if (IsExistFile(descDirectoryPath + "/" + fileName))
            {
                DeleteFile(descDirectoryPath + "/" + fileName);
            }
            File.Move(sourceFilePath, descDirectoryPath + "/" + fileName);
        }
    }

    /// <summary>
    /// 将源文件夹的内容复制到目标地址
    /// </summary>
    /// <param name="from">源文件路径</param>
    /// <param name="to">目标文件路径</param>
    public static void CopyDirectory(string from, string to)
    {
        try
        {
            // Adds a trailing separator so names can be appended to the path directly.
            if (to[to.Length - 1] != Path.DirectorySeparatorChar)
                to += Path.DirectorySeparatorChar;
            if (!Directory.Exists(to))
                Directory.CreateDirectory(to);
            string[] fileList = Directory.GetFileSystemEntries(from);
            foreach (string file in fileList)
            {
                // Each subdirectory is copied recursively into a folder of the same name under to;
                // each file overwrites any existing copy.
                if (Directory.Exists(file))
                {
                    CopyDirectory(file, to + Path.GetFileName(file));
                }
                else
                {
                    File.Copy(file, to + Path.GetFileName(file), true);
                }
            }
        }
        catch (Exception ex)
        {
            // Failures are logged, not thrown, so a copy can stop part way with earlier entries
            // already written.
            Logger.LogError("拷贝文件夹出错" + ex.Message);
        }
    }

    public static void MoveFileOrDirectory(string from, string to)
    {
        // A directory path moves the whole tree; any other path is moved as a file.
        if (Directory.Exists(from))
            Directory.Move(from, to);
        else
            File.Move(from, to);
    }

    /// <summary>
    /// 将Stream转换为byte[]
    /// </summary>
    public static byte[] StreamToBytes(System.IO.Stream stream)
    {
        try
        {
            // Needs a seekable stream with a known Length. Read is repeated until the buffer is
            // full or the stream ends. The stream is always closed, even on success.
            byte[] buffer = new byte[stream.Length];
            //读取流中的内容
            int offset = 0, count;
            while (offset < buffer.Length && (count = stream.Read(buffer, offset, buffer.Length - offset)) > 0)
                offset += count;
            //返回字节数组
            return buffer;
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            stream.Close();
        }
    }

    /// <summary>
    /// 将文件写入byte[]
    /// </summary>
    public static byte[] FileToBytes(string filePath)
    {
        // 获取文件大小
        int size = GetFileSize(filePath);

        // 创建一个临时缓冲区
        byte[] bytes = new byte[size];

        FileInfo f = new FileInfo(filePath);
        FileStream fileStream = f.Open(FileMode.Open);
        try
        {
            //读取所有内容
            fileStream.Read(bytes, 0, size);
            return bytes;
        }
        catch (IOException ex)
        {
            throw ex;
        }
        finally
        {
            fileStream.Close();
        }
    }

    /// <summary>
    /// 将文件转换为字符串
    /// </summary>
    public static string FileToString(string filePath)
    {
        return FileToString(filePath, Encoding.Default);
    }

    /// <summary>
    /// 将文件转换为指定编码的字符串
    /// </summary>
    public static string FileToString(string filePath, System.Text.Encoding encoding)
    {
        StreamReader sr = new StreamReader(filePath, encoding);
        try
        {
            return sr.ReadToEnd();
        }
        catch (Exception ex)
        {
            throw ex;
        }
        finally
        {
            sr.Close();
        }
    }

    /// <summary>
    /// 将指定byte[]覆盖写入到指定文件
    /// </summary>
    public static bool Save(string path, byte[] bytes)
    {
        if (bytes == null)
        {
            // A null buffer means the saved file is removed; this counts as success whether or not
            // a file was there.
            if (System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
            return true;
        }

        FileStream file = null;
        //write to file
        try
        {
            // Only the create step is guarded. A write failure after it throws; the file is still
            // closed.
            file = File.Create(path);
        }
        catch (Exception e)
        {
            NGUIDebug.Log(e.Message);
            return false;
        }
        try
        {
            file.Write(bytes, 0, bytes.Length);
        }
        finally
        {
            file.Close();
        }
        return true;
    }

    /// <summary>
    /// 获取文件名称
    /// </summary>
    public static string GetFileName(string filePath)
    {
        FileInfo f = new FileInfo(filePath);
        return f.Name;
    }

    /// <summary>
    /// 获取文件名称,不带后缀
    /// </summary>
    public static string GetFileNameNoExtension(string filePath)
    {
        FileInfo f = new FileInfo(filePath);
        // Only the last extension is dropped. Example: "a.tar.gz" gives "a.tar".
        return Path.GetFileNameWithoutExtension(f.Name);
    }

    /// <summary>
    /// 获取文件夹名称
    /// </summary>
    public static string GetDiretoryName(string filePath)
    {
        DirectoryInfo dir = new DirectoryInfo(filePath);
        // Name is the last segment of the path, so for a file path it returns the file name.
        return dir.Name;
    }

    /// <summary>
    /// 获取文件后缀名
    /// </summary>
    public static string GetExtension(string filePath)
    {
        FileInfo f = new FileInfo(filePath);
        // The extension includes the leading dot, such as ".png", and is empty when the name has
        // none.
        return f.Extension;
    }

    /// <summary>
    /// 清空文件夹
    /// </summary>
    public static void ClearDirectory(string directoryPath)
    {
        // Only the contents are removed and the directory itself stays; a missing directory is
        // ignored.
        if (IsExistDirectory(directoryPath))
        {
            string[] fileNames = GetFileNames(directoryPath);
            for (int i = 0; i < fileNames.Length; i++)
            {
                DeleteFile(fileNames[i]);
            }

            string[] dirNames = GetDirectories(directoryPath);
            for (int i = 0; i < dirNames.Length; i++)
            {
                DeleteDirectory(dirNames[i]);
            }
        }
    }

    /// <summary>
    /// 清空文件
    /// </summary>
    public static void ClearFile(string filePath)
    {
        File.Delete(filePath); // 删除再创建，从而达到清空文件
        // CreateFile leaves an existing file alone, which is why the delete has to come first.
        CreateFile(filePath);
    }

    /// <summary>
    /// 删除指定文件
    /// </summary>
    public static void DeleteFile(string filePath)
    {
        if (IsExistFile(filePath))
        {
            File.Delete(filePath);
        }
    }

    /// <summary>
    /// 删除指定目录及其所有子目录
    /// </summary>
    public static void DeleteDirectory(string directoryPath, Action deleteCallBack = null)
    {
        if (IsExistDirectory(directoryPath))
        {
            //删除文件
            string[] fileNames = Directory.GetFiles(directoryPath);
            string[] directNames = Directory.GetDirectories(directoryPath);
            foreach (string fileName in fileNames)
            {
                // Setting Normal attributes clears read-only, which would otherwise make
                // File.Delete fail.
                File.SetAttributes(fileName, FileAttributes.Normal);
                File.Delete(fileName);
                // Called once for each deleted file at every level, which matches the total that
                // GetFilesCount returns for the same tree.
                if (deleteCallBack != null)
                    deleteCallBack();

            }
            //递归删除子文件夹
            foreach (string directName in directNames)
            {
                // Subdirectories are emptied and removed before their parent, so the non-recursive
                // Directory.Delete that follows finds the directory empty.
                DeleteDirectory(directName, deleteCallBack);
            }
            //删除已空文件夹
            Directory.Delete(directoryPath, false);
        }
    }
}
