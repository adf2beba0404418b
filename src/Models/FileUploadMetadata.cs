/*
 * Pairs an uploaded file's URL with its file name.
 */
namespace EvvoTia.Models
{
    public class FileUploadMetadata
    {
        public string? FileUrl { get; set; }
        public string? FileName { get; set; }
    }
}
