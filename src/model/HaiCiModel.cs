/*
 * Holds one word reply, filled by MainPage.JudgeWordOrJuZi from same-named XML elements, where a
 * missing element gives "". Orig and Trans are not set there.
 */
namespace 海词词典.model
{
    /// <summary>
    /// 单词查询结果
    /// </summary>
    public class HaiCiModel
    {
        public string Key { get; set; }

        public string Lang { get; set; }

        public string Audio { get; set; }

        public string Pron { get; set; }

        public string Def { get; set; }

        public string Orig { get; set; }

        public string Trans { get; set; }

        public string Sent { get; set; }

        public HaiCiModel()
        {
        }
    }
}
