/*
 * Keeps entities' attached files in step with Resource rows. A Resource row is saved first to
 * obtain an Id, and that Id, as a string, names the file or file set sent through FileExchanger.
 * Upload methods delete a row they created if the transfer throws, then rethrow. A Resource Name
 * holds one file name or several joined by commas. Entity-based download and delete overloads
 * transfer nothing when IdResource is null.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

using Utilities.FTPHelpers;
using DataAccess.Entities;

namespace DataAccess.Providers
{
	public static class ResourceProvider
	{
		public static void SaveFile(IResourcedEntity entity, string filePath)
		{
			// The file is opened before SaveResource, so a missing or unreadable path throws
			// before any Resource row is written.
			using (FileStream file = new FileStream(filePath, FileMode.Open, FileAccess.Read))
			{
				bool isNewResource;
				Resource resource = SaveResource(entity, Path.GetFileName(filePath), out isNewResource);

				try
				{
					FileExchanger.SendFile(file, resource.Id.ToString());
				}
				catch (Exception)
				{
					if (isNewResource)
					{
						resource.Delete();

						entity.IdResource = null;
					}

					throw;
				}
			}
		}

		public static void SaveFiles(IResourcedEntity entity, IEnumerable<string> filesPathes)
		{
			StringBuilder builder = new StringBuilder();
			// Only file names are stored, comma-joined: C:\a\x.txt and D:\y.bin give the name
			// x.txt,y.bin, while SendFiles still gets the full paths.
			foreach (string filePath in filesPathes)
			{
				if (builder.Length != 0)
				{
					builder.Append(",");
				}
				builder.Append(Path.GetFileName(filePath));
			}

			bool isNewResource;
			Resource resource = SaveResource(entity, builder.ToString(), out isNewResource);

			try
			{
				FileExchanger.SendFiles(filesPathes, resource.Id.ToString());
			}
			catch (Exception)
			{
				if (isNewResource)
				{
					resource.Delete();

					entity.IdResource = null;
				}

				throw;
			}
		}

		// В результате также сохраняется сущность resource (если она уже имеет id, обновляется),
		// которая обозначает папку, в которой хранятся файлы
		public static long SaveFilesFromResource(Resource resource)
		{
			// Вызывать до Save!
			bool isNewResource = resource.IsNew();

			// Name arrives holding full paths, and more than one comma-separated entry takes the
			// multi-file branch. An empty Name splits into one empty entry and reaches the
			// single-file branch, where FileStream rejects it.
			string[] filesPathes = resource.Name.Split(',');
			// Если не файл
			if (filesPathes.Length > 1)
			{
				StringBuilder builder = new StringBuilder();
				foreach (string filePath in filesPathes)
				{
					if (builder.Length != 0)
					{
						builder.Append(",");
					}
					builder.Append(Path.GetFileName(filePath));
				}
				resource.Name = builder.ToString();

				resource.Save();

				try { FileExchanger.SendFiles(filesPathes, resource.Id.ToString()); }
				catch (Exception ex)
				{
					if (isNewResource)
					{
						resource.Delete();
					}

					throw ex;
				}
			}
			// Если файл
			else
			{
				// FileMode.Open without a FileAccess opens the file for reading and writing. This
				// happens before Save, so a file that cannot be opened leaves no row behind.
				using (FileStream file = new FileStream(resource.Name, FileMode.Open))
				{
					resource.Name = Path.GetFileName(resource.Name);
					resource.Save();

					try { FileExchanger.SendFile(file, resource.Id.ToString()); }
					catch (Exception)
					{
						if (isNewResource)
						{
							resource.Delete();
						}

						throw;
					}
				}
			}

			return resource.Id;
		}

		/// <summary>
		/// Stores a copy of a saved resource: a new Resource row with the same name, and the same
		/// file (or set of files) on the server under the new Id.
		/// </summary>
		public static Resource CopyResource(Resource resource)
		{
			using (MemoryStream file = new MemoryStream())
			{
				GetFile(file, resource.Id);
				Resource copy = new Resource() { Name = resource.Name };
				copy.Save();
				// GetFile leaves the position after the written bytes, so rewinding lets SendFile
				// read the copy from the start.
				file.Position = 0;
				FileExchanger.SendFile(file, copy.Id.ToString());
				return copy;
			}
		}

		private static Resource SaveResource(IResourcedEntity entity, string fileName, out bool isNewResource)
		{
			Resource resource;
			// Если ресурса нет
			if (entity.IdResource == null)
			{
				resource = new Resource();
			}
			// Если ресурс есть, но нужно его перезаписать
			else
			{
				// SingleOrNew returns a new Resource when no row has that Id. In that case
				// isNewResource becomes true and the entity is pointed at a freshly inserted row
				// instead.
				resource = Resource.SingleOrNew(o => o.Id == entity.IdResource.Value);
			}
			// This is read before Save, since a saved row no longer counts as new.
			isNewResource = resource.IsNew();
			resource.Name = fileName;
			resource.Save();

			entity.IdResource = resource.Id;

			return resource;
		}

		public static void GetFile(Stream file, IResourcedEntity entity)
		{
			if (entity.IdResource == null)
			{
				return;
			}

			GetFile(file, entity.IdResource.Value);
		}

		public static void GetFile(Stream file, long idResource)
		{
			FileExchanger.ReceiveFile(idResource.ToString(), file);
		}

		public static void GetFile(string filePath, IResourcedEntity entity)
		{
			// FileMode.Create makes or truncates the file before the entity is checked, so an
			// entity without IdResource leaves an empty file at filePath.
			using (FileStream file = new FileStream(filePath, FileMode.Create))
			{
				GetFile(file, entity);
			}
		}

		public static void GetFile(string filePath, long idResource)
		{
			using (FileStream file = new FileStream(filePath, FileMode.Create))
			{
				GetFile(file, idResource);
			}
		}

		public static void GetFiles(string folderPath, IResourcedEntity entity)
		{
			if (entity.IdResource == null)
			{
				return;
			}

			GetFiles(folderPath, entity.IdResource.Value);
		}

		public static void GetFiles(string folderPath, long idResource)
		{
			FileExchanger.ReceiveFiles(idResource.ToString(), folderPath);
		}

		public static void DeleteFile(IResourcedEntity entity)
		{
			if (entity.IdResource == null)
			{
				return;
			}

			// The server file is deleted before the row, so a failure there leaves the Resource
			// row in place.
			FileExchanger.DeleteFile(entity.IdResource.ToString());

			Resource.Delete(o => o.Id == entity.IdResource.Value);
		}

		public static void DeleteFile(long idResource)
		{
			FileExchanger.DeleteFile(idResource.ToString());

			Resource.Delete(o => o.Id == idResource);
		}
	}
}
