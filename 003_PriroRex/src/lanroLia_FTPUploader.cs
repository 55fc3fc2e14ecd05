using System;
using System.IO;

using System.Net.FtpClient;

using System.Collections.Generic;

using UnityEngine;

class lanroLia_FTPUploader {
    /// <summary>
    /// Percent of the current upload, reset to 0 at start; 200 marks a finished upload. It is
    /// shared by all uploads, so uploads running at the same time overwrite each other's value.
    /// </summary>
    public static float Percentage = 0;
    // The environment variable TOUR_SERVER_FTP ("host" or "host:port") points the FTP connections at another server than the account's.
    static string Host(string server) { return Environment.GetEnvironmentVariable("TOUR_SERVER_FTP") ?? server; }

    /// <summary>
    /// Returns true when the upload completed or was skipped because the sizes match, false when
    /// reading or writing threw. Errors from the directory creation are not caught here and reach
    /// the caller.
    /// </summary>
    public static bool FTPClientUpload(string filename, string server, string username, string password, string initialPath, bool onlyIfFilesizeIsDifferent) {
        Percentage = 0;
        FileInfo Fi = new FileInfo(filename);
        string fileOnServer = Fi.Name;
            
        if(initialPath != null) {
            fileOnServer = Path.Combine(initialPath, Fi.Name);
            
            Debug.Log("Creating Directory if it does not exist...");
            FTPClientCreateDirectory(initialPath, server, username, password);
        }

        bool fileExist = false;
        try { 
            fileExist = FTPClientFileExists(fileOnServer, server, username, password);
        }
        catch {
            // If the existence check itself fails, the file is assumed to exist, so the size check
            // and delete steps still run.
            fileExist = true;
        }
        Debug.Log("Does file exist on server? " + fileExist);

        if (fileExist) {
            long sizeOnServer = 0;
            
            if (onlyIfFilesizeIsDifferent) {
                // A failed lookup yields -1, which turns off the skip below and forces a
                // re-upload.
                sizeOnServer = FTPClientGetFileSize(fileOnServer, server, username, password);
                long threshold = 100;
                // Example: local 10,050 bytes against 10,000 on the server differ by 50, below
                // 100, so nothing is sent and true is returned.
                if (sizeOnServer != -1 && Mathf.Abs(Fi.Length - sizeOnServer) < threshold) {
                    Debug.Log("Not Uploading: " + filename + " because file size difference is below threshold ("+threshold+")");
                    return true;
                }
            }
            Debug.Log("File Size is different (or didn't care), Deleting File " + fileOnServer);
            try {
                // A failed delete is only logged; the upload is attempted anyway.
                FTPClientDeleteFile(fileOnServer, server, username, password);
            }   catch {
                Debug.LogError("Error during deletion from ftp: "+fileOnServer);
            }
            Debug.Log("File should now be deleted from FTP:"+fileOnServer);
        }

        Debug.Log("Starting actual Upload " + fileOnServer);
        bool upSuccess = false;
        using (FtpClient c = new FtpClient()) {
            int readSize = 1024 * 64;
            
            // Files under 128 KB are read in 2 KB chunks, larger ones in 64 KB chunks.
            if (Fi.Length < 128 * 1024) {
                readSize = 2048;
            }

            byte[] buffer = new byte[readSize];
            
            int byteExtracted = 0;
            // Starts at 1, not 0. A 4096-byte file in 2048-byte chunks reports 0.02, then 50.02,
            // then 200. An empty file skips the loop, so no division by its zero length happens.
            ulong streamLenght = 1;
            c.Host = Host(server);
            c.Credentials = new System.Net.NetworkCredential(
                username,
                password
            );

            // The local file is opened outside the try, so a failure to open it leaves the method
            // as an exception instead of returning false.
            FileStream stream = Fi.OpenRead();
            try {
                // The first chunk is read before OpenWrite so the loop can test byteExtracted at
                // its top.
                byteExtracted = stream.Read(buffer, 0, readSize);
                using (System.IO.Stream ftpStream = c.OpenWrite(fileOnServer)) {
                    try {
                        while (byteExtracted != 0) {
                            Percentage = (float)Math.Round((((float)streamLenght) / (float)Fi.Length) * 100.0f, 2);
                            ftpStream.Write(buffer, 0, byteExtracted);
                            streamLenght += (ulong)byteExtracted;
                            ftpStream.Flush();
                            byteExtracted = stream.Read(buffer, 0, readSize);
                        }
                        Percentage = 200;
                        Debug.Log("Upload Finished, colsing streams.");
                        upSuccess = true;
                    }
                    catch (Exception ex) {
                        Debug.LogException(ex);
                        upSuccess = false;
                    }
                    finally {
                        ftpStream.Close();
                    }   
                }
            } catch (Exception ex) {
                Debug.LogException(ex);
                upSuccess = false;
            } finally {
                stream.Close();
            }
        }


        if (upSuccess) {
            Debug.Log("Upload successful.");
        }
        return upSuccess;
    }

    enum Protocol {
        FTP,
        SFTP
    }

    /// <summary>
    /// Returns the remote size, or -1 on any error, which FTPClientUpload treats as an unknown
    /// size.
    /// </summary>
    public static long FTPClientGetFileSize(string filePathOnServer, string server, string username, string password) {
        try {
            using (FtpClient client = new FtpClient()) {
                client.Host = Host(server);
                client.Credentials = new System.Net.NetworkCredential(username, password);
                return client.GetFileSize(filePathOnServer);
            }
        } catch (Exception e) {
            Debug.LogError("Error Getting FileSize file: " + e.Message);
            return -1;
        }
    }


