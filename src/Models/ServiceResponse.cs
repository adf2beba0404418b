/*
 * Holds an integer result code, a message and a string payload.
 */
namespace EvvoTia.Models
{
    public class ServiceResponse
    {
        public int Result { get; set; }
        public string? Message { get; set; }
        public string? Payload { get; set; }
    }
}
