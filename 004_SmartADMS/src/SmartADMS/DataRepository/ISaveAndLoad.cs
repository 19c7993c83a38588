/*
 * Contract for file handling: opening document bytes by MIME type, cleaning up documents, giving
 * document and picture paths, and deleting files.
 */
using System.Threading.Tasks;

namespace com.alvitra.SmartADMS
{
    public interface ISaveAndLoad
    {
        Task ExtractAndOpenDocument(byte[] documentdata, string mimetype);
        Task CleanUpDocuments();
        string GetDocumentPath();
        void DeleteFile(string filename);
        string GetUniquePictureFilePath();
    }
}
