/*
 * Keeps one view model per process, made on the first read of ViewModel and shared by every App
 * instance; the constructor runs InitializeComponent and then creates the frame that shows pages.
 */
using System;
using System.Windows;
using Microsoft.Phone.Controls;
using 海词词典.ViewModels;

namespace 海词词典
{
    public partial class App : Application
    {
        private static MainViewModel viewModel = null;

        /// <summary>
        /// 视图模型，第一次使用时创建
        /// </summary>
        public static MainViewModel ViewModel
        {
            get
            {
                if (viewModel == null)
                {
                    viewModel = new MainViewModel();
                }
                return viewModel;
            }
        }

        /// <summary>
        /// 应用的根框架
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();
        }
    }
}
