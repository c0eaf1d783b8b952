// 替身：Silverlight 的 System.Windows（应用、UI 线程、元素、导航）和 System.Net.HttpUtility，只有 src/ 用到的成员。
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;

namespace System.Windows
{
    public class Application
    {
        public static Application Current { get; private set; }

        public Application() { Current = this; }

        /// <summary>把嵌入的 XAML（/程序集;component/路径）建到组件上</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            XamlLoader.Build(XamlLoader.Load(component.GetType().Assembly, path.Substring(path.IndexOf("component/") + 10)), component, component, null);
        }
    }

    public class Deployment
    {
        public static readonly Deployment Current = new Deployment();
        public readonly Dispatcher Dispatcher = new Dispatcher();
    }

    public enum Visibility { Visible, Collapsed }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs { }

    public class FrameworkElement
    {
        internal readonly List<FrameworkElement> Children = new List<FrameworkElement>();
        internal readonly Dictionary<string, object> Names = new Dictionary<string, object>();
        public readonly Dictionary<object, object> Resources = new Dictionary<object, object>();
        public string Name { get; set; }
        public object Tag { get; set; }
        public object DataContext { get; set; }
        public Visibility Visibility { get; set; }
        public event RoutedEventHandler Loaded;
        public event EventHandler<Input.MouseEventArgs> MouseEnter;

        public object FindName(string name)
        {
            object found;
            return Names.TryGetValue(name, out found) ? found : null;
        }

        /// <summary>
        /// Always returns true without moving focus; Silverlight returns false when the element
        /// cannot take focus.
        /// </summary>
        public bool Focus() { return true; }

        /// <summary>自身和所有子元素</summary>
        internal IEnumerable<FrameworkElement> Tree()
        {
            return new[] { this }.Concat(Children.SelectMany(c => c.Tree()));
        }

        internal virtual void OnLoaded() { if (Loaded != null) Loaded(this, new RoutedEventArgs()); }

        internal void OnMouseEnter() { if (MouseEnter != null) MouseEnter(this, new Input.MouseEventArgs()); }
    }

    /// <summary>为列表的每一项建一份</summary>
    public class DataTemplate
    {
        internal XElement Xml;
        internal object Owner;

        internal FrameworkElement LoadContent(object data) { return (FrameworkElement)XamlLoader.Build(Xml, null, Owner, data); }
    }
}

namespace System.Windows.Threading
{
    /// <summary>UI 线程：宿主把它装为 SynchronizationContext</summary>
    public class Dispatcher : SynchronizationContext
    {
        readonly Queue<Action> queue = new Queue<Action>();
        int busy;

        /// <summary>
        /// Queued work runs only when the host calls Pump, on the calling thread; Silverlight's
        /// Dispatcher runs it on the UI thread's own message loop and is not itself a
        /// SynchronizationContext.
        /// </summary>
        public void BeginInvoke(Action a) { lock (queue) { queue.Enqueue(a); Monitor.PulseAll(queue); } }

        public override void Post(SendOrPostCallback d, object state) { BeginInvoke(() => d(state)); }

        public override void OperationStarted() { lock (queue) busy++; }

        public override void OperationCompleted() { lock (queue) { busy--; Monitor.PulseAll(queue); } }

        /// <summary>执行队列，直到队列空且没有未完成的异步操作</summary>
        public void Pump()
        {
            while (true)
            {
                Action a;
                lock (queue)
                {
                    while (queue.Count == 0 && busy > 0) Monitor.Wait(queue);
                    if (queue.Count == 0) return;
                    a = queue.Dequeue();
                }
                a();
            }
        }
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        internal PhoneApplicationFrame Frame;
        public bool CanGoBack { get { return Frame.CanGoBack; } }
        public bool Navigate(Uri source) { return Frame.Navigate(source); }
        public void GoBack() { Frame.GoBack(); }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs { }
}

namespace System.Net
{
    public static class HttpUtility
    {
        public static string UrlEncode(string url) { return WebUtility.UrlEncode(url); }
    }
}
