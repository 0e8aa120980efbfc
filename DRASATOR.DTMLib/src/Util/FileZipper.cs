/*
 * Static archive helpers built on SharpZipLib: they check that an archive holds given file names,
 * list entry names by a suffix filter, extract selected or all entries into a directory, and write
 * a stream as one password-protected entry. Each reader walks the archive sequentially with
 * ZipInputStream and matches by file name only, ignoring case and folder. Extraction first
 * verifies that every requested name exists, then copies matching entries in 2 KB chunks. It
 * refuses any entry whose path resolves outside the destination.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections;
using System.IO;

namespace DRASATOR.DTMLib.Util
{
    public class FileZipper
    {
        /// <summary>
        /// Shared by Unzip and UnzipAll. With unzipAll false, only entries whose file name matches
        /// one of filesToUnzip, ignoring case and folder, are written.
        /// </summary>
        private static void Unzip(string zipfilePath, string destinationDirectoryName, bool unzipAll, params string[] filesToUnzip)
        {
            // For a selective extract every requested name must exist, or nothing is written and a
            // ZipException is thrown. This pre-check reads the archive once per requested name.
            if (unzipAll || FileZipper.ContainsFiles(zipfilePath, filesToUnzip))
            {
                FileInfo fiZip = new FileInfo(zipfilePath);
                DirectoryInfo diDest = new DirectoryInfo(destinationDirectoryName);

                //Make sure directory exists
                diDest.Refresh();
                // The destination tree is created before any entry is read.
                if (!diDest.Exists)
                {
                    diDest.Create();
                }

                FileStream fsOut = null;
                ZipInputStream zipInStream = null;

                try
                {
                    fiZip.Refresh();

                    zipInStream = new ZipInputStream(File.OpenRead(fiZip.FullName));

                    ZipEntry zipEntry;

                    while ((zipEntry = zipInStream.GetNextEntry()) != null)
                    {
                        string fileName = Path.GetFileName(zipEntry.Name);

                        // && binds tighter than ||, so the test is unzipAll or (non-empty name and
                        // requested name). Folder entries have an empty file name and pass only
                        // with unzipAll.
                        if (unzipAll || fileName.Length > 0 && IsFileToUnzip(filesToUnzip, fileName))
                        {
                            string directory = Path.GetDirectoryName(zipEntry.Name);
                            string fullDirectory = diDest.FullName;

                            // With destination C:\out, the entry "..\x.txt" resolves to C:\x.txt
                            // and throws. Entries extracted before it stay on disk.
                            string fullFilePath = Path.GetFullPath(Path.Combine(fullDirectory, zipEntry.Name));
                            if (!IsInsideDirectory(diDest.FullName, fullFilePath))
                            {
                                throw new ZipException(string.Format("Zip entry '{0}' lies outside the destination directory!", zipEntry.Name));
                            }

                            // Creates the entry's folder so files in subfolders get their path; a
                            // folder entry then stops at the empty-name check.
                            if (directory != null && directory.Length > 0)
                            {
                                fullDirectory = Path.Combine(fullDirectory, directory);
                                Directory.CreateDirectory(fullDirectory);
                            }

                            if (fileName.Length == 0)
                            {
                                continue;
                            }

                            FileInfo fi = new FileInfo(fullFilePath);

                            // Clears read-only on an existing file so File.Create below can
                            // overwrite it; File.Create truncates the old content.
                            if (fi.Exists && fi.IsReadOnly)
                            {
                                fi.IsReadOnly = false;
                            }

                            fsOut = File.Create(fullFilePath);

                            int size = 2048;
                            //Data is written in chunks of 2Kb in size

                            byte[] data = new byte[2048];

                            // Read returns 0 at the end of the current entry only, and
                            // GetNextEntry then moves on to the next one.
                            while (true)
                            {
                                size = zipInStream.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    fsOut.Write(data, 0, size);
                                }
                                else
                                {
                                    break;
                                }
                            }

                            fsOut.Close();
                        }
                    }

                    zipInStream.Close();
                }
                catch (ZipException)
                {
                    throw;
                }
                catch (System.IO.IOException)
                {
                    throw;
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // fsOut still refers to the last file. Closing it again after a normal close
                    // has no effect, but after an exception it releases the open file.
                    if (fsOut != null)
                    {
                        fsOut.Close();
                    }
                    if (zipInStream != null)
                    {
                        zipInStream.Close();
                    }
                }
            }
            else
            {
                throw new ZipException("One or more files to unzip don't exist!");
            }
        }

        /// <summary>
        /// The appended separator prevents prefix matches between sibling folders: root C:\out\
        /// does not match C:\output\a.txt. The comparison ignores case.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string fullPath)
        {
            string root = Path.GetFullPath(baseDirectory);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null or empty list, or an empty name, never matches; names compare case-insensitively.
        /// </summary>
        private static bool IsFileToUnzip(string[] filesToUnzip, string file)
        {
            if (filesToUnzip == null || filesToUnzip.Length == 0)
                return false;
            if (file == null || file.Length == 0)
                return false;

            foreach (string f in filesToUnzip)
            {
                if (string.Compare(f, file, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// With no requested names this returns true without opening the archive. Otherwise it
        /// stops at the first missing name, and ContainsFile throws FileNotFoundException if the
        /// archive is absent.
        /// </summary>
        public static bool ContainsFiles(string zipfilePath, params string[] requestedFiles)
        {
            foreach (string filename in requestedFiles)
            {
                if (!FileZipper.ContainsFile(zipfilePath, filename))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only the file-name part is compared, ignoring case, so "Data.xml" finds "fw/data.xml".
        /// Reading stops at the first match.
        /// </summary>
        public static bool ContainsFile(string zipfilePath, string fileToFind)
        {
            FileInfo fiZip = new FileInfo(zipfilePath);

            fiZip.Refresh();
            if (fiZip.Exists)
            {
                ZipInputStream zipInStream = new ZipInputStream(File.OpenRead(fiZip.FullName));
                ZipEntry zipEntry;

                while ((zipEntry = zipInStream.GetNextEntry()) != null)
                {
                    if (string.Compare(Path.GetFileName(zipEntry.Name), fileToFind, true) == 0)
                    {
                        zipInStream.Close();
                        return true;
                    }
                }

                zipInStream.Close();
                return false;
            }
            else
            {
                throw new FileNotFoundException(string.Format("Zip-file '{0}' doesn't exist!", zipfilePath), zipfilePath);
            }
        }

        public static string[] GetFilenames(string zipfilePath, string filter)
        {
            // filter must not be null. "*.*" returns every entry name. Any other filter has '*'
            // stripped from both ends and is matched as a suffix ignoring case: "*.xml" becomes
            // ".xml" and keeps "fw/A.XML", while "*" becomes empty and keeps all names.
            filter = filter.Trim();

            FileInfo fiZip = new FileInfo(zipfilePath);
            fiZip.Refresh();

            if (fiZip.Exists)
            {
                ArrayList output = new ArrayList();

                ZipInputStream zipInStream = new ZipInputStream(File.OpenRead(fiZip.FullName));
                ZipEntry zipEntry;

                while ((zipEntry = zipInStream.GetNextEntry()) != null)
                {
                    // Full entry names, including folder parts and folder entries, are collected,
                    // not just file names.
                    string filename = zipEntry.Name;

                    if (string.Compare(filter, "*.*", true) == 0)
                    {
                        output.Add(filename);
                    }
                    else
                    {
                        string pattern = filter.Trim(new char[] { '*' });
                        if (filename.Trim().EndsWith(pattern, StringComparison.InvariantCultureIgnoreCase))
                        {
                            output.Add(filename);
                        }
                    }
                }

                zipInStream.Close();

                if (output.Count > 0)
                {
                    // Sorted with the default string comparer. An archive with no match gives an
                    // empty array, not null.
                    output.Sort();
                    return (string[])output.ToArray(typeof(string));
                }
                else
                {
                    return new string[] { };
                }
            }
            else
            {
                throw new FileNotFoundException(string.Format("Zip-file '{0}' doesn't exist!", zipfilePath), zipfilePath);
            }
        }

        /// <summary>
        /// At least one name is required; otherwise a plain Exception is thrown before the archive
        /// is touched.
        /// </summary>
        public static void Unzip(string zipfilePath, string destinationDirectoryName, params string[] filesToUnzip)
        {
            if (filesToUnzip == null || filesToUnzip.Length == 0)
            {
                throw new Exception("'fileToUnzip' isn't specified'");
            }
            else
            {
                Unzip(zipfilePath, destinationDirectoryName, false, filesToUnzip);
            }
        }

        public static void UnzipAll(string zipfilePath, string destinationDirectoryName)
        {
            // Passes no names; the unzipAll flag skips both the existence check and the name
            // filter.
            Unzip(zipfilePath, destinationDirectoryName, true, null);
        }

        /// <summary>Writes the stream as the one entry of a password-protected archive at zipfilePath; the entry takes the archive's name with .csv.</summary>
        public static void ZipFile(Stream content, string zipfilePath, string password)
        {
            // File.Create replaces any existing archive at that path. The content stream is copied
            // from its current position, and disposing the output stream finishes the archive.
            using (ZipOutputStream zipOutStream = new ZipOutputStream(File.Create(zipfilePath)))
            {
                zipOutStream.Password = password;
                zipOutStream.PutNextEntry(new ZipEntry(Path.GetFileNameWithoutExtension(zipfilePath) + ".csv"));
                content.CopyTo(zipOutStream);
            }
        }
    }
}
