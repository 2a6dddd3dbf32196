/*
 * Uploads one file asynchronously with WebClient and reports its progress. WebClient progress
 * events store the sent and total byte counts and the percentage, and are forwarded through
 * OnUpdate. A one-second timer turns the change in sent bytes into formatted rate strings. The
 * completion event stops the timer, disposes the client and raises OnFinished, so an instance
 * serves one upload.
 */
using System;
using System.Net;
using System.Timers;

namespace MiteRix.Upload
{
    public class UploaderAsync
    {
        public event UploadProgressChangedEventHandler OnUpdate;
        public event EventHandler OnFinished;
        public WebClient wb;

        private System.Timers.Timer timer = new System.Timers.Timer();
        private long bytesIn = 0;
        private long totalBytes = 0;
        private long lastUplaod = 0;

        public string mbs = string.Empty;
        public string mbis = string.Empty;
        public int progress = 0;

        private Uri weburl = null;
        private string localurl = string.Empty;

        public UploaderAsync(string weburl, string localurl)
        {
            wb = new WebClient();
            wb.Credentials = new NetworkCredential("launcher", "WEB_PASSWORD");
            this.localurl = localurl;
            this.weburl = new Uri(weburl);

            timer.Interval = 1000;
            // The timer starts here, so rate lines are printed every second even before Download
            // is called.
            timer.Enabled = true;
            timer.Elapsed += TimerTick;

            wb.UploadFileCompleted += Wb_UploadFileCompleted;
            wb.UploadProgressChanged += Wb_UploadProgressChanged;
        }





        private void Wb_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            // Only stored here; TimerTick reads bytesIn to compute the rate.
            bytesIn = e.BytesSent;
            totalBytes = e.TotalBytesToSend;
            progress = e.ProgressPercentage;

            Update(e);

        }

        private void Wb_UploadFileCompleted(object sender, UploadFileCompletedEventArgs e)
        {
            Console.WriteLine("COMPLETE" + e.Error);
            // Stopping the timer ends the rate output, and the disposed WebClient cannot be used
            // again.
            timer.Stop();
            wb.Dispose();

            Finished(e);
        }





        public void Download()
        {
            try
            {
                Console.WriteLine("Starting Download");
                // Starts an asynchronous upload of localurl to weburl and returns at once; later
                // failures reach Wb_UploadFileCompleted as e.Error rather than this catch.
                wb.UploadFileAsync(weburl, localurl);

            }
            catch (Exception ex)
            {
                Console.WriteLine("ERROR: " + ex.Message);
            }
        }

        private void TimerTick(object sender, EventArgs e)
        { 
            // Bytes sent since the previous tick give the rate per one-second interval; e.g.
            // 300000 bytes is at least 1024 and below 1048576, so it prints as "292.97 Kb/sec"
            // and, times 8, as "2,343.75 Kbits/sec" in an en-US culture.
            var bytes = bytesIn - lastUplaod;
            lastUplaod = bytesIn;

            string bytesstring;
            string bitstring;
            double divisor;
            if (bytes < 1024)
            {
                bytesstring = "{0:N0} B/sec";
                bitstring = "{0:N0} Bits/sec";
                divisor = 1;
            }
            else if (bytes < 1048576)
            {
                bytesstring = "{0:N2} Kb/sec";
                bitstring = "{0:N2} Kbits/sec";
                divisor = 1024;
            }
            else
            {
                bytesstring = "{0:N2} Mb/sec";
                bitstring = "{0:N2} Mbits/sec";
                divisor = 1048576;
            }

            mbs = string.Format(bytesstring, bytes / divisor);
            mbis = string.Format(bitstring, bytes / divisor * 8);
              Console.WriteLine(progress + "%  " + mbs);
        }
        public void Update(UploadProgressChangedEventArgs e)
        {
            UploadProgressChangedEventHandler handler = OnUpdate;

            if (handler != null)
            {
                handler(this, e);
            }
            return;
        }
        public void Finished(EventArgs e)
        {
            EventHandler handler = OnFinished;

            if (handler != null)
            {
                handler(this, e);
            }
            return;
        }
    }
}
