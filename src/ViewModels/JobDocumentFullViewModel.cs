/*
 * Links a job's document file URL to a typist; both strings start null until assigned.
 */
namespace EvvoTia.ViewModels
{
    public class JobDocumentFullViewModel
    {
        public int JobId { get; set; }
        public string FileUrl { get; set; } = null!;
        public int TypistId { get; set; }
        public string TypistName { get; set; } = null!;
    }
}
