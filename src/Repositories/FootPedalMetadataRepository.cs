/*
 * Keeps the foot pedal settings as a single FootPedalMetadataModel row in the local SQLite
 * database. Get reads the first row, and InsertOrUpdate inserts when the table is empty and
 * updates otherwise. Exceptions are logged through ApplicationInsightsService.TrackException and
 * returned as null or 0.
 */
using Microsoft.Extensions.Options;
using SQLite;
using EvvoTia.Models;
using EvvoTia.Services;

namespace EvvoTia.Repositories
{
    public class FootPedalMetadataRepository
    {
        private SQLiteConnection _sQLiteConnection;
        public FootPedalMetadataRepository()
        {
            var databasefilePath = Utility.GetDatabaseFilePath();
            if (string.IsNullOrEmpty(databasefilePath))
                return;
            _sQLiteConnection = new SQLiteConnection(databasefilePath);
            _sQLiteConnection.CreateTable<FootPedalMetadataModel>();
        }

        public FootPedalMetadataModel? Get()
        {
            try
            {
                return _sQLiteConnection.Table<FootPedalMetadataModel>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return null;
        }

        public int InsertOrUpdate(FootPedalMetadataModel metadata)
        {
            try
            {
                // Update matches on metadata.Id, so pass the object from Get or set its Id. With
                // Id 0 while a row exists, nothing changes and 0 is returned.
                var existingMetadata = _sQLiteConnection.Table<FootPedalMetadataModel>().FirstOrDefault();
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
