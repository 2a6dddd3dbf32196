/*
 * Builds and compares file inventories so that one directory tree can be brought in line with
 * another. An inventory is a list of "relativePath;size" strings. Comparing two inventories gives
 * a task list of "action;path;size" entries, where the action is update, fetch, delete or ignore.
 * The sizes of the fetch and update entries can then be summed into a byte count. An empty task
 * list comes back as null, which the size sum treats as zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiteRix.Logging;

namespace MiteRix.Instalation
{
    public class Certificate
    {
        public static List<string> createCertificate(string directory)
        {
            List<FileInfo> files = new List<FileInfo>();
            string[] sFiles = Directory.GetFiles(directory, "*.*", SearchOption.AllDirectories);
            foreach(var f in sFiles)
            {
                files.Add(new FileInfo(f));
            }
            var lines = new List<string>();
            foreach (var file in files)
            {
                
                // The prefix is stripped by length, so FullName must start with directory exactly
                // as passed; e.g. directory C:\app and file C:\app\data\a.pak of 500 bytes yield
                // "\data\a.pak;500".
                var n = file.FullName.Remove(0, directory.Length);
                lines.Add(n + ";" + file.Length.ToString());
            }
            return lines;
        }

        /// <summary>
        /// check is the inventory on hand and should is the target; paths are matched exactly and
        /// sizes are compared as text.
        /// </summary>
        public static List<string> compareCertificates(List<string>check, List<string> should, List<string> ignorelist = null)
        {
            var unknownlist = new List<string>();

            foreach (var line in should)
            {
                var pfad = line.Split(';')[0];
                var size = line.Split(';')[1];
                var yes = false;
                foreach (var line2 in check)
                {
                    var pfad2 = line2.Split(';')[0];
                    var size2 = line2.Split(';')[1];
                    if (pfad == pfad2)
                    {
                        yes = true;
                        // A size difference alone marks a change, and the entry carries the target
                        // size from should.
                        if (size != size2)
                        {
                            // is changed
                            unknownlist.Add("update;" + line);
                        }
                        break;
                    }
                }
                if (!yes)
                {
                    // didnt exist in local and downoload
                    unknownlist.Add("fetch;" + line);
                }
            }

            // The second pass finds paths present only in check; those entries keep check's size.
            foreach (var line2 in check)
            {
                var pfad2 = line2.Split(';')[0];
                var size2 = line2.Split(';')[1];

                var yes = false;
                foreach (var line in should)
                {
                    var pfad = line.Split(';')[0];
                    var size = line.Split(';')[1];
                    if (pfad == pfad2)
                    {
                        yes = true;
                        break;
                    }
                }

                if (!yes)
                {
                    // isnt supposed to be ther
                    unknownlist.Add("delete;" + line2);
                }
            }

            if(ignorelist != null)
            {
                // Entries are rewritten through the indexer inside the loop, which would
                // invalidate an enumerator over unknownlist itself, hence the copy.
                var removelist = unknownlist.ToList(); //temp
                foreach (var line in removelist)
                {
                    var action = line.Split(';')[0];
                    var pfad2 = line.Split(';')[1];
                    var size2 = line.Split(';')[2];

                    foreach (var ignore in ignorelist)
                    {
                        // Ignore entries match as substrings of the path, and the first match
                        // turns any action into ignore with the same path and size; e.g. "logs"
                        // turns "delete;\logs\a.txt;12" into "ignore;\logs\a.txt;12".
                        if (pfad2.Contains(ignore))
                        {
                            var index = unknownlist.IndexOf(line);
                            unknownlist[index] = "ignore;" + pfad2 + ";" + size2 ;
                            break;
                        }
                    }
                }


            }


            // Callers get null instead of an empty list when nothing differs.
            if (unknownlist.Count == 0)
            {
                unknownlist = null;
            }
            return unknownlist;
        }

        /// <summary>
        /// Calculates Download Size of a Certificate Task List
        /// </summary>
        /// <param name="list">The Certificate Task list you created with compareCertificates(...)</param>
        /// <returns>Size in Byte</returns>
        public static long getDownloadSizeofTasklist(List<string> list)
        {
            if(list == null)
            {
                return 0;
            }
            long size = 0;
            foreach (var line in list)
            {
                var split = line.Split(';');
                if (split[0] == "update" || split[0] == "fetch")
                {
                    // For example, fetch;\a;100, delete;\b;50 and update;\c;200 sum to 300,
                    // because delete and ignore entries need no download.
                    size = size + Convert.ToInt64(split[2]);
                }
            }

            return size;
        }

    }
}
