/*
 * Holds a sentence translation reply, filled by MainPage.JudgeJuZi from same-named XML elements.
 * ErrorCode selects how it is handled.
 */
namespace 海词词典.model
{
    /// <summary>
    /// 句子翻译结果
    /// </summary>
    public class JuZiList
    {
        public string ErrorCode { get; set; }

        public string Query { get; set; }

        public string Translation { get; set; }

        public string Web { get; set; }

        public JuZiList()
        {
        }
    }
}
