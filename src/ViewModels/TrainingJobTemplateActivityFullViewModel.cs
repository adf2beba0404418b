/*
 * Logs a typist accessing a template during a training job. Either a training job template ID or a
 * regular template ID may be set, each with an optional nested view, plus the activity kind.
 */
using System;

namespace EvvoTia.ViewModels
{
    public class TrainingJobTemplateActivityFullViewModel
    {
        public int Id { get; set; }
        public int TypistId { get; set; }
        public int TypistTrainingJobId { get; set; }
        public int? TrainingJobTemplateId { get; set; }
        public int? TemplateId { get; set; }
        public DateTime AccessedDateTime { get; set; }
        public TrainingJobTemplateFullViewModel? TrainingJobTemplate { get; set; }
        public TemplateFullViewModel? Template { get; set; }
        public TemplateActivityType TemplateActivityType { get; set; }
    }
}
