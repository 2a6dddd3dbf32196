/*
 * Uploads random files with UploaderSync and UploaderAsync and checks each result by downloading
 * it back, or by a local HttpListener that records the Basic credentials sent. Most tests need the
 * upload service to be reachable and to serve uploaded files back at the same URL.
 */
using System.IO;
using System.Net;
using System.Threading;
using MiteRix.Upload;
using Xunit;

namespace MiteRix.Tests
{
    public class UploaderTests
    {
        private static string MakeFile(byte[] bytes)
        {
            var file = Path.GetTempFileName();
            // The fixed seed 3 fills the caller's array in place, so the caller keeps the exact
            // bytes to compare against.
            new System.Random(3).NextBytes(bytes);
            File.WriteAllBytes(file, bytes);
            return file;
        }

        [Fact]
        public void SyncUploadIsServedBack()
        {
            var bytes = new byte[5000];
            var file = MakeFile(bytes);

            Assert.True(new UploaderSync("http://service.example/upload/sync.bin", file).Upload());
            Assert.Equal(bytes, new WebClient().DownloadData("http://service.example/upload/sync.bin"));
        }

        [Fact]
        public void SyncUploadWithoutServerFails()
        {
            var file = MakeFile(new byte[10]);

            // Nothing answers on loopback port 1, so Upload must return false rather than throw.
            Assert.False(new UploaderSync("http://127.0.0.1:1/upload/none.bin", file).Upload());
        }

        [Fact]
        public void SyncUploadSendsCredentialsWhenAsked()
        {
            var file = MakeFile(new byte[10]);
            // A Basic-auth listener captures the user name that the uploader presents.
            var listener = new HttpListener { AuthenticationSchemes = AuthenticationSchemes.Basic };
            listener.Prefixes.Add("http://127.0.0.1:18181/");
            listener.Start();
            string user = null;
            // Accepts a single request. The callback stores the user name and closes the response
            // so Upload can complete.
            listener.BeginGetContext(ar =>
            {
                var context = listener.EndGetContext(ar);
                user = context.User.Identity.Name;
                context.Response.Close();
            }, null);
            var uploader = new UploaderSync("http://127.0.0.1:18181/upload/auth.bin", file);

            // With usecredetials set, the uploader must send Basic credentials whose user name is
            // launcher.
            uploader.usecredetials = true;

            Assert.True(uploader.Upload());
            Assert.Equal("launcher", user);
            listener.Close();
        }

        [Fact]
        public void AsyncUploadRaisesFinishedAndIsServedBack()
        {
            // 200000 bytes give the async upload room to raise at least one OnUpdate before
            // OnFinished.
            var bytes = new byte[200000];
            var file = MakeFile(bytes);
            var finished = new ManualResetEvent(false);
            var updated = false;
            var uploader = new UploaderAsync("http://service.example/upload/async.bin", file);
            uploader.OnUpdate += (sender, e) => updated = true;
            uploader.OnFinished += (sender, e) => finished.Set();

            // Completion is signalled only through OnFinished, which is awaited here for up to 30
            // seconds.
            uploader.Download();

            Assert.True(finished.WaitOne(30000));
            Assert.True(updated);
            Assert.Equal(bytes, new WebClient().DownloadData("http://service.example/upload/async.bin"));
        }
    }
}
