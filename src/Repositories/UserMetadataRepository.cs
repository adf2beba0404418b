/*
 * Keeps user settings as one UserMetadata row in the local SQLite database. Get returns the first
 * row or null; InsertOrUpdate inserts only while the table is empty and otherwise updates by Id.
 * Failures, including a null connection when no database path exists, are logged through
 * ApplicationInsightsService.TrackException and returned as null or 0.
 */
using Microsoft.Extensions.Options;
using SQLite;
using System.Linq.Expressions;
using EvvoTia.Models;
using EvvoTia.Services;

namespace EvvoTia.Repositories
{
    public class UserMetadataRepository
    {
        private SQLiteConnection _sQLiteConnection;
        public UserMetadataRepository()
        {
            var databasefilePath = Utility.GetDatabaseFilePath();
            if (string.IsNullOrEmpty(databasefilePath))
                return;
            _sQLiteConnection = new SQLiteConnection(databasefilePath);
            _sQLiteConnection.CreateTable<UserMetadata>();
        }

        public UserMetadata? Get()
        {
            try
            {
                return _sQLiteConnection.Table<UserMetadata>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return null;
        }

        public int InsertOrUpdate(UserMetadata metadata)
        {
            try
            {
                // The existing row only decides between insert and update; its Id is not copied,
                // so metadata must already carry it.
                var existingMetadata = _sQLiteConnection.Table<UserMetadata>().FirstOrDefault();
                if (existingMetadata == null)
                    return _sQLiteConnection.Insert(metadata);
                else
                    return _sQLiteConnection.Update(metadata);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return 0;
        }
    }
}
