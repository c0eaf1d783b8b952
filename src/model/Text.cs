/*
 * Holds two strings with public setters; both stay null until assigned.
 */
namespace 海词词典.model
{
    /// <summary>
    /// 案例解析：例句和它的翻译
    /// </summary>
    public class Text
    {
        public string Text1 { get; set; }

        public string Text2 { get; set; }

        public Text()
        {
        }
    }
}
