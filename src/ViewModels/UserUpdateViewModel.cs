/*
 * Editable user fields: first name, last name and country are non-nullable yet start null, while
 * phone and the other address parts are optional.
 */
namespace EvvoTia.ViewModels
{
    public class UserUpdateViewModel
    {
        public string FirstName { get; set; } = null!;
        public string LastName { get; set; } = null!;
        public string? PhoneNumber { get; set; }
        public string? Address1 { get; set; }
        public string? Address2 { get; set; }
        public string? Address3 { get; set; }
        public string? City { get; set; }
        public string? State { get; set; }
        public string Country { get; set; } = null!;
        public string? Zip { get; set; }
    }
}
