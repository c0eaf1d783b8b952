/*
 * Tracks whether data was loaded: LoadData sets IsDataLoaded to true, and nothing in this class
 * sets it back.
 */
namespace 海词词典.ViewModels
{
    /// <summary>
    /// 主页面的视图模型
    /// </summary>
    public class MainViewModel
    {
        public bool IsDataLoaded { get; private set; }

        /// <summary>
        /// 加载数据：页面没有绑定到视图模型的数据，只标记为已加载
        /// </summary>
        public void LoadData()
        {
            this.IsDataLoaded = true;
        }
    }
}
