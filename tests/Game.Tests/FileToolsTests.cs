/*
 * Runs the static FileTools helpers against real files under the persistent data path. Each test
 * gets a fresh folder from Dir, so runs share no files. The first test covers creating, writing,
 * reading, sizing, saving and clearing single files. The second covers listing, copying, moving
 * and deleting folders, including calls on a missing folder. The last covers the path-name
 * helpers.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

public class FileToolsTests : SceneTest
{
    static string Dir()
    {
        // The "N" format gives 32 hex digits with no dashes, so the folder name is unique and has
        // no separators.
        string dir = Path.Combine(Host.PersistentDataPath, "ft-" + Guid.NewGuid().ToString("N"));
        FileTools.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void CreateWriteAppendReadAndSave()
    {
        string f = Path.Combine(Dir(), "a.txt");
        FileTools.CreateFile(f);
        Assert.Equal(0, FileTools.GetFileSize(f));
        // The byte overload leaves an existing file alone, so the size stays 0.
        FileTools.CreateFile(f, new byte[] { 1, 2 });
        Assert.Equal(0, FileTools.GetFileSize(f));
        // Unlike the byte overload, this one writes its text into the file even though it exists,
        // and returns true.
        Assert.True(FileTools.CreateFile(f, "一", "utf-8"));
        Assert.Equal("一", FileTools.FileToString(f, Encoding.UTF8));
        FileTools.WriteText(f, "l1\r\n");
        FileTools.AppendText(f, "l2");
        Assert.Equal("l1\r\nl2", FileTools.FileToString(f));
        // "l1\r\nl2" counts as two lines, because the last line needs no line break.
        Assert.Equal(2, FileTools.GetLineCount(f));
        Assert.Equal(Encoding.ASCII.GetBytes("l1\r\nl2"), FileTools.FileToBytes(f));
        FileStream s = File.OpenRead(f);
        // StreamToBytes reads all 6 bytes and closes the stream it was given, so CanRead is false
        // afterwards.
        Assert.Equal(6, FileTools.StreamToBytes(s).Length);
        Assert.False(s.CanRead);

        string g = f + ".bin";
        FileTools.CreateFile(g, new byte[1536]);
        Assert.Equal(1536, FileTools.GetFileSize(g));
        // 1536 bytes divided by 1024 gives 1.5 KB, and dividing by 1024 again gives the MB figure.
        Assert.Equal(1.5, FileTools.GetFileSizeByKB(g));
        Assert.Equal(1.5 / 1024, FileTools.GetFileSizeByMB(g));
        Assert.True(FileTools.Save(g, new byte[] { 7 }));
        Assert.Equal(new byte[] { 7 }, File.ReadAllBytes(g));
        // Saving null deletes the file and still reports success.
        Assert.True(FileTools.Save(g, null));
        Assert.False(File.Exists(g));
        // The parent here is a file, so the write fails and Save returns false instead of
        // throwing.
        Assert.False(FileTools.Save(Path.Combine(g, "no", "x"), new byte[1]));

        // ClearFile empties a file but keeps it on disk.
        FileTools.ClearFile(f);
        FileTools.ClearFile(g);
        Assert.Equal(0, FileTools.GetFileSize(f));
        Assert.True(FileTools.IsExistFile(g));
    }

    [Fact]
    public void CopyMoveAndFolders()
    {
        string root = Dir(), src = Path.Combine(root, "src"), sub = Path.Combine(src, "sub");
        Assert.True(FileTools.IsEmptyDirectory(root));
        FileTools.CreateDirectory(sub);
        // A subfolder alone makes a folder non-empty.
        Assert.False(FileTools.IsEmptyDirectory(root));
        File.WriteAllText(Path.Combine(src, "a.txt"), "a");
        File.WriteAllText(Path.Combine(sub, "b.bmp"), "bb");
        // Contains looks only at the top level unless the third argument asks for subfolders,
        // where b.bmp lives.
        Assert.False(FileTools.Contains(src, "*.bmp"));
        Assert.True(FileTools.Contains(src, "*.bmp", true));
        Assert.Single(FileTools.GetFileNames(src));
        Assert.Equal(2, FileTools.GetFileNames(src, "*", true).Length);
        Assert.Single(FileTools.GetDirectories(src, "s*", true));
        // GetFilesCount counts recursively: a.txt plus sub/b.bmp makes 2.
        Assert.Equal(2, FileTools.GetFilesCount(new DirectoryInfo(src)));

        string copy = Path.Combine(root, "copy");
        FileTools.CopyDirectory(src, copy);
        Assert.Equal("bb", File.ReadAllText(Path.Combine(copy, "sub", "b.bmp")));
        // Copy overwrites an existing target file.
        FileTools.Copy(Path.Combine(src, "a.txt"), Path.Combine(copy, "sub", "b.bmp"));
        Assert.Equal("a", File.ReadAllText(Path.Combine(copy, "sub", "b.bmp")));
        File.WriteAllText(Path.Combine(sub, "a.txt"), "old");
        // Moving into a folder keeps the file name, replaces the "old" a.txt there, and removes
        // the source.
        FileTools.Move(Path.Combine(src, "a.txt"), sub);
        Assert.Equal("a", File.ReadAllText(Path.Combine(sub, "a.txt")));
        Assert.False(File.Exists(Path.Combine(src, "a.txt")));

        FileTools.MoveFileOrDirectory(Path.Combine(copy, "a.txt"), Path.Combine(root, "c.txt"));
        // MoveFileOrDirectory takes a file or a folder path. After these two calls, copy holds
        // nothing.
        FileTools.MoveFileOrDirectory(Path.Combine(copy, "sub"), Path.Combine(root, "moved"));
        Assert.Equal("a", File.ReadAllText(Path.Combine(root, "moved", "b.bmp")));
        Assert.True(File.Exists(Path.Combine(root, "c.txt")) && FileTools.IsEmptyDirectory(copy));
        // ClearDirectory removes the contents but keeps the folder itself.
        FileTools.ClearDirectory(copy);
        Assert.True(FileTools.IsExistDirectory(copy));
        Assert.True(FileTools.IsEmptyDirectory(copy));
        int deleted = 0;
        // The callback runs once per deleted file: sub/b.bmp and the moved sub/a.txt make 2.
        FileTools.DeleteDirectory(src, () => deleted++);
        Assert.Equal(2, deleted);
        Assert.False(FileTools.IsExistDirectory(src));

        // A missing folder counts as empty, but listing it throws FileNotFoundException.
        Assert.True(FileTools.IsEmptyDirectory(src));
        Assert.Throws<FileNotFoundException>(() => FileTools.GetFileNames(src));
        // Copying from a missing folder logs an error instead of throwing.
        FileTools.CopyDirectory(src, copy);
        Assert.Contains(Host.Log, l => l.StartsWith("ERROR: 拷贝文件夹出错"));
    }

    [Fact]
    public void Names()
    {
        string f = Path.Combine("data", "pack.tar.gz");
        Assert.Equal("pack.tar.gz", FileTools.GetFileName(f));
        // Only the last extension is taken off, so "pack.tar.gz" keeps ".tar".
        Assert.Equal("pack.tar", FileTools.GetFileNameNoExtension(f));
        Assert.Equal(".gz", FileTools.GetExtension(f));
        // This returns the last segment of the given path, "data" for x/data.
        Assert.Equal("data", FileTools.GetDiretoryName(Path.Combine("x", "data")));
    }
}
