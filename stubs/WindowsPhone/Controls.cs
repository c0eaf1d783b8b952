// 替身：Silverlight 与 Windows Phone 的控件、页面、框架、应用栏、短信，XNA 的播放器，
// AgiliTrain.PhoneyTools 的 FadingMessage。手机要显示或播放的，这里打印一行。
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class TextBox : FrameworkElement { public string Text { get; set; } = ""; }

    public class TextBlock : FrameworkElement { public string Text { get; set; } = ""; }

    public class StackPanel : FrameworkElement { }

    public class ProgressBar : FrameworkElement { }

    public class Button : FrameworkElement
    {
        public event RoutedEventHandler Click;
        internal void OnClick() { if (Click != null) Click(this, new RoutedEventArgs()); }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs { }

    /// <summary>序号改变时才触发 SelectionChanged</summary>
    public class Selector : FrameworkElement
    {
        int selectedIndex = -1;
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex) return;
                selectedIndex = value;
                if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }
    }

    public class ListBox : Selector
    {
        IEnumerable itemsSource;
        internal readonly List<FrameworkElement> Items = new List<FrameworkElement>();
        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                Items.Clear();
                // Items are built at once from ItemTemplate, so the template must be set before
                // ItemsSource; with no template this throws, whereas Silverlight then shows each
                // item's ToString.
                if (value != null) foreach (object item in value) Items.Add(ItemTemplate.LoadContent(item));
            }
        }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : FrameworkElement
    {
        public NavigationService NavigationService { get; internal set; }
        public Microsoft.Phone.Shell.ApplicationBar ApplicationBar { get; set; }
        protected internal virtual void OnBackKeyPress(CancelEventArgs e) { }
    }

    /// <summary>按 XAML 路径创建页面的 x:Class 并显示</summary>
    public class PhoneApplicationFrame : FrameworkElement
    {
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        public object Content { get; private set; }
        public bool CanGoBack { get { return backStack.Count > 0; } }

        /// <summary>
        /// Navigation finishes before this returns, with the page shown and loaded, whereas
        /// Silverlight navigates asynchronously and raises Navigated later.
        /// </summary>
        public bool Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            string type = XamlLoader.Load(app, source.OriginalString.TrimStart('/')).Attribute(XamlLoader.X + "Class").Value;
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType(type));
            if (Content != null) backStack.Push((PhoneApplicationPage)Content);
            Show(page);
            return true;
        }

        public void GoBack() { Show(backStack.Pop()); }

        void Show(PhoneApplicationPage page)
        {
            Content = page;
            page.NavigationService = new NavigationService { Frame = this };
            foreach (FrameworkElement e in page.Tree()) e.OnLoaded();
        }

        /// <summary>返回键；false 表示离开应用</summary>
        internal bool BackKey()
        {
            CancelEventArgs e = new CancelEventArgs();
            ((PhoneApplicationPage)Content).OnBackKeyPress(e);
            if (e.Cancel) return true;
            if (!CanGoBack) return false;
            GoBack();
            return true;
        }
    }

    /// <summary>加载后选中第一项</summary>
    public class Pivot : Selector
    {
        internal override void OnLoaded()
        {
            base.OnLoaded();
            if (SelectedIndex < 0) SelectedIndex = 0;
        }
    }

    public class PivotItem : FrameworkElement { public string Header { get; set; } }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public readonly List<ApplicationBarIconButton> Buttons = new List<ApplicationBarIconButton>();
        public bool IsVisible { get; set; } = true;
    }

    public class ApplicationBarIconButton
    {
        public string Text { get; set; }
        public event EventHandler Click;
        internal void OnClick() { if (Click != null) Click(this, EventArgs.Empty); }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class SmsComposeTask
    {
        public string Body { get; set; }
        /// <summary>
        /// Prints the body instead of opening the phone's message editor as the real task does.
        /// </summary>
        public void Show() { Console.WriteLine("[短信] " + Body); }
    }
}

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Does nothing here, whereas XNA uses it to update framework components such as media
    /// playback.
    /// </summary>
    public static class FrameworkDispatcher { public static void Update() { } }
}

namespace Microsoft.Xna.Framework.Media
{
    public class Song
    {
        internal string Name;
        internal Uri Uri;
        public static Song FromUri(string name, Uri uri) { return new Song { Name = name, Uri = uri }; }
    }

    public static class MediaPlayer
    {
        /// <summary>
        /// Prints the song instead of playing it.
        /// </summary>
        public static void Play(Song song) { Console.WriteLine("[播放] " + song.Name + " " + song.Uri); }
    }
}

namespace AgiliTrain.PhoneyTools
{
    public static class FadingMessage
    {
        public static void Show(string message, int milliseconds) { Console.WriteLine("[提示] " + message); }
    }
}
