/*
 * Describes an uploaded template file; CustomerId and GroupId are nullable, so a template may be
 * tied to either, both or neither.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TemplateFullViewModel
    {
        public string Description { get; set; }
        public string FileName { get; set; } = null!;
        public string FileUrl { get; set; } = null!;
        public DateTime CreatedDateTime { get; set; }
        public int Id { get; set; }
        public int? CustomerId { get; set; }
        public int? GroupId { get; set; }
    }
}
