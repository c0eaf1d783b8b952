// 这个控制台程序扮演手机：启动 App，把页面显示成文本，读取点按命令。
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

public class Phone
{
    static int servicePort;
    public readonly 海词词典.App App;
    public bool Ended;

    public Phone()
    {
        SynchronizationContext.SetSynchronizationContext(Deployment.Current.Dispatcher);
        if (servicePort == 0) servicePort = Services.Start();
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + servicePort);
        App = new 海词词典.App();
        App.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
        Deployment.Current.Dispatcher.Pump();
    }

    public PhoneApplicationPage Page { get { return (PhoneApplicationPage)App.RootFrame.Content; } }

    /// <summary>执行一条命令，等 UI 线程空闲，返回页面</summary>
    public string Do(string line)
    {
        SynchronizationContext.SetSynchronizationContext(Deployment.Current.Dispatcher);
        string[] w = line.Trim().Split(new[] { ' ' }, 3);
        try
        {
            switch (w[0])
            {
                case "type": ((TextBox)Page.FindName(w[1])).Text = w.Length > 2 ? w[2] : ""; break;
                case "tap": ((Button)Page.FindName(w[1])).OnClick(); break;
                case "bar": Page.ApplicationBar.Buttons.First(b => b.Text == w[1]).OnClick(); break;
                case "swipe": Page.Tree().OfType<Pivot>().First().SelectedIndex = int.Parse(w[1]); break;
                case "pick":
                    ListBox list = (ListBox)Page.FindName(w[1]);
                    foreach (FrameworkElement e in list.Items[int.Parse(w[2])].Tree()) e.OnMouseEnter();
                    list.SelectedIndex = int.Parse(w[2]);
                    break;
                case "back": Ended = !App.RootFrame.BackKey(); break;
                default: return "命令：type 名字 文本 | tap 名字 | bar 标签 | swipe 序号 | pick 名字 序号 | back";
            }
        }
        catch (Exception ex) { return "无法执行：" + ex.Message; }
        Deployment.Current.Dispatcher.Pump();
        return Ended ? "应用已退出" : Screen();
    }

    public string Screen()
    {
        StringBuilder s = new StringBuilder("== " + Page.GetType().Name + "\n");
        Show(Page, s);
        ApplicationBar bar = Page.ApplicationBar;
        if (bar != null && bar.IsVisible) s.Append("[" + string.Join("] [", bar.Buttons.Select(b => b.Text)) + "]\n");
        return s.ToString();
    }

    static void Show(FrameworkElement e, StringBuilder s)
    {
        string name = e.Name == null ? "" : e.Name + ": ";
        Pivot pivot = e as Pivot;
        if (pivot != null)
        {
            if (pivot.SelectedIndex < 0) return;
            PivotItem item = (PivotItem)pivot.Children[pivot.SelectedIndex];
            s.Append("-- " + item.Header + "\n");
            Show(item, s);
            return;
        }
        if (e is TextBox) s.Append(name + ((TextBox)e).Text + "\n");
        if (e is TextBlock) s.Append(name + ((TextBlock)e).Text + "\n");
        if (e is Button) s.Append("[" + e.Name + "]\n");
        if (e is ProgressBar && e.Visibility == Visibility.Visible) s.Append(name + "加载中……\n");
        ListBox list = e as ListBox;
        if (list != null)
        {
            for (int i = 0; i < list.Items.Count; i++)
                s.Append(name.TrimEnd(' ', ':') + "[" + i + "]: " + string.Join(" / ", list.Items[i].Tree().OfType<TextBlock>().Select(t => t.Text)) + "\n");
            return;
        }
        foreach (FrameworkElement c in e.Children) Show(c, s);
    }

    static void Main()
    {
        Phone phone = new Phone();
        Console.WriteLine(phone.Screen());
        string line;
        while (!phone.Ended && (line = Console.ReadLine()) != null) Console.WriteLine(phone.Do(line));
    }
}
