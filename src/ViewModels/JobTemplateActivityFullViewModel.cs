/*
 * Records one template access by a typist on a job, with the template nested and the typist's name
 * flattened in.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class JobTemplateActivityFullViewModel
    {
        public int Id { get; set; }
        public int TemplateId { get; set; }
        public int TypistId { get; set; }
        public int JobId { get; set; }
        public DateTime AccessedDateTime { get; set; }
        public TemplateFullViewModel Template { get; set; }
        public string TypistName { get; set; }
    }
}
