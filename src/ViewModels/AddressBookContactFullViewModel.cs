/*
 * Carries one address book contact's fields as plain settable properties, with optional customer
 * and group ids. FullName is stored separately from FirstName and LastName, and nothing here
 * derives one from the other.
 */
namespace EvvoTia.ViewModels
{
    public class AddressBookContactFullViewModel
    {
        public int Id { get; set; }
        public int? CustomerId { get; set; }
        public int? GroupId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Company { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string FullName { get; set; }
    }
}
