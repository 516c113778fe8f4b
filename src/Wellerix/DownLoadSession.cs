/*
 * Downloads one named image from the server into AssetManager's image folder with WebClient,
 * tracking a status and a 0 to 1 progress that callers poll. start sets the status to ING and
 * begins the asynchronous download. The completion callback then sets DONE, or sets FAIL and
 * resets progress to 0 when the download reported an error.
 */
using UnityEngine;
using System;
using System.Net;
using System.ComponentModel;
namespace Wellerix
{
    /// <summary>
    /// Integer status codes compared against getStatus(); the private constructor keeps the class
    /// from being instantiated.
    /// </summary>
    public class DOWN_STATUS
    {
        public static readonly int READY = 0;
        public static readonly int ING = 1;
        public static readonly int DONE = 2;
        public static readonly int FAIL = 3;
        DOWN_STATUS()
        {

        }

    }

    public class DownLoadSession
    {
        private string download_url;
        private string download_save_path;
        private WebClient webClient;
        private int status;
        private float prograss;
        private AssetManager assetManager;
        public DownLoadSession(string image_name)
        {
            assetManager = new AssetManager();
            download_url = "http://newsar.example:8080//NewsPaper/Upload/Image.jsp?image=" + image_name;
            // getImagePath throws ArgumentException for a name that resolves outside the image
            // folder, so construction fails instead of targeting another path.
            download_save_path = assetManager.getImagePath(image_name);
            status = DOWN_STATUS.READY;
            prograss = 0;
        }
        public void start()
        {
            status = DOWN_STATUS.ING;
            prograss = 0;
            DownLoadFile();
        }
        public float getPrograss() {
            return prograss;
        }

        public int getStatus() {
            return status;
        }

        public void stop() {
            
        }

        private void DownLoadFile()
        {
            
                using (webClient = new WebClient())
                {
                    webClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                    webClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
                    Uri url = new System.Uri(download_url);

                    webClient.DownloadFileAsync(url, download_save_path);

                }
            
        }

        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            
            // ProgressPercentage runs from 0 to 100 and is scaled to 0 to 1, so 45 becomes 0.45.
            prograss =e.ProgressPercentage/100f;
        }

        private void Completed(object sender, AsyncCompletedEventArgs e)
        {

            if (e.Error != null)
            {
                Debug.LogError("Error");
                prograss = 0;
                status = DOWN_STATUS.FAIL;
                return;
            }
            status = DOWN_STATUS.DONE;
        }
    }

}
