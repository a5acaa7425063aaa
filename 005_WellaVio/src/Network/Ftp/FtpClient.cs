/*
 * Compresses a file into a same-named .zip, uploads that .zip to an FTP server, checks the
 * connection by listing the root, and extracts the first entry of a zip into the current
 * directory. Check, Upload and Zip catch every exception and return it in a Result, while UnZip
 * throws. Upload sends only the .zip, so Zip has to run on the same file first.
 */
using System;
using System.IO;
using WellaVio.Utils;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;

namespace WellaVio.Network.Ftp
{
    public class FtpClient
    {
        private string _Address;
        private string _Login;
        private string _Password;

        public FtpClient(string address, string login, string password)
        {
            this._Address = "ftp://" + address;
            this._Login = login;
            this._Password = password;
        }

        public Result Check()
        {
            try
            {
                FtpWebRequest request = WebRequest.Create(this._Address + "//") as FtpWebRequest;
                // 120000 ms gives the request two minutes.
                request.Timeout = 120000;
                request.Credentials = new NetworkCredential(this._Login, this._Password);
                request.Method = WebRequestMethods.Ftp.ListDirectory;
                request.GetResponse();
                return Result.NewOk();
            }
            catch (Exception ex)
            {
                return Result.Error(ex);
            }
        }

        public Result Upload(string file)
        {
            try
            {
                string upfile = GetZipName(file);
                FtpWebRequest request = WebRequest.Create(this._Address + "//" + Path.GetFileName(upfile)) as FtpWebRequest;
                request.Timeout = 120000;
                request.Credentials = new NetworkCredential(this._Login, this._Password);
                request.Method = WebRequestMethods.Ftp.UploadFile;
                Stream requestStream = request.GetRequestStream();
                Stream fileStream = File.OpenRead(upfile);
                IOUtils.CopyStreams(fileStream, requestStream);
                fileStream.Close();
                requestStream.Flush();
                requestStream.Close();
                return Result.NewOk();
            }
            catch (Exception ex)
            {
                return Result.Error(ex);
            }
        }

        private string GetZipName(string file)
        {
            return Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file)) + ".zip";
        }

        public Result Zip(string file)
        {
            try
            {
                string outPathname = GetZipName(file);
                // File.Create replaces an existing zip of the same name.
                ZipOutputStream s = new ZipOutputStream(File.Create(outPathname));
                FileInfo fi = new FileInfo(file);
                ZipEntry entry = new ZipEntry(fi.Name);
                s.PutNextEntry(entry);
                FileStream fs = File.OpenRead(file);
                IOUtils.CopyStreams(fs, s);
                // The date and size are set on the entry after its data is copied. Finish writes
                // the zip's central directory before the stream is closed.
                entry.DateTime = fi.LastWriteTime;
                entry.Size = fs.Length;
                fs.Close();
                s.Finish();
                s.Close();
                return Result.NewOk();
            }
            catch (Exception ex)
            {
                return Result.Error(ex);
            }
        }

        /// <summary>
        /// Extracts only the first entry and returns its name. An empty zip gives a null entry, and
        /// the exception that follows closes the input before it reaches the caller.
        /// </summary>
        public string UnZip(string path)
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(path));
            ZipEntry entry = s.GetNextEntry();
            string target;
            try
            {
                target = GetExtractPath(entry.Name);
            }
            catch
            {
                s.Close();
                throw;
            }
            Stream outstream = File.Create(target);
            IOUtils.CopyStreams(s, outstream);
            outstream.Close();
            s.Close();
            return entry.Name;
        }

        /// <summary>
        /// Resolves the entry against the current directory and throws when the result lies outside
        /// it, so "..\x.txt" is rejected. The separator appended to the base keeps "C:\work" from
        /// accepting a path in "C:\work2".
        /// </summary>
        private static string GetExtractPath(string entryName)
        {
            string baseDir = Path.GetFullPath(Directory.GetCurrentDirectory());
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(Path.Combine(baseDir, entryName));
            if (!target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new IOException(string.Format("Zip entry {0} is outside the target folder.", entryName));
            return target;
        }
    }
}
