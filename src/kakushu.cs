/*
 * Lists a folder's files that match a search pattern once, when the object is built, and keeps
 * them as regKey entries. Each entry pairs a file's name relative to the folder with its full
 * path, and callers read the stored array through getFiles_regkey. If the listing fails, that
 * array is null. HDDdata is a plain holder of string values describing a disk.
 */
using System;
using Microsoft.Win32;
using System.Management;


namespace しすてむ解析くん
{
    //ファイルからデータを取得
    public class getFiles
    {
        regKey[] retFiles;


        public getFiles(string FolderName)
        {
            // Without a pattern, "*.*" is used to match the files.
            retFiles = getFiles_fromFolder(FolderName, "*.*");
        }
        public getFiles(string FolderName,string searchPattern)
        {
            retFiles = getFiles_fromFolder(FolderName, searchPattern);
        }

        public regKey[] getFiles_regkey()
        {
            return retFiles;
        }
        

        regKey[] getFiles_fromFolder(string tmpFolder,string searchPattern)
        {
            regKey[] tmpreturn = null;

            try
            {
                //fileの探索のみ行う
                string[] tmpfiles = System.IO.Directory.GetFiles(tmpFolder, searchPattern);
                int count = 0;
                foreach (var tmpfile in tmpfiles)
                {
                    count++;
                }
                tmpreturn = new regKey[count];
                count = 0;

                foreach (var tmpfile in tmpfiles)
                {
                    if (tmpfile != null)
                    {
                        // Cuts off the folder path and one separator character; for folder "C:\a"
                        // and file "C:\a\b.txt", this skips 5 characters, so Name is "b.txt".
                        tmpreturn[count].Name = tmpfile.Substring(tmpFolder.Length + 1, tmpfile.Length - tmpFolder.Length - 1);
                        tmpreturn[count].Data = tmpfile;
                        count++;

                    }
                }
            }
            catch (Exception)
            {
                // Any exception, such as a missing folder or denied access, gives null rather than
                // an empty array.
                tmpreturn = null;
            }

            return tmpreturn;
        }
    }


    public struct HDDdata
    {
        string deviceID, model, connect, partition, size;

        public string DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }

        public string Model
        {
            get { return model; }
            set { model = value; }
        }

        public string Connect
        {
            get { return connect; }
            set { connect = value; }
        }

        public string Partition
        {
            get { return partition; }
            set { partition = value; }
        }

        public string Size
        {
            get { return size; }
            set { size = value; }
        }
    }


}
