using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using com.alvitra.SmartADMS.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(SaveAndLoad))]
namespace com.alvitra.SmartADMS.Droid
{
    /// <summary>Documents (ticket PDFs) in the data folder's documents/, opened in the phone's viewer; photos in pictures/.</summary>
    public class SaveAndLoad : ISaveAndLoad
    {
        public const string DocumentsFolder = "documents";
        public const string PicturesFolder = "pictures";

        /// <summary>Writes the document to a new file and opens it with the app the phone has for its type.</summary>
        public Task ExtractAndOpenDocument(byte[] documentdata, string mimetype)
        {
            if (documentdata == null || documentdata.Length == 0)
                throw new ArgumentException("The document is empty", nameof(documentdata));
            string path = Path.Combine(GetDocumentPath(), "document_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + Extension(mimetype));
            File.WriteAllBytes(path, documentdata);

            var intent = new Intent(Intent.ActionView);
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission);
            var context = Android.App.Application.Context;
            intent.SetDataAndType(AndroidX.Core.Content.FileProvider.GetUriForFile(context, context.PackageName + ".fileprovider", new Java.IO.File(path)), mimetype);
            context.StartActivity(intent);
            return Task.CompletedTask;
        }

        /// <summary>Deletes the documents opened before.</summary>
        public Task CleanUpDocuments()
        {
            foreach (string file in Directory.GetFiles(GetDocumentPath()))
                File.Delete(file);
            return Task.CompletedTask;
        }

        public string GetDocumentPath() => AppFolders.Sub(DocumentsFolder);

        /// <summary>Deletes a document by its name (or full path).</summary>
        public void DeleteFile(string filename)
        {
            string path = Path.IsPathRooted(filename) ? filename : Path.Combine(GetDocumentPath(), filename);
            if (File.Exists(path))
                File.Delete(path);
        }

        /// <summary>A new file name for a photo: pictures/IMG_&lt;time&gt;.jpg, not taken yet.</summary>
        public string GetUniquePictureFilePath()
        {
            string folder = AppFolders.Sub(PicturesFolder);
            string stamp = "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss");
            string path = Path.Combine(folder, stamp + ".jpg");
            for (int n = 1; File.Exists(path); n++)
                path = Path.Combine(folder, stamp + "_" + n + ".jpg");
            return path;
        }

        static string Extension(string mimetype)
        {
            switch ((mimetype ?? "").ToLowerInvariant())
            {
                case "application/pdf": return ".pdf";
                case "image/jpeg": return ".jpg";
                case "image/png": return ".png";
                case "text/plain": return ".txt";
                default: return ".bin";
            }
        }
    }
}
