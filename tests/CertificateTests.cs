/*
 * Tests the certificate helpers, which turn a folder tree into path;size lines and diff a local
 * list against a server list into task lines. Tasks take the form action;path;size.
 */
using System.Collections.Generic;
using System.IO;
using MiteRix.Instalation;
using Xunit;

namespace MiteRix.Tests
{
    public class CertificateTests
    {
        [Fact]
        public void CreatesPathAndSizeLinesOfSubfolders()
        {
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(folder, "data"));
            File.WriteAllText(Path.Combine(folder, "a.txt"), "abc");
            File.WriteAllText(Path.Combine(folder, "data", "b.txt"), "hello");

            // Each file becomes its path relative to the folder with a leading separator, then a
            // semicolon and its byte length, so "abc" gives a.txt;3.
            var certificate = Certificate.createCertificate(folder);

            var separator = Path.DirectorySeparatorChar;
            Assert.Equal(2, certificate.Count);
            Assert.Contains(separator + "a.txt;3", certificate);
            Assert.Contains(separator + "data" + separator + "b.txt;5", certificate);
        }

        [Fact]
        public void ComparesIntoTasksAndAddsUpDownloadSize()
        {
            var local = new List<string> { "/same;1", "/changed;2", "/old;3", "/logs/run.log;4" };
            var server = new List<string> { "/same;1", "/changed;20", "/new;300", "/logs/today.log;5" };

            // Entries under the ignored "/logs/" prefix become ignore tasks instead of fetch or
            // delete. Server-side tasks come first and local-only deletions after.
            var tasks = Certificate.compareCertificates(local, server, new List<string> { "/logs/" });

            Assert.Equal(new List<string> { "update;/changed;20", "fetch;/new;300", "ignore;/logs/today.log;5", "delete;/old;3", "ignore;/logs/run.log;4" }, tasks);
            // Only update and fetch sizes count, 20 + 300 = 320; the ignore and delete tasks add
            // nothing.
            Assert.Equal(320, Certificate.getDownloadSizeofTasklist(tasks));
            // Identical lists give null rather than an empty task list.
            Assert.Null(Certificate.compareCertificates(local, local));
        }
    }
}
