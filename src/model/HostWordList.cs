/*
 * One history entry: its saved text and tag, "1" for a word query or "2" for a sentence.
 */
namespace 海词词典.model
{
    /// <summary>
    /// 历史查询记录
    /// </summary>
    public class HostWordList
    {
        public string Text1 { get; set; }

        public string Tag { get; set; }

        public HostWordList()
        {
        }
    }
}
