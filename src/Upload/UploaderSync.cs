/*
 * Uploads a local file to a URL synchronously with WebClient. Upload sends it as a file upload,
 * optionally with fixed credentials, prints the response body and reports success as a bool.
 * Uploadtest instead streams the raw bytes as a POST body.
 */
using System;
using System.Net;
using System.Text;
using MiteRix.Logging;

namespace MiteRix.Upload
{
    public class UploaderSync
    {
        private WebClient wb;

        private Uri weburl = null;
        private string localurl = string.Empty;
        public bool usecredetials = false;


        public UploaderSync(string weburl, string localurl)
        {
            wb = new WebClient();
            this.localurl = localurl;
            this.weburl = new Uri(weburl);
        }



        public bool Upload()
        {
            // Starts as a single zero byte, so the catch branch can still decode and print
            // something when UploadFile throws.
            byte[] responseArray = new byte[1];
            try
            {
                // Credentials are applied only if usecredetials is set before this call.
                if (usecredetials)
                {
                    wb.Credentials = new NetworkCredential("launcher", "WEB_PASSWORD");
                }

                Log.Info("Starting Upload");
                responseArray = wb.UploadFile(weburl, localurl);
                Log.Info("Finished Upload");
                Console.WriteLine("\nResponse Received. The contents of the file uploaded are:\n{0}",
                System.Text.Encoding.ASCII.GetString(responseArray));
                return true;
            }
            catch (Exception e)
            {
                Log.Info("ERROR: " + e.Message);
                Console.WriteLine("\nResponse Received. The contents of the file uploaded are:\n{0}",
                System.Text.Encoding.ASCII.GetString(responseArray));
                return false;
            }
        }

        public void Uploadtest()
        {
            using (WebClient wb = new WebClient())
            {
                wb.Headers.Add("Content-Type", "application/octet-stream");

                using (var stream = System.IO.File.OpenRead(localurl))
                {
                    // Uses its own WebClient, so usecredetials is ignored; disposing dataStream
                    // completes the request.
                    System.IO.Stream dataStream = wb.OpenWrite(weburl, "POST");

                    stream.CopyTo(dataStream);
                    dataStream.Dispose();
                }
            }
        }
    }
}
