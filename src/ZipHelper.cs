/*
 * Extracts a zip stream into a folder synchronously with SharpZipLib's FastZip.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace RedAlert
{
    /// <summary>
    /// zip 解压（同步）
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// 解压到 targetDir，按需建目录；password 为空表示无密码
        /// </summary>
        public static void UnZip(Stream zip, string targetDir, string password, bool overwrite)
        {
            FastZip fastZip = new FastZip();
            if (!string.IsNullOrEmpty(password))
            {
                fastZip.Password = password;
            }
            // With overwrite false, existing files are kept. File times are not restored, and the
            // stream is left open for the caller to close.
            fastZip.ExtractZip(zip, targetDir, overwrite ? FastZip.Overwrite.Always : FastZip.Overwrite.Never, null, null, null, false, false);
        }
    }
}
