/*
 * Holds a category's name and full name, with nothing else.
 */
namespace service.dorlaria.britevan.api.item.dto
{
    public class Category
    {
        public string name { get; set; }
        public string fullName { get; set; }
    }
}