    /// <summary>
    /// Throws on failure; FTPClientUpload does not catch it.
    /// </summary>
    public static void FTPClientCreateDirectory(string path, string server, string username, string password) {
        using (FtpClient client = new FtpClient()) {
            client.Host = Host(server);
            client.Credentials = new System.Net.NetworkCredential(username, password);
            client.CreateDirectory(path, true);
        }
    }

    /// <summary>
    /// Exceptions propagate; FTPClientUpload catches them and treats the file as existing.
    /// </summary>
    public static bool FTPClientFileExists(string filePathOnServer, string server, string username, string password) {
        using (FtpClient client = new FtpClient()) {
            client.Host = Host(server);
            client.Credentials = new System.Net.NetworkCredential(username, password);
            return client.FileExists(filePathOnServer);
        }
    }

    /// <summary>
    /// Exceptions propagate; FTPClientUpload catches and logs them.
    /// </summary>
    public static void FTPClientDeleteFile(string filePathOnServer, string server, string username, string password) {
        using (FtpClient client = new FtpClient()) {
            client.Host = Host(server);
            client.Credentials = new System.Net.NetworkCredential(username, password);
            client.DeleteFile(filePathOnServer);
        }
    }

    public static void Rename(string server, string username, string password, string oldPath, string newPath) {
        using (FtpClient client = new FtpClient()) {
            client.Host = Host(server);
            client.Credentials = new System.Net.NetworkCredential(username, password);
            client.Rename(oldPath, newPath);
        }
    }


    /// <summary>
    /// Forwards unchanged to FTPClientUpload.
    /// </summary>
    public static bool Upload(string filename,string server, string username, string password, string initialPath, bool onlyIfFilesizeIsDifferent) {
        return FTPClientUpload(filename, server, username, password, initialPath, onlyIfFilesizeIsDifferent);
    }

    /// <summary>
    /// Same -1-on-error result as FTPClientGetFileSize, but sent as an FtpWebRequest SIZE command;
    /// the path is joined to the host with a single slash.
    /// </summary>
    public static long GetFileSize(string filePathOnServer, string server, string username, string password) {
        Uri u = new Uri("ftp://" + Host(server) + "/" + filePathOnServer);
        System.Net.FtpWebRequest sizeRequest = System.Net.WebRequest.Create(u) as System.Net.FtpWebRequest;
        sizeRequest.Credentials = new System.Net.NetworkCredential(username, password);
        sizeRequest.KeepAlive = false;
        sizeRequest.Method = "SIZE";
        sizeRequest.UseBinary = true;
        try {
            System.Net.FtpWebResponse response = (System.Net.FtpWebResponse)sizeRequest.GetResponse();
            long retval = response.ContentLength;
            response.Close();
            return retval;
        } catch (Exception e) {
            Debug.LogError("Error uploading file: " + e.Message);
            return -1;
        }
    }

    //Request to String commands
    public static System.Collections.Generic.List<string> DirectoryListing(string Path, string ServerAdress, string Login, string Password) {
        System.Net.FtpWebRequest request = (System.Net.FtpWebRequest)System.Net.WebRequest.Create("ftp://" + Host(ServerAdress) + Path);
        request.Credentials = new System.Net.NetworkCredential(Login, Password);
        request.Method = System.Net.WebRequestMethods.Ftp.ListDirectory;

        // Errors such as a missing directory throw from GetResponse; nothing here catches them.
        System.Net.FtpWebResponse response = (System.Net.FtpWebResponse)request.GetResponse();

        System.IO.Stream responseStream = response.GetResponseStream();
        System.IO.StreamReader reader = new System.IO.StreamReader(responseStream);

        List<string> toReturn = new List<string>();

        // The listing has one entry name per line; each becomes one list element.
        while (!reader.EndOfStream) {
            toReturn.Add(reader.ReadLine());
        }

        reader.Close();
        response.Close();
        return toReturn;
    }

    public static void DeleteFTPFile(string Path, string ServerAdress, string Login, string Password) {
        System.Net.FtpWebRequest request = (System.Net.FtpWebRequest)System.Net.WebRequest.Create("ftp://" + Host(ServerAdress) + Path);
        request.Credentials = new System.Net.NetworkCredential(Login, Password);
        request.Method = System.Net.WebRequestMethods.Ftp.DeleteFile;

        string result = string.Empty;
        // A failing delete throws a WebException from GetResponse to the caller.
        System.Net.FtpWebResponse response = (System.Net.FtpWebResponse)request.GetResponse();
        long size = response.ContentLength;
        System.IO.Stream datastream = response.GetResponseStream();
        System.IO.StreamReader sr = new System.IO.StreamReader(datastream);
        result = sr.ReadToEnd();
        sr.Close();
        datastream.Close();
        response.Close();
    }

    public static void DeleteFTPDirectoryContents(string Path, string ServerAdress, string Login, string Password) {
        // Entries are deleted one by one, and an exception stops the loop at the first failure.
        System.Collections.Generic.List<string> directories = DirectoryListing(Path, ServerAdress, Login, Password);
        for (int i = 0; i < directories.Count; i++) {
            Debug.Log("Will now delete content: " + directories[i]);
            // Names are appended directly to Path, so Path needs a trailing slash: "/tours/" +
            // "a.jpg" gives "/tours/a.jpg".
            DeleteFTPFile(Path + directories[i], ServerAdress, Login, Password);
        }
    }
}
