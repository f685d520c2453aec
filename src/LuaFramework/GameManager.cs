/*
 * Keeps the persistent data folder's resources in step with the CDN's file list. On a first start
 * the packaged files are copied out of streaming assets, one per frame; then the update coroutine
 * fetches files.txt, with WWW or through ProxyManager when OpenProxy is set, and gives up after
 * ten seconds. Files whose local MD5 differs from the list are totalled and the logo page asks the
 * player; once SetUpdatePermit is called, they are downloaded on ThreadManager's thread. That
 * thread posts progress and errors into a queue that Update runs on the main thread. The local
 * files.txt is written only after every file is in place, so its presence marks a finished
 * extraction or update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Switched on by the logo page once the servers are known. Brings the resources in the
    /// persistent data folder up to date with the CDN's files.txt (a line a file: path|md5|bytes)
    /// and tells the logo page through the facade's messages.
    /// </summary>
    public class GameManager : Manager
    {
        //等待 files.txt 的最长时间（秒）
        private const float UpdateTimeOut = 10f;

        /// <summary>
        /// SetUpdatePermit sets this, and the coroutine polls it each frame after asking the
        /// player.
        /// </summary>
        private bool mUpdatePermit;
        /// <summary>
        /// Marks that the download callback has run; it is volatile because the coroutine polls it
        /// every frame while the callback sets it.
        /// </summary>
        private volatile bool mProxyDone;
        /// <summary>
        /// Both download paths leave their result here through OnProxyDownloadDone, so the code
        /// after the wait reads one place.
        /// </summary>
        private byte[] mProxyBytes;
        private string mProxyError;
        /// <summary>
        /// The download thread fills this queue through PostToMainThread and Update empties it;
        /// both sides lock it.
        /// </summary>
        private readonly Queue<Action> mMainThreadEvents = new Queue<Action>();

        private string DataPath
        {
            get { return Application.persistentDataPath + "/"; }
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            CheckExtractResource();
        }

        void Update()
        {
            // The download thread's progress is told on the main thread.
            while (true)
            {
                Action action;
                lock (mMainThreadEvents)
                {
                    // The lock is held only to take one action, which then runs outside it, so the
                    // download thread can keep posting in the meantime.
                    if (mMainThreadEvents.Count == 0) break;
                    action = mMainThreadEvents.Dequeue();
                }
                action();
            }
        }

        private void PostToMainThread(Action action)
        {
            lock (mMainThreadEvents)
            {
                mMainThreadEvents.Enqueue(action);
            }
        }

        /// <summary>
        /// On a first start the packaged files are copied into the persistent data folder.
        /// </summary>
        public void CheckExtractResource()
        {
            if (File.Exists(DataPath + "files.txt"))
            {
                UpdateResource();
            }
            else
            {
                StartCoroutine(OnExtractResource());
            }
        }

        private IEnumerator OnExtractResource()
        {
            string listFile = Path.Combine(Application.streamingAssetsPath, "files.txt");
            // Without a packaged list nothing is copied and an empty files.txt is written; the
            // update then treats every listed file as missing.
            string listText = File.Exists(listFile) ? File.ReadAllText(listFile) : string.Empty;
            List<string[]> files = ParseFileList(listText);
            for (int i = 0; i < files.Count; i++)
            {
                string target = DataPath + files[i][0];
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(Application.streamingAssetsPath, files[i][0]), target, true);
                // The body counts the copies, e.g. "3/10" after the third of ten.
                facade.SendMessageCommand("UpdateExtract", (i + 1) + "/" + files.Count);
                yield return null;
            }
            File.WriteAllText(DataPath + "files.txt", listText);
            UpdateResource();
        }

        public void UpdateResource()
        {
            StartCoroutine(OnUpdateResource());
        }

        private IEnumerator OnUpdateResource()
        {
            string url = AppConfig.WebUrl + "/files.txt?v=" + AppConfig.SVNVersion;
            WWW www = null;
            // Reset before the request, so an earlier download's flag can't end this wait at once.
            mProxyDone = false;
            if (AppConfig.OpenProxy)
            {
                ProxyManager.Instance.DoDownload(url, OnProxyDownloadDone);
            }
            else
            {
                www = new WWW(url);
            }

            float waitingTime = 0;
            // Waits on whichever source was started: WWW's isDone, or the flag set by the proxy
            // callback.
            while (www != null ? !www.isDone : !mProxyDone)
            {
                waitingTime += Time.deltaTime;
                // deltaTime is summed frame by frame, so at 60 frames a second the ten-second
                // limit comes after about 600 frames; a timeout shows the error and ends the
                // update without writing anything.
                if (waitingTime >= UpdateTimeOut)
                {
                    LogoPage.Instance.ShowDownloadTimeOutError();
                    yield break;
                }
                yield return null;
            }

            if (www != null)
            {
                // The WWW result also goes through the proxy callback, which leaves bytes and
                // error in the same fields.
                OnProxyDownloadDone(www.bytes, www.error);
            }
            if (mProxyError != null)
            {
                facade.SendMessageCommand("ErrorMessage", mProxyError);
                yield break;
            }

            string listText = Encoding.UTF8.GetString(mProxyBytes);
            List<string[]> updates = new List<string[]>();
            long totalSize = 0;
            foreach (string[] file in ParseFileList(listText))
            {
                string localFile = DataPath + file[0];
                // A missing file, or an MD5 other than the listed one (compared as lowercase hex),
                // queues the file; its size field must parse as a long, or the coroutine throws.
                if (File.Exists(localFile) && Md5File(localFile) == file[1]) continue;
                updates.Add(file);
                totalSize += long.Parse(file[2]);
            }

            if (updates.Count == 0)
            {
                OnUpdateDone(listText);
                yield break;
            }

            mUpdatePermit = false;
            // Bytes become megabytes: 3145728 bytes shows as 3.0.
            LogoPage.Instance.ShowUpdateQuery(totalSize / 1048576.0);
            while (!mUpdatePermit)
            {
                yield return null;
            }
            // RunAsync aborts any download thread that is still running before it starts this one.
            ThreadManager.RunAsync(() => DownloadFiles(updates, listText));
        }

        private void DownloadFiles(List<string[]> updates, string listText)
        {
            WebProxy proxy = AppConfig.OpenProxy ? new WebProxy(AppConfig.ProxyAddress) : null;
            for (int i = 0; i < updates.Count; i++)
            {
                string path = updates[i][0];
                byte[] data = null;
                string error = null;
                // data and error are read as soon as Download returns.
                ProxyManager.Instance.Download(proxy, AppConfig.WebUrl + "/" + path, (bytes, responseError) => { data = bytes; error = responseError; });
                if (error != null)
                {
                    // The first failure stops the loop. The files already written stay, and
                    // because files.txt is not rewritten, the next check compares them again and
                    // fetches the rest.
                    PostToMainThread(() => facade.SendMessageCommand("ErrorMessage", "更新失败：" + path + " " + error));
                    return;
                }
                string localFile = DataPath + path;
                Directory.CreateDirectory(Path.GetDirectoryName(localFile));
                File.WriteAllBytes(localFile, data);

                // Each pass makes fresh locals, so every posted message keeps its own values: the
                // 2nd of 8 files gives 25 and "2/8|path".
                float percent = (i + 1) * 100f / updates.Count;
                string progress = (i + 1) + "/" + updates.Count + "|" + path;
                PostToMainThread(() =>
                {
                    facade.SendMessageCommand("UpdateProgress", percent);
                    facade.SendMessageCommand("FileUpdated", progress);
                });
            }
            PostToMainThread(() => OnUpdateDone(listText));
        }

        private void OnUpdateDone(string listText)
        {
            File.WriteAllText(DataPath + "files.txt", listText);
            OnResourceInited();
        }

        public void OnProxyDownloadDone(byte[] downloadByte, string responseError)
        {
            mProxyBytes = downloadByte;
            mProxyError = responseError;
            // The flag is set last, after bytes and error, because the coroutine reads those once
            // it sees the flag.
            mProxyDone = true;
        }

        public void SetUpdatePermit()
        {
            mUpdatePermit = true;
        }

        public void OnResourceInited()
        {
            Debug.Log("ResourceInited");
            facade.SendMessageCommand("ResourceInited");
        }

        public void ShowDPlusError(string msg)
        {
            Debug.LogError(msg);
            facade.SendMessageCommand("ErrorMessage", msg);
        }

        private static List<string[]> ParseFileList(string text)
        {
            List<string[]> files = new List<string[]>();
            // Trim drops the \r of CRLF lines; blank lines and lines without exactly three fields
            // are skipped.
            foreach (string line in text.Split('\n'))
            {
                string[] fields = line.Trim().Split('|');
                if (fields.Length == 3) files.Add(fields);
            }
            return files;
        }

        private static string Md5File(string file)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Gives lowercase hex with the dashes removed, 32 characters, the form compared
                // with the list's md5 field.
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(file))).Replace("-", string.Empty).ToLower();
            }
        }
    }
}
