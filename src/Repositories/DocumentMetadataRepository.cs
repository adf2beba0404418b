/*
 * Stores DocumentMetadata rows in the local SQLite database and finds them by Id, JobId or
 * TypistTrainingJobId. The constructor opens the database file and makes sure the table exists.
 * Each method wraps one sqlite-net call; on any exception it logs through
 * ApplicationInsightsService.TrackException with an empty email and returns 0, an empty list or
 * null.
 */
using Microsoft.Extensions.Options;
using SQLite;
using System.Linq.Expressions;
using EvvoTia.Models;
using EvvoTia.Services;

namespace EvvoTia.Repositories
{
    public class DocumentMetadataRepository
    {
        private SQLiteConnection _sQLiteConnection;
        public DocumentMetadataRepository()
        {
            var databasefilePath = Utility.GetDatabaseFilePath();
            // With no database path the connection stays null, so every later method throws inside
            // its try block, logs and returns its fallback.
            if (string.IsNullOrEmpty(databasefilePath))
                return;
            _sQLiteConnection = new SQLiteConnection(databasefilePath);
            _sQLiteConnection.CreateTable<DocumentMetadata>();
        }

        public int Create(DocumentMetadata metadata)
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

        public List<DocumentMetadata> GetAll()
        {
            try
            {
                // Loads every row into memory at once, including all document bytes and JSON
                // columns.
                return _sQLiteConnection.Table<DocumentMetadata>().ToList();
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return new List<DocumentMetadata>();
        }

        public DocumentMetadata? GetById(int id)
        {
            try
            {
                return _sQLiteConnection.Table<DocumentMetadata>().FirstOrDefault(x => x.Id == id);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return null;
        }

        public DocumentMetadata? GetByJobId(int jobId)
        {
            try
            {
                // JobId is nullable, so rows without a job never match; when several rows share a
                // JobId, only the first one comes back.
                return _sQLiteConnection.Table<DocumentMetadata>().FirstOrDefault(x => x.JobId == jobId);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return null;
        }

        public DocumentMetadata? GetByTypistTrainingJobId(int typistTrainingJobId)
        {
            try
            {
                // Same first-match lookup keyed on TypistTrainingJobId; rows where it is null
                // never match.
                return _sQLiteConnection.Table<DocumentMetadata>().FirstOrDefault(x => x.TypistTrainingJobId == typistTrainingJobId);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }

            return null;
        }

        public int Update(DocumentMetadata metadata)
        {
            try
            {
                // Writes every column of the row whose Id matches metadata.Id and returns 1, or 0
                // when no row has that Id.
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
                return _sQLiteConnection.Delete<DocumentMetadata>(id);
            }
            catch (Exception ex)
            {
                ApplicationInsightsService.TrackException(string.Empty, ex);
            }
            
            return 0;
        }
    }
}
