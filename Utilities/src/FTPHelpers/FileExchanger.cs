using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;

namespace Utilities.FTPHelpers
{
    /// <summary>
    /// Обмен файлами с файловым сервером по FTP (FtpWebRequest). Один файл хранится на сервере под
    /// именем remoteName, набор файлов - в папке remoteName. Адрес, порт и учётная запись берутся из
    /// appSettings конфигурации запущенной программы: FtpHost, FtpPort (по умолчанию 21), FtpUser,
    /// FtpPassword.
    /// </summary>
    public static class FileExchanger
    {
        #region Settings

        /// <summary> Значение ключа appSettings из файла конфигурации программы (null, если его нет) </summary>
        private static string GetSetting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        private static Uri GetUri(string remotePath)
        {
            string host = GetSetting("FtpHost");
            if (string.IsNullOrEmpty(host))
                throw new InvalidOperationException("В appSettings не задан адрес файлового сервера (FtpHost).");
            string port = GetSetting("FtpPort");
            var builder = new UriBuilder("ftp", host, string.IsNullOrEmpty(port) ? 21 : int.Parse(port));
            builder.Path = remotePath;
            return builder.Uri;
        }

        private static FtpWebRequest CreateRequest(string remotePath, string method)
        {
            var request = (FtpWebRequest)WebRequest.Create(GetUri(remotePath));
            request.Method = method;
            request.Credentials = new NetworkCredential(GetSetting("FtpUser") ?? "anonymous", GetSetting("FtpPassword") ?? "");
            request.UseBinary = true;
            request.UsePassive = true;
            request.KeepAlive = false;
            return request;
        }

        private static void Execute(string remotePath, string method)
        {
            using (CreateRequest(remotePath, method).GetResponse())
            {
            }
        }

        #endregion

        #region Send

        private static void Upload(Stream source, string remotePath)
        {
            FtpWebRequest request = CreateRequest(remotePath, WebRequestMethods.Ftp.UploadFile);
            using (Stream destination = request.GetRequestStream())
            {
                source.CopyTo(destination);
            }
            using (request.GetResponse())
            {
            }
        }

        /// <summary> Отправляет содержимое потока в файл remoteName, заменяя прежний файл или папку </summary>
        public static void SendFile(Stream file, string remoteName)
        {
            TryDelete(remoteName);
            Upload(file, remoteName);
        }

        /// <summary> Отправляет файлы в папку remoteName, заменяя её прежнее содержимое </summary>
        public static void SendFiles(IEnumerable<string> filesPathes, string remoteName)
        {
            TryDelete(remoteName);
            Execute(remoteName, WebRequestMethods.Ftp.MakeDirectory);
            foreach (string filePath in filesPathes)
            {
                using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    Upload(file, remoteName + "/" + Path.GetFileName(filePath));
                }
            }
        }

        #endregion

        #region Receive

        /// <summary> Записывает файл remoteName в поток </summary>
        public static void ReceiveFile(string remoteName, Stream file)
        {
            using (WebResponse response = CreateRequest(remoteName, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (Stream source = response.GetResponseStream())
            {
                source.CopyTo(file);
            }
        }

        /// <summary> Копирует все файлы папки remoteName в локальную папку </summary>
        public static void ReceiveFiles(string remoteName, string folderPath)
        {
            Directory.CreateDirectory(folderPath);
            foreach (string name in ListFiles(remoteName))
            {
                using (FileStream file = new FileStream(Path.Combine(folderPath, name), FileMode.Create))
                {
                    ReceiveFile(remoteName + "/" + name, file);
                }
            }
        }

        private static List<string> ListFiles(string remoteName)
        {
            var names = new List<string>();
            using (WebResponse response = CreateRequest(remoteName + "/", WebRequestMethods.Ftp.ListDirectory).GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length != 0)
                        names.Add(Path.GetFileName(line.Trim()));
                }
            }
            return names;
        }

        #endregion

        #region Delete

        /// <summary> Удаляет файл или папку remoteName вместе с её файлами </summary>
        public static void DeleteFile(string remoteName)
        {
            try
            {
                Execute(remoteName, WebRequestMethods.Ftp.DeleteFile);
            }
            catch (WebException)
            {
                // Не файл: удаляется папка с набором файлов
                foreach (string name in ListFiles(remoteName))
                {
                    Execute(remoteName + "/" + name, WebRequestMethods.Ftp.DeleteFile);
                }
                Execute(remoteName, WebRequestMethods.Ftp.RemoveDirectory);
            }
        }

        private static void TryDelete(string remoteName)
        {
            try
            {
                DeleteFile(remoteName);
            }
            catch (WebException)
            {
                // На сервере ещё нет ни файла, ни папки с таким именем
            }
        }

        #endregion
    }
}
