/*
 * Search text and page number for VideoSearcher.Search; the text-only constructor sets page 1, and
 * the parameterless one leaves Page at 0.
 */
namespace ValleTec.Internet
{
    public class VideoSearcherQuery
    {
        public VideoSearcherQuery()
        {
        }
        public VideoSearcherQuery(string search)
        {
            Search = search;
            Page = 1;
        }
        public VideoSearcherQuery(string search, int page)
        {
            Search = search;
            Page = page;
        }

        public string Search { get; set; }
        public int Page { get; set; }
    }
}
