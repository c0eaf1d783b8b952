/*
 * A three-pivot dictionary page: the first pivot looks up a word through the dict.cn service, the
 * second translates a sentence through the Youdao open API, and the third lists past queries. Each
 * lookup shows the progress bar, starts a new WebClient request and parses the XML reply in a
 * completion handler whose finally block hides the bar again. A successful lookup appends a
 * "text|tag" line to WordsFile.txt in isolated storage, with tag 1 for words and 2 for sentences.
 * ReadFile rebuilds the history list from that file each time the third pivot opens. Tapping a
 * history entry uses the TextBlock recorded by MouseEnter to send its text back to the matching
 * pivot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.ComponentModel;
using Microsoft.Phone.Tasks;
using AgiliTrain.PhoneyTools;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using 海词词典.model;
namespace 海词词典
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Last text written to history. A lookup is saved only when its trimmed input differs from
        /// this, so repeating a query adds no new line. The field is shared by both lookups, so a
        /// sentence equal to the last saved word is not written either.
        /// </summary>
        string txtWordResult = string.Empty;

        /// <summary>
        /// TextBlock that the pointer last entered in the history list. It stays null until the
        /// first MouseEnter, and the history SelectionChanged handler reads its Text and Tag.
        /// </summary>
        TextBlock tblock = null;

        /// <summary>
        /// Result of the last parsed word reply; it is null until one arrives, and the pronounce
        /// button reads its Audio URL.
        /// </summary>
        HaiCiModel haiCi;
        public MainPage()
        {
            InitializeComponent();
            // Bindings in the page resolve against the shared App.ViewModel.
            this.DataContext = App.ViewModel;
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }
        
    
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The IsDataLoaded guard makes returning to the page reuse the loaded data instead of
            // loading it again.
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            string inputdata = txtWordText.Text.Trim();//获取输入值
            // Input that is empty after trimming only shows a message, and no request is sent.
            if (inputdata== string.Empty)
            {
                FadingMessage.Show("请输入翻译内容。", 3000);
            }
            else
            {
                // URL-encoding keeps spaces, Chinese characters and symbols such as & from
                // breaking the q parameter.
                string inputresult = HttpUtility.UrlEncode(inputdata);//将输入值进行URL编码
                // Clearing first matters because BindingListData runs only when the reply has
                // sentences, so a result without examples shows an empty list rather than the
                // previous one.
                lbWordList.ItemsSource = null;//清空列表
                pBar.Visibility = Visibility.Visible;//加载进度条
                WebClient wc = new WebClient();
                wc.DownloadStringAsync(new Uri("http://api.dict.cn/ws.php?utf8=true&q="+ inputresult, UriKind.Absolute));//请求URL
                wc.DownloadStringCompleted += web_DownloadStringCompleted;//请求结果
            }
           
        }

        private void web_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                    // Reading e.Result throws when the request failed, so network errors,
                    // malformed XML and missing child elements all end up in the catch below.
                    JudgeWordOrJuZi(e.Result);//解析结果
            }
            catch (Exception)
            {
                // On failure the four result lines are emptied so no partial or stale result stays
                // on screen.
                tb1.Text = string.Empty;
                tb2.Text = string.Empty;
                tb3.Text = string.Empty;
                tb4.Text = string.Empty;
                FadingMessage.Show("查询失败，请重新查询！", 3000);
                return;
               
            }
            finally
            {
                // This runs even after the return in the catch, so the progress bar is always
                // hidden.
                pBar.Visibility = Visibility.Collapsed;
            }
            
        }
        /// <summary>
        /// 判断单词还是句子
        /// </summary>
        /// <param name="msg"></param>
        private void JudgeWordOrJuZi(string msg)
        {
            // Parse throws on a reply that is not well-formed XML, and the caller's catch handles
            // it.
            XElement result = XElement.Parse(msg);//转换为XElement类型
            // One holder is reused so each initializer both tests and reads an element in one
            // expression, giving "" when the element is absent.
            XElement value=null;//空类型
            //将各个值存放到HaiCiModel模型里面方便调用
            haiCi=new HaiCiModel()
            {
            Key = (value=result.Element("key"))!=null?value.Value:"",
            Lang = (value=result.Element("lang"))!=null?value.Value:"",
            Audio = (value=result.Element("audio"))!=null?value.Value:"",
            Pron = (value=result.Element("pron"))!=null?value.Value:"",
            Def = (value=result.Element("def"))!=null?value.Value:"",
            Sent = (value=result.Element("sent"))!=null?value.Value:"",
            };

            // Any Lang other than "ec" or "ce", including "" when the lang element is missing,
            // falls to default: it shows an error and leaves the previous text fields as they
            // were.
            switch (haiCi.Lang) //lang标签，ce代表由中文翻译为英文，ec代表英文翻译为中文
            {
                case "ec":  //英文
                    {
                        tb1.Text = "单词:" + haiCi.Key;
                        tb2.Text = "音标:" + haiCi.Pron;
                        // Definition lines are joined with commas, so "a\nb" is shown as "a,b" on
                        // one line.
                        tb3.Text = "翻译:" + haiCi.Def.Replace("\n", ",");
                        tb4.Text = "案例解析:";
                        // Sent holds the combined text of the sent element, so examples are bound
                        // only when there is some; otherwise the list stays cleared by
                        // button1_Click.
                        if (!string.IsNullOrEmpty(haiCi.Sent))
                        {
                            BindingListData(result);
                        }
                        if (txtWordResult!=txtWordText.Text.Trim())//解决重复提交存储
                        {
                            // Tag 1 marks a word query, so tapping it in history returns it to the
                            // first pivot.
                            WriteFile(txtWordText.Text.Trim(), 1);
                            txtWordResult = txtWordText.Text.Trim();
                        }
                        // Returning here keeps execution out of the default branch and its error
                        // message.
                        return;
                    }
                case "ce"://中文
                    {
                        // Same steps as "ec" except the label; both branches store the query with
                        // tag 1.
                        tb1.Text ="汉字:"+ haiCi.Key;
                        tb2.Text = "音标:" + haiCi.Pron;
                        tb3.Text = "翻译:" + haiCi.Def.Replace("\n", ",");
                        tb4.Text = "案例解析:";
                        if (!string.IsNullOrEmpty(haiCi.Sent))
                        {
                            BindingListData(result);
                        }

                        if (txtWordResult != txtWordText.Text.Trim())//解决重复提交存储
                        {
                            WriteFile(txtWordText.Text.Trim(), 1);
                            txtWordResult = txtWordText.Text.Trim();
                        }
                        return;

                    }
                default:
                    FadingMessage.Show("很抱歉，查询错误！", 3000);
                    break;
            }

           
        }
        /// <summary>
        /// 案例绑定
        /// </summary>
        /// <param name="xml"></param>
        private void BindingListData(XElement xml)
        {
          // Each sent element becomes one Text from its orig and trans children, with literal <em>
          // and </em> markers removed from the original. A missing child makes .Value throw, and
          // that reaches web_DownloadStringCompleted's catch.
          var lists =(from result in xml.Descendants("sent")
                        select new Text()
                        {
                            Text1 = result.Element("orig").Value.Replace("<em>","").Replace("</em>",""),
                            Text2 =result.Element("trans").Value
                        }).ToList();

          // The items are copied one by one into new Text instances, and the new list replaces the
          // ListBox's ItemsSource.
          List<Text> article = new List<Text>();//声明列表
          Text item = null;//声明数据
          for (int i = 0; i < lists.Count; i++)
          {
              item = new Text();
              //添加数据
              item.Text1 = lists[i].Text1;
              item.Text2 = lists[i].Text2;
              article.Add(item);
          }
          lbWordList.ItemsSource = article;//数据绑定到控件上
        }

        /// <summary>
        /// 保存输入到独立存储
        /// </summary>
        /// <param name="msg"></param>
        public void WriteFile(string msg,int index)
        {
            // FileMode.Append creates WordsFile.txt when it does not exist and otherwise writes
            // after its last line.
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream("WordsFile.txt", FileMode.Append, file)))
                {
                    // ReadFile later splits this line on '|', taking field 0 as the text and field
                    // 1 as the tag.
                    writer.WriteLine(msg +"|"+ index);//写入文件的最后一行
                }
            }
        }

        /// <summary>
        /// 从独立存储中读取数据
        /// </summary>
        public void ReadFile()
        {
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // With no history file the list is unbound. This is also the path taken right
                // after the history is cleared.
                if (!file.FileExists("WordsFile.txt"))
                {
                    lbHostWordList.ItemsSource = null;
                    return;
                }
                using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream("WordsFile.txt", FileMode.Open, file)))
                {
                    string inputResult = string.Empty;//声明变量
                    
                    List<HostWordList> list = new List<HostWordList>();//声明列表用来存储结果
                    HostWordList hostWord = null;
                    // Reading stops at the end of the file or at the first empty line.
                    while (!string.IsNullOrEmpty(inputResult = reader.ReadLine()))//循环检测，知道将所有存储的结果读取完毕
                    {
                        if (inputResult==null)
                        {
                            break;
                        }
                        hostWord = new HostWordList();
                        hostWord.Text1 = inputResult.Split('|')[0];//数据类型
                        hostWord.Tag = inputResult.Split('|')[1];//数据属性
                        list.Add(hostWord);//添加列表
                    }
                        // BeginInvoke queues the binding on the UI thread's dispatcher.
                        Deployment.Current.Dispatcher.BeginInvoke(() =>//绑定数据
                        {
                            lbHostWordList.ItemsSource = list;
                        });
                  }
            }
        }
        /// <summary>
        /// 绑定历史查询记录和句子
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each pivot swaps in its own application bar from the page resources and makes it
            // visible.
            switch (provtSelect.SelectedIndex)
            {
                case 0:
                    this.ApplicationBar=(ApplicationBar)Resources["Bar1"];
                    this.ApplicationBar.IsVisible = true;//恢复之前隐藏的菜单栏
                    break;
                case 1:
                    this.ApplicationBar = (ApplicationBar)Resources["Bar2"];//更换新菜单栏
                    this.ApplicationBar.IsVisible = true;//恢复之前隐藏的菜单栏
                    break;
                case 2:
                    this.ApplicationBar = (ApplicationBar)Resources["Bar3"];
                    this.ApplicationBar.IsVisible = true;
                    // The history is reloaded on every visit, so entries saved in the other pivots
                    // appear.
                    ReadFile();
                    break;
            }
        }

        /// <summary>
        /// 发送翻译句子请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationBarIconButton_Click(object sender, EventArgs e)
        {
            string inputdata = txt1.Text.Trim();//获取输入值
            // Unlike the word search, the empty check here compares with "".
            if (inputdata == "")
            {
                FadingMessage.Show("请输入句子", 3000);
            }
            else
            {
                string inputresult = HttpUtility.UrlEncode(inputdata);//将输入值进行URL编码
                pBar.Visibility = Visibility.Visible;//显示进度条

                  lbWordList.Focus();//翻译句子时主动将页面调为焦点


                //执行查询
                WebClient wc = new WebClient();
                wc.DownloadStringAsync(new Uri("http://fanyi.youdao.com/openapi.do?keyfrom=YOUR_KEYFROM&key=YOUR_API_KEY&type=data&doctype=xml&version=1.1&q=" + inputresult, UriKind.Absolute));//请求URL
                // Unlike the word search, the sentence list is not cleared here; only txt2
                // receives the result.
                wc.DownloadStringCompleted += webJuZi_DownloadStringCompleted;//请求结果
            }
        }
         /// <summary>
         /// 根据句子翻译结果绑定控件
         /// </summary>
         /// <param name="sender"></param>
         /// <param name="e"></param>
        private void webJuZi_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Request failures, bad XML and a missing web/explain/value/ex chain all land in
                // this catch.
                JudgeJuZi(e.Result);
              
            }
            catch (Exception)
            {
              
                FadingMessage.Show("翻译失败，请重新翻译", 3000);
            }
            finally
            {
                pBar.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 判断
        /// </summary>
        /// <param name="msg"></param>
        private void JudgeJuZi(string msg)
        {
            XElement result = XElement.Parse(msg);
            XElement value = null;
            JuZiList jlist = new JuZiList()
            {
                ErrorCode = (value = result.Element("errorCode")) != null ? value.Value : "",
                Query = (value = result.Element("query")) != null ? value.Value : "",
                Translation = (value = result.Element("translation")) != null ? value.Value : "",
                Web = (value = result.Element("web")) != null ? value.Value : "",
            };

             // ErrorCode 20, 30 and 40 each show their own message without saving. "0" means
             // success, and any other value, including "" when the element is missing, shows a
             // generic error.
             switch (jlist.ErrorCode)
            {
                case "20":
                    {
                        FadingMessage.Show("要翻译的文本过长", 3000);
                        return;
                    }
                case "30":
                    {
                        FadingMessage.Show("无法进行有效的翻译", 3000);
                        return;
                    }
            case "40":
                    {
                        FadingMessage.Show("不支持的语言类型", 3000);
                        return;
                    }

            case "0":
                    {
                        // The direct translation is used first, and the web explanation only when
                        // the translation is empty and the web element has text.
                        if (jlist.Translation != "")
                        {
                            txt2.Text = jlist.Translation;
                        }
                          else if (jlist.Web!="")
                          {
                              GetJuZiPutInTextBox(result);
                          }
                          // Tag 2 marks a sentence, so a history tap sends it to the second pivot.
                          // The comparison uses the trimmed text, while the untrimmed text is what
                          // gets written.
                          if (txtWordResult != txt1.Text.Trim())
                          {
                              WriteFile(txt1.Text, 2);
                              txtWordResult = txt1.Text.Trim();
                          }
                          break;
                    }
                    
            default:
                    FadingMessage.Show("查询错误", 3000);
                    break;
            }

        }

        /// <summary>
        /// 将英文句子绑定到控件上
        /// </summary>
        /// <param name="xml"></param>
        private void GetJuZiPutInTextBox(XElement xml)
        {
                            // Follows web, explain, value and ex in turn. Any missing step throws,
                            // and the exception propagates to webJuZi_DownloadStringCompleted.
                            txt2.Text = xml.Element("web").Element("explain").Element("value").Element("ex").Value;
                          
        }

        /// <summary>
        /// 清空历史记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        
        private void ApplicationBarIconButton_Click_1(object sender, EventArgs e)
        {
            using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())//声明独立存储
            {
                // When no history file exists nothing happens and no message is shown.
                if (file.FileExists("WordsFile.txt"))//如果文件是否存在
                {
                    file.DeleteFile("WordsFile.txt");//删除文件
                    // ReadFile now finds no file and unbinds the history list.
                    ReadFile();
                    FadingMessage.Show("记录成功清空！", 2000);
                }
            }
        }

        /// <summary>
        /// 当鼠标移动到TextBlock文本上时将这个对象引用值给TBlock
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_MouseEnter(object sender, MouseEventArgs e)
        {
            // MouseEnter runs before the selection change, so this records which entry was tapped
            // for lbHostWordList_SelectionChanged.
            tblock = sender as TextBlock;//将当前控件赋给，通过控件引用值我就可以知道 哪行是句子文本
        }

        /// <summary>
        ///当历史搜索文本被点中的时候，如果标记为1的查询文本则改变“查询界面”的TexBox的值，如果标记为2则改变“翻译句子”文本的Texbox值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lbHostWordList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no recorded TextBlock the handler returns before resetting the selection.
            if (tblock==null) //如果此引用的值为null的话则返回
            {
                return;
            }
            else //如果控件被赋值
            {
                // Tag "1" puts the text in the word box and opens pivot 0. Tag "2" puts it in the
                // sentence box and opens pivot 1. Any other tag changes nothing except the reset
                // below.
                if (tblock.Tag.ToString() == "1")//如果此控件的属性是1
                {
                    txtWordText.Text = tblock.Text;//那么将自身的文本赋值给另一个控件
                    this.provtSelect.SelectedIndex = 0;//切换到另一个界面
                }
                else if (tblock.Tag.ToString() == "2")//如果标记这2，
                {
                    //那么将输入的文本赋值给另一个控件
                    txt1.Text = tblock.Text;
                    //切换到标记为1的界面
                    this.provtSelect.SelectedIndex = 1;
                }
            }
            // Clearing the selection lets the same entry be chosen again later.
            lbHostWordList.SelectedIndex = -1;//初始化lisbox的选择项目为空
        }
        /// <summary>
        /// 发音功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationBarIconButton_Click_2(object sender, EventArgs e)
        {
            try
            {
                // FrameworkDispatcher.Update must run before the XNA MediaPlayer is used from a
                // Silverlight page.
                FrameworkDispatcher.Update();
                // This throws when no word has been looked up (haiCi is null) or when Audio is
                // empty or not an absolute URI. The empty catch turns those cases into a button
                // that does nothing.
                Song s = Song.FromUri("语音", new Uri(haiCi.Audio, UriKind.Absolute));
                MediaPlayer.Play(s);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 分享
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationBarIconButton_Click_3(object sender, EventArgs e)
        {
            // The composer only opens prefilled; the user still picks a recipient and sends the
            // message.
            SmsComposeTask sms = new SmsComposeTask();
            sms.Body = "我正在使用海词词典，你也快来体验一下吧,www.wordapp.example";
            sms.Show();
        }

        /// <summary>
        /// 清空句子输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationBarIconButton_Click_4(object sender, EventArgs e)
        {
            txt1.Text = "";
        }
        /// <summary>
        /// 跳转到关于界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ApplicationBarIconButton_Click_5(object sender, EventArgs e)
        {
           // The About page's own button navigates back to this page.
           this.NavigationService.Navigate(new Uri("/xaml/About.xaml", UriKind.Relative));
        }


        #region
        /// <summary>
        /// 实现版块间的来回切换功能
        /// </summary>
        /// <param name="e"></param>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            // Back on any pivot other than the first returns to pivot 0 and cancels the
            // navigation. On the first pivot the default back behaviour leaves the page.
            if (this.provtSelect.SelectedIndex!=0)
            {
                this.provtSelect.SelectedIndex = 0;
                e.Cancel = true;
            }
            else
            {
                e.Cancel = false;
            }
        }
        #endregion
    }
}
