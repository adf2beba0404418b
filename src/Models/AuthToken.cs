/*
 * Pairs a token string with the date and time it expires.
 */
namespace EvvoTia.Models
{
    public class AuthToken
    {
        public string? Token { get; set; }
        public DateTime ExpirationDateTime { get; set; }
    }
}
