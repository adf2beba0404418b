/*
 * Holds one page of a list along with paging facts. Create slices an in-memory list, and the
 * constructor derives the page count and the previous/next flags and copies the items into a new
 * list.
 */
namespace EvvoTia.Models
{
    public class PaginatedList<T>
    {
        public int PageIndex { get; set; }
        public int TotalPages { get; set; }
        public bool HasPreviousPage { get; set; }
        public bool HasNextPage { get; set; }
        public int TotalItems { get; set; }
        public List<T> Items { get; set; }

        public PaginatedList(List<T> items, int count, int pageIndex, int pageSize)
        {
            PageIndex = pageIndex;
            // Rounds up, so 23 items at pageSize 10 give 3 pages; 0 items give 0 pages, and
            // HasNextPage is false for page 1.
            TotalPages = (int)Math.Ceiling(count / (double)pageSize);
            HasPreviousPage = PageIndex > 1;
            HasNextPage = PageIndex < TotalPages;
            TotalItems = count;
            Items = new();
            Items.AddRange(items);
        }

        public static PaginatedList<T> Create(List<T> source, int pageIndex, int pageSize)
        {
            var count = source.Count;
            // Pages are 1-based: for 23 items, pageSize 10 and pageIndex 3, Skip(20).Take(10)
            // yields the last 3 items.
            var items = source.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
            return new PaginatedList<T>(items, count, pageIndex, pageSize);
        }
    }
}
