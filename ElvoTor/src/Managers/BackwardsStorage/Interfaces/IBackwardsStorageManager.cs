/*
 * Keeps backwards storage documents in the database, each keyed by system ID, with create, update,
 * delete and read calls. The direct create takes raw bytes for the document plus a last document
 * and its type, while the plain create and update take an object. The read can reuse a caller's
 * connection, which defaults to null.
 */
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Managers.Database.Interfaces;
using System;

namespace ElvoTor.Managers.BackwardsStorage.Interfaces
{
    public interface IBackwardsStorageManager
    {
        void CreateDocumentInDatabase(int idSystem, BackwardsStorageDocumentType documentType, Object data);
        void CreateDocumentInDatabaseDirect(int idSystem, BackwardsStorageDocumentType documentType, byte[] data, BackwardsStorageDocumentType lastDocumentType, byte[] lastData);
        void UpdateDocumentInDatabase(int idSystem, BackwardsStorageDocumentType documentType, Object data);
        void DeleteDocumentInDatabase(int idSystem);
        BackwardsStorageDocument GetDocumentInDatabase(int idSystem, IDatabaseConnection connection=null);
    }
}
