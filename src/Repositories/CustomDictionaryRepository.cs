/*
 * Stores CustomDictionaryModel words in the local SQLite database. The constructor opens the
 * database file and makes sure the table exists. Every method catches any exception, logs it
 * through ApplicationInsightsService.TrackException with an empty email, and returns 0, an empty
 * list or null instead.
 */
using Microsoft.Extensions.Options;
using SQLite;
using System.Linq.Expressions;
using EvvoTia.Models;
using EvvoTia.Services;

namespace EvvoTia.Repositories
{
    public class CustomDictionaryRepository
    {
        private SQLiteConnection _sQLiteConnection;
        public CustomDictionaryRepository()
        {
            var databasefilePath = Utility.GetDatabaseFilePath();
            // An empty path leaves the connection null; each method then fails inside its try
            // block and returns its fallback.
            if (string.IsNullOrEmpty(databasefilePath))
                return;
            _sQLiteConnection = new SQLiteConnection(databasefilePath);
            _sQLiteConnection.CreateTable<CustomDictionaryModel>();
        }

        public int Create(CustomDictionaryModel metadata)
        {
            try
            {
                return _sQLiteConnection.Insert(metadata);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return 0;
        }
        public int Create(List<CustomDictionaryModel> metadatas)
        {
            try
            {
                // InsertAll runs inside this explicit transaction, so a failure partway through a
                // list rolls back the words already inserted and the call returns 0.
                _sQLiteConnection.BeginTransaction();
                var result = _sQLiteConnection.InsertAll(metadatas, runInTransaction: false);
                _sQLiteConnection.Commit();
                return result;
            }
            catch (Exception ex)
            {
                _sQLiteConnection?.Rollback();
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return 0;
        }

        public List<CustomDictionaryModel> GetAll()
        {
            try
            {
                return _sQLiteConnection.Table<CustomDictionaryModel>().ToList();
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return new List<CustomDictionaryModel>();
        }

        public int Delete(int id)
        {
            try
            {
                // Deletes by primary key and returns how many rows were removed, which is 0 when
                // the Id is absent.
                return _sQLiteConnection.Delete<CustomDictionaryModel>(id);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return 0;
        }

        public CustomDictionaryModel? GetByWord(string word)
        {
            try
            {
                // Matches Word with SQL equality. It returns the first row when the same word was
                // stored more than once, since Create does not block duplicates, and null when the
                // word is absent.
                return _sQLiteConnection.Table<CustomDictionaryModel>().FirstOrDefault(x => x.Word == word);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return null;
        }

        public void DeleteAll()
        {
            try
            {
                _sQLiteConnection.DeleteAll<CustomDictionaryModel>();
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }
        }

    }
}
