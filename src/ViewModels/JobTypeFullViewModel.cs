/*
 * Describes a job type: name, description, abbreviation and whether urgent jobs are allowed.
 */
namespace EvvoTia.ViewModels
{
    public class JobTypeFullViewModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsUrgentJobsAllowed { get; set; }
        public string Abbreviation { get; set; }
    }
}
