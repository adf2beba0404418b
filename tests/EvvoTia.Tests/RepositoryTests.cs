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
        }

        [Fact]
        public void AutoCorrect_entries_are_added_updated_and_deleted()
        {
            var repository = new AutoCorrectRepository();
            repository.DeleteAll();
            repository.Create(new AutoCorrectModel { What = "teh", With = "the" });
            repository.Create(new List<AutoCorrectModel> { new() { What = "adn", With = "and" }, new() { What = "hte", With = "the" } });
            var entry = repository.GetAll().Single(x => x.What == "adn");
            entry.With = "AND";
            repository.Update(entry);
            Assert.Equal("AND", repository.GetById(entry.Id).With);

            repository.Delete(entry.Id);
            Assert.Equal(new[] { "hte", "teh" }, repository.GetAll().Select(x => x.What).OrderBy(x => x));
            repository.DeleteAll();
            Assert.Empty(repository.GetAll());
        }

        [Fact]
        public void CustomDictionary_words_are_found_by_word_and_deleted()
        {
            var repository = new CustomDictionaryRepository();
            repository.DeleteAll();
            repository.Create(new CustomDictionaryModel { Word = "Cleighton" });
            repository.Create(new List<CustomDictionaryModel> { new() { Word = "Mosely" } });
            var word = repository.GetByWord("Cleighton");
            Assert.NotNull(word);
            repository.Delete(word.Id);
            Assert.Null(repository.GetByWord("Cleighton"));
            repository.DeleteAll();
            Assert.Empty(repository.GetAll());
        }

        [Fact]
        public void DocumentMetadata_is_found_by_job_and_by_training_job()
        {
            var repository = new DocumentMetadataRepository();
            repository.Create(new DocumentMetadata { JobId = 41, Filename = "J41.docx", DocumentBytes = new byte[] { 1, 2 } });
            repository.Create(new DocumentMetadata { TypistTrainingJobId = 7, Filename = "T7.docx" });

            var draft = repository.GetByJobId(41);
            Assert.Equal(new byte[] { 1, 2 }, draft.DocumentBytes);
            draft.IsSubmitted = true;
            repository.Update(draft);
            Assert.True(repository.GetByJobId(41).IsSubmitted);
            Assert.Equal("T7.docx", repository.GetByTypistTrainingJobId(7).Filename);
            Assert.Null(repository.GetByJobId(42));
        }

        [Fact]
        public void FootPedalMetadata_is_kept_as_one_row()
        {
            var repository = new FootPedalMetadataRepository();
            repository.InsertOrUpdate(new FootPedalMetadataModel { Button0PedalType = PedalType.Forward, PedalBackSeconds = 2 });
            var saved = repository.Get();
            saved.PedalBackSeconds = 5;
            repository.InsertOrUpdate(saved);

            var reloaded = new FootPedalMetadataRepository().Get();
            Assert.Equal(PedalType.Forward, reloaded.Button0PedalType);
            Assert.Equal(5, reloaded.PedalBackSeconds);
        }
    }
}
