/*
 * Downloads URLs one at a time on a worker task while Update polls that task on the main thread
 * and runs the callbacks there. Request resets state and calls StartNext, which takes urls[index],
 * picks a file under persistentDataPath or a memory buffer, and starts Download with a new
 * cancellation source. When the task ends, Update reports an error or moves index on, starting the
 * next URL or calling onAllComplete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace RedAlert
{
    /// <summary>
    /// HTTP 下载：单个请求读入内存，列表按顺序下载并存为文件；回调都在主线程的 Update 中执行
    /// </summary>
    public class HttpRequestLoader : MonoBehaviour
    {
        private static readonly HttpClient client = new HttpClient();

        private List<string> urls;
        private int index;
        private int timeout;
        private bool saveToFile;
        private Action onAllComplete;
        private Action onEachComplete;
        private Action onProgress;
        private Action onError;
        private Task task;
        private CancellationTokenSource cts;
        private long downloadSize;
        private long fileSize;

        public byte[] FileData { get; private set; }
        public HttpStatusCode statusCode { get; private set; }
        public string LocalFilePath { get; private set; }
        public string CurrentUrl { get; private set; }
        public long DownloadSize { get { return downloadSize; } }
        public long FileSize { get { return fileSize; } }
        public bool IsLoading { get { return task != null; } }
        public float Progress { get { return fileSize > 0 ? (float)downloadSize / fileSize : 0; } }

        /// <summary>
        /// 单个请求，内容读入 FileData；onProgress 在下载中每帧调用
        /// </summary>
        public void Request(string url, Action onComplete, Action onProgress, Action onError)
        {
            Request(new List<string> { url }, onComplete, null, onError, 0, false);
            // The list overload clears onProgress, so it is set only after that call.
            this.onProgress = onProgress;
        }

        /// <summary>
        /// 按顺序下载列表，出错即停止；timeout（毫秒）为无数据的最长等待，0 为不限
        /// </summary>
        public void Request(List<string> urls, Action onAllComplete, Action onEachComplete, Action onError, int timeout, bool saveToFile)
        {
            // The old download is cancelled. StartNext then replaces task, so Update never reports
            // on the old one.
            if (cts != null)
            {
                cts.Cancel();
            }
            this.urls = urls;
            this.onAllComplete = onAllComplete;
            this.onEachComplete = onEachComplete;
            this.onError = onError;
            this.timeout = timeout;
            this.saveToFile = saveToFile;
            onProgress = null;
            index = 0;
            StartNext();
        }

        private void StartNext()
        {
            CurrentUrl = urls[index];
            LocalFilePath = null;
            if (saveToFile)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                LocalFilePath = Path.Combine(Application.persistentDataPath, Path.GetFileName(new Uri(CurrentUrl).AbsolutePath));
            }
            FileData = null;
            statusCode = 0;
            downloadSize = 0;
            fileSize = 0;
            cts = new CancellationTokenSource();
            // Locals keep this task's URL, path and token fixed even if a later Request replaces
            // the fields.
            string url = CurrentUrl, path = LocalFilePath;
            CancellationTokenSource c = cts;
            task = Task.Run(() => Download(url, path, c));
        }

        private async Task Download(string url, string path, CancellationTokenSource c)
        {
            // timeout limits idle time. Each chunk restarts the timer, so with 5000, only a 5 s
            // gap between chunks cancels the download, however long the whole download takes.
            if (timeout > 0)
            {
                c.CancelAfter(timeout);
            }
            using (HttpResponseMessage res = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, c.Token))
            {
                statusCode = res.StatusCode;
                // statusCode is stored before the check, so a failed request still exposes a code
                // such as 404. A non-success status makes the task fault.
                res.EnsureSuccessStatusCode();
                // Without Content-Length, fileSize stays 0 and Progress reads 0 until the end sets
                // fileSize to the bytes read.
                fileSize = res.Content.Headers.ContentLength ?? 0;
                using (Stream input = await res.Content.ReadAsStreamAsync(c.Token))
                using (Stream output = path != null ? File.Create(path) : new MemoryStream())
                {
                    byte[] buffer = new byte[65536];
                    int n;
                    while ((n = await input.ReadAsync(buffer, 0, buffer.Length, c.Token)) > 0)
                    {
                        output.Write(buffer, 0, n);
                        downloadSize += n;
                        if (timeout > 0)
                        {
                            c.CancelAfter(timeout);
                        }
                    }
                    fileSize = downloadSize;
                    if (path == null)
                    {
                        FileData = ((MemoryStream)output).ToArray();
                    }
                }
            }
        }

        void Update()
        {
            if (task == null)
            {
                return;
            }
            if (!task.IsCompleted)
            {
                if (onProgress != null)
                {
                    onProgress();
                }
                return;
            }
            // Faulted and cancelled tasks both count as failures. The list stops here without
            // advancing index.
            bool failed = task.Status != TaskStatus.RanToCompletion;
            task = null;
            if (failed)
            {
                if (onError != null)
                {
                    onError();
                }
                return;
            }
            if (onEachComplete != null)
            {
                onEachComplete();
            }
            // 回调中发起了新的请求
            if (task != null)
            {
                return;
            }
            // With 3 URLs, index becomes 3 after the third download, and onAllComplete runs once.
            if (++index < urls.Count)
            {
                StartNext();
            }
            else if (onAllComplete != null)
            {
                onAllComplete();
            }
        }

        void OnDestroy()
        {
            if (cts != null)
            {
                cts.Cancel();
            }
        }
    }
}
