/*
 * Each test builds fresh repositories over the database file that Utility.GetDatabaseFilePath
 * names, then checks what a later read returns. The file outlives a single test, so the metadata
 * test reuses any row already saved, and the bulk-insert test deletes the rows it adds.
 */
using EvvoTia.Models;
using EvvoTia.Repositories;

namespace EvvoTia.Tests
{
    // The repositories against a real SQLite file in the run's temporary home.
    [Collection("LocalStore")]
    public class RepositoryTests
    {
        [Fact]
        public void UserMetadata_is_inserted_once_then_updated()
        {
            var repository = new UserMetadataRepository();
            // A login of another test may have saved the one row already.
            var metadata = repository.Get() ?? new UserMetadata();
            (metadata.Username, metadata.ZoomFactor) = ("ann@example.com", 1.5);
            repository.InsertOrUpdate(metadata);
            var saved = repository.Get();
            saved.ZoomFactor = 2;
            repository.InsertOrUpdate(saved);

            var reloaded = new UserMetadataRepository().Get();
            Assert.Equal("ann@example.com", reloaded.Username);
            Assert.Equal(2, reloaded.ZoomFactor);
            // Exactly one row after two saves shows that the second InsertOrUpdate changed the
            // saved row instead of adding another.
            Assert.Equal(1, new SQLite.SQLiteConnection(Utility.GetDatabaseFilePath()).Table<UserMetadata>().Count());
        }

        [Fact]
        public void A_bulk_insert_that_fails_is_rolled_back_and_the_next_one_succeeds()
        {
            var autoCorrects = new AutoCorrectRepository();
            var dictionary = new CustomDictionaryRepository();
            var autoCorrect = new AutoCorrectModel { What = "wrok", With = "work" };
            var word = new CustomDictionaryModel { Word = "Qwelt" };
            // Another connection (another copy of the program) holds the database for a while.
            using (var other = new SQLite.SQLiteConnection(Utility.GetDatabaseFilePath()))
            {
                // An exclusive transaction on a separate connection locks the file, so both Create
                // calls are expected to fail and report 0 rows.
                other.Execute("begin exclusive");
                Assert.Equal(0, autoCorrects.Create(new List<AutoCorrectModel> { autoCorrect }));
                Assert.Equal(0, dictionary.Create(new List<CustomDictionaryModel> { word }));
                other.Execute("rollback");
            }

            // Once the rollback releases the lock, the same two objects insert and each call
            // reports 1. The objects' Ids are then used to delete those rows again.
            Assert.Equal(1, autoCorrects.Create(new List<AutoCorrectModel> { autoCorrect }));
            Assert.Equal(1, dictionary.Create(new List<CustomDictionaryModel> { word }));
            autoCorrects.Delete(autoCorrect.Id);
            dictionary.Delete(word.Id);
        }

        [Fact]
        public void DocumentMetadata_is_found_by_job_and_by_training_job()
        {
            var repository = new DocumentMetadataRepository();
            repository.Create(new DocumentMetadata { JobId = 41, Filename = "J41.docx", DocumentBytes = new byte[] { 1, 2 } });
            repository.Create(new DocumentMetadata { TypistTrainingJobId = 7, Filename = "T7.docx" });

            var draft = repository.GetByJobId(41);
            Assert.Equal(new byte[] { 1, 2 }, draft.DocumentBytes);
            // Changing the fetched row and calling Update must show in the next GetByJobId. Job 42
            // has no row, so its lookup gives null.
            draft.IsSubmitted = true;
            repository.Update(draft);
            Assert.True(repository.GetByJobId(41).IsSubmitted);
            Assert.Equal("T7.docx", repository.GetByTypistTrainingJobId(7).Filename);
            Assert.Null(repository.GetByJobId(42));
        }
    }
}
