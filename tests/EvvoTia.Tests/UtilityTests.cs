using System.Runtime.CompilerServices;
using EvvoTia.DataAccess.SqLite;
using EvvoTia.Services;
using EvvoTia.ViewModels;

namespace EvvoTia.Tests
{
    public class UtilityTests
    {
        // The rules read only the main form's job and typist: a form whose window is never made
        // is enough to hold them.
        static NotificationService With(JobFullViewModel job, bool typistCanProof)
        {
            var mainForm = (MainForm)RuntimeHelpers.GetUninitializedObject(typeof(MainForm));
            mainForm.Job = job;
            typeof(MainForm).GetProperty(nameof(MainForm.Typist)).SetValue(mainForm, new TypistFullViewModel { CanProof = typistCanProof });
            return new NotificationService { MainForm = mainForm };
        }

        static List<TypistJobRecordFullViewModel> Records(bool lastTypistCanProof, int proofCounter = 0, int frequency = 1) => new()
        {
            new() { CreatedDateTime = DateTime.Now.AddHours(-2), TypistCanProof = true },
            new() { CreatedDateTime = DateTime.Now, TypistCanProof = lastTypistCanProof, ProofCounter = proofCounter, ProofingFrequency = frequency }
        };

        [Fact]
        public void JobRequiredProofing_follows_job_type_status_and_the_last_record()
        {
            // Job types 2, 4 and 7 are never proofed.
            Assert.False(Utility.JobRequiredProofing(Records(false), With(new() { JobTypeId = 4, JobStatus = JobStatus.AssignedToProofreader }, true)));
            // A partial job for a proofing typist, when the last typist could not proof and the counter reached the frequency.
            Assert.True(Utility.JobRequiredProofing(Records(false, 3, 3), With(new() { JobTypeId = 1, IsPartialJob = true }, true)));
            Assert.False(Utility.JobRequiredProofing(Records(false, 2, 3), With(new() { JobTypeId = 1, IsPartialJob = true }, true)));
            // Assigned to a proofreader after a typist who could not proof.
            Assert.True(Utility.JobRequiredProofing(Records(false), With(new() { JobTypeId = 1, JobStatus = JobStatus.AssignedToProofreader }, false)));
            Assert.False(Utility.JobRequiredProofing(Records(true), With(new() { JobTypeId = 1, JobStatus = JobStatus.AssignedToProofreader }, false)));
            // Spanish partial jobs always.
            Assert.True(Utility.JobRequiredProofing(new(), With(new() { JobTypeId = 5, IsPartialJob = true }, false)));
        }

        [Fact]
        public void ShowRatingTab_only_for_proofing_work_on_rated_job_types()
        {
            Assert.True(Utility.ShowRatingTab(With(new() { JobTypeId = 1, JobStatus = JobStatus.AssignedToProofreader }, false)));
            Assert.True(Utility.ShowRatingTab(With(new() { JobTypeId = 3, IsPartialJob = true }, true)));
            Assert.False(Utility.ShowRatingTab(With(new() { JobTypeId = 3, IsPartialJob = true }, false)));
            Assert.False(Utility.ShowRatingTab(With(new() { JobTypeId = 7, JobStatus = JobStatus.AssignedToProofreader }, true)));
        }

        [Fact]
        public void GetWordCount_splits_on_spaces_and_sentence_marks_and_skips_dashes()
        {
            Assert.Equal(7, Utility.GetWordCount("Dear Ms. Cleighton,\r\n\tThe report – attached.  Thanks!"));
            Assert.Equal(0, Utility.GetWordCount(" \r\n"));
        }
    }
}
