// Replacement of the native log handler (LogHandlerLib) that AppListener drives: it zips the
// log folder for upload and sends the zipped files to the upload server over HTTP.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace LogHandlerLib
{
    public class MVLogHandler
    {
        /// <summary>
        /// When the log folder exists, zips its contents into a new, empty folder of the
        /// handler's own under the temp folder, and returns that folder and 1; otherwise "" and 0.
        /// </summary>
        public void PrepareUploadFiles(string logFolder, out string zipFolder, out uint folderExists)
        {
            zipFolder = "";
            folderExists = 0;
            if (!Directory.Exists(logFolder))
            {
                return;
            }

            zipFolder = Path.Combine(Path.GetTempPath(), "AppListener_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(zipFolder);
            ZipFile.CreateFromDirectory(logFolder, Path.Combine(zipFolder, "logs.zip"));
            folderExists = 1;
        }

        /// <summary>
        /// Sends every file of the folder to the url as an HTTP file upload. The result is 0 when
        /// every upload succeeded, and 1 as soon as one fails.
        /// </summary>
        public void UploadFolder(string folder, string url, out uint result)
        {
            result = 0;
            using (WebClient client = new WebClient())
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    try
                    {
                        client.UploadFile(url, file);
                    }
                    catch (WebException)
                    {
                        result = 1;
                        return;
                    }
                }
            }
        }
    }
}
