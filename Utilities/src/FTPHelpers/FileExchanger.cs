using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Net;

namespace Utilities.FTPHelpers
{
    /// <summary>
    /// Обмен файлами с файловым сервером по FTP (FtpWebRequest). Один файл хранится на сервере под
    /// именем remoteName, набор файлов - одним zip-архивом под именем remoteName. Адрес, порт и учётная запись берутся из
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

        #endregion

        #region Send

        /// <summary> Отправляет содержимое потока в файл remoteName, заменяя прежний </summary>
        public static void SendFile(Stream file, string remoteName)
        {
            FtpWebRequest request = CreateRequest(remoteName, WebRequestMethods.Ftp.UploadFile);
            using (Stream destination = request.GetRequestStream())
            {
                file.CopyTo(destination);
            }
            using (request.GetResponse())
            {
            }
        }

        /// <summary>
        /// Отправляет набор файлов одним файлом remoteName (zip-архив файлов без папок), заменяя прежний;
        /// ReceiveFile получает его как есть, ReceiveFiles распаковывает
        /// </summary>
        public static void SendFiles(IEnumerable<string> filesPathes, string remoteName)
        {
            using (MemoryStream pack = new MemoryStream())
            {
                using (ZipArchive archive = new ZipArchive(pack, ZipArchiveMode.Create, true))
                {
                    foreach (string filePath in filesPathes)
                    {
                        archive.CreateEntryFromFile(filePath, Path.GetFileName(filePath));
                    }
                }
                pack.Position = 0;
                SendFile(pack, remoteName);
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

        /// <summary> Распаковывает в локальную папку набор файлов, отправленный SendFiles под именем remoteName </summary>
        public static void ReceiveFiles(string remoteName, string folderPath)
        {
            Directory.CreateDirectory(folderPath);
            using (MemoryStream pack = new MemoryStream())
            {
                ReceiveFile(remoteName, pack);
                pack.Position = 0;
                using (ZipArchive archive = new ZipArchive(pack, ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        entry.ExtractToFile(Path.Combine(folderPath, entry.Name), true);
                    }
                }
            }
        }

        #endregion

        #region Delete

        /// <summary> Удаляет файл remoteName </summary>
        public static void DeleteFile(string remoteName)
        {
            using (CreateRequest(remoteName, WebRequestMethods.Ftp.DeleteFile).GetResponse())
            {
            }
        }

        #endregion
    }
}
