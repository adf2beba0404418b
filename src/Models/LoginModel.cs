/*
 * Carries a username, a password and a remember-me flag, together with a TypistFullViewModel and
 * an EvlaLinEnvironment.
 */
using EvvoTia.ViewModels;

namespace EvvoTia.Models
{
    public class LoginModel
    {
        public string? Username { get; set; }
        public string? Password { get; set; }
        public bool RememberMe { get; set; }
        public TypistFullViewModel Typist { get; set; }
        public EvlaLinEnvironment Environment { get; set; }
    }
}
