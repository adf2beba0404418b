/*
 * Stores AutoCorrectModel rows in the local SQLite database through sqlite-net. The constructor
 * opens the file named by Utility.GetDatabaseFilePath and makes sure the table exists, and each
 * method wraps one call in a try block. Any exception is sent to
 * ApplicationInsightsService.TrackException with an empty email, and the method then returns a
 * fallback: 0, an empty list or null. So a 0 means either a failure or that no row was affected.
 */
using Microsoft.Extensions.Options;
using SQLite;
using System.Linq.Expressions;
using EvvoTia.Models;
using EvvoTia.Services;

namespace EvvoTia.Repositories
{
    public class AutoCorrectRepository
    {
        private SQLiteConnection _sQLiteConnection;
        public AutoCorrectRepository()
        {
            var databasefilePath = Utility.GetDatabaseFilePath();
            // With no path the connection stays null, so later calls throw NullReferenceException
            // inside their try blocks, get logged and return their fallback.
            if (string.IsNullOrEmpty(databasefilePath))
                return;
            _sQLiteConnection = new SQLiteConnection(databasefilePath);
            // CreateTable creates the table only when it is missing and leaves existing rows in
            // place.
            _sQLiteConnection.CreateTable<AutoCorrectModel>();
        }

        public int Create(AutoCorrectModel metadata)
        {
            try
            {
                // Returns the number of rows inserted, which is 1 on success.
                return _sQLiteConnection.Insert(metadata);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return 0;
        }
        public int Create(List<AutoCorrectModel> metadatas)
        {
            try
            {
                // The explicit transaction, with runInTransaction false, keeps InsertAll from
                // opening a nested one. Inserting 3 models returns 3, and any failure rolls back
                // all of them and returns 0.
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

        public List<AutoCorrectModel> GetAll()
        {
            try
            {
                return _sQLiteConnection.Table<AutoCorrectModel>().ToList();
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return new List<AutoCorrectModel>();
        }

        public AutoCorrectModel? GetById(int id)
        {
            try
            {
                return _sQLiteConnection.Table<AutoCorrectModel>().FirstOrDefault(x => x.Id == id);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return null;
        }

        public int Update(AutoCorrectModel metadata)
        {
            try
            {
                // Update matches on Id; an Id with no stored row changes nothing and returns 0.
                return _sQLiteConnection.Update(metadata);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return 0;
        }

        public int Delete(int id)
        {
            try
            {
                return _sQLiteConnection.Delete<AutoCorrectModel>(id);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return 0;
        }

        public void DeleteAll()
        {
            try
            {
                _sQLiteConnection.DeleteAll<AutoCorrectModel>();
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }
        }

    }
}
