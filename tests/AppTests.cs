/*
 * Drives the dictionary app through the console Phone host under xUnit and checks the text
 * screens, printed lines and saved history. xUnit makes a new AppTests per test, so each test gets
 * its own Phone, built after console output is redirected into a buffer and after the
 * WordsFile.txt history is deleted from isolated storage, so every test starts with no history.
 * Tests run one at a time because they share the console, the static view model,
 * WebRequest.DefaultWebProxy and that storage.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AppTests
{
    readonly StringWriter output = new StringWriter();
    readonly Phone phone;

    /// <summary>
    /// Runs once before the first test, so all tests share the same fresh temp folder; it is not
    /// renewed between tests.
    /// </summary>
    static AppTests()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
    }

    public AppTests()
    {
        Console.SetOut(output);
        using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
            if (file.FileExists("WordsFile.txt")) file.DeleteFile("WordsFile.txt");
        phone = new Phone();
    }

    /// <summary>依次执行命令，返回手机打印的内容和最后的页面</summary>
    string Do(params string[] lines)
    {
        // Clearing first means the result holds only this call's printed lines, followed by the
        // screen after the last command; screens of earlier commands are dropped.
        output.GetStringBuilder().Clear();
        string screen = "";
        foreach (string line in lines) screen = phone.Do(line);
        return output + screen;
    }

    /// <summary>
    /// A missing file reads as Stream.Null and gives an empty array; blank lines are dropped by the
    /// split.
    /// </summary>
    static string[] History()
    {
        using (IsolatedStorageFile file = IsolatedStorageFile.GetUserStoreForApplication())
        using (StreamReader reader = new StreamReader(file.FileExists("WordsFile.txt") ? file.OpenFile("WordsFile.txt", FileMode.Open) : Stream.Null))
            return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void StartsOnWordPageAndAboutGoesBack()
    {
        Assert.True(海词词典.App.ViewModel.IsDataLoaded);
        Assert.Same(phone.Page.Resources["Bar1"], phone.Page.ApplicationBar);
        Assert.StartsWith("== About", Do("bar 关于"));
        Assert.Contains("-- 单词", Do("bar 返回"));
    }

    [Fact]
    public void BackKeyReturnsToFirstPivotItemThenLeaves()
    {
        // The first back is expected to be taken by the page, turning the pivot back to item 0;
        // the second finds no page to return to, so BackKey gives false and the phone ends.
        Assert.Contains("-- 单词", Do("swipe 2", "back"));
        Assert.False(phone.Ended);
        Do("back");
        Assert.True(phone.Ended);
    }

    [Fact]
    public void LooksUpEnglishWord()
    {
        // Phone.Do trims the command line, so the trailing space never reaches the box; two
        // lookups of the same word still leave one history line, ending in |1, against |2 for the
        // sentence in TranslatesSentence.
        string screen = Do("type txtWordText Hello ", "tap button1", "tap button1");
        Assert.Contains("tb1: 单词:hello\ntb2: 音标:həˈləʊ\ntb3: 翻译:你好,喂\ntb4: 案例解析:\nlbWordList[0]: Hello, how are you? / 你好，你好吗？\n", screen);
        Assert.Equal(new[] { "Hello|1" }, History());
    }

    [Fact]
    public void LooksUpChineseWord()
    {
        Assert.Contains("tb1: 汉字:世界\ntb2: 音标:shì jiè\ntb3: 翻译:world,the earth\ntb4: 案例解析:\nlbWordList[0]: 世界很大。 / The world is big.\n", Do("type txtWordText 世界", "tap button1"));
    }

    [Fact]
    public void LookupErrors()
    {
        Assert.Contains("[提示] 很抱歉，查询错误！", Do("type txtWordText xyz", "tap button1"));
        // After trimming, this command has no text part, so the box is set to an empty string.
        Assert.Contains("[提示] 请输入翻译内容。", Do("type txtWordText  ", "tap button1"));
        Do("type txtWordText hello", "tap button1");
        // Nothing is expected to answer on port 1, so the next request fails; the proxy setting is
        // static, but every new Phone points it back at the stub services.
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:1");
        string screen = Do("tap button1");
        Assert.Contains("[提示] 查询失败，请重新查询！", screen);
        Assert.Contains("tb1: \ntb2: \ntb3: \ntb4: \n", screen);
    }

    [Fact]
    public void TranslatesSentence()
    {
        // Translating the same text twice must still leave one history line.
        Assert.Contains("txt2: 你好 世界\n", Do("swipe 1", "type txt1 hello world", "bar 翻译", "bar 翻译"));
        Assert.Equal(new[] { "hello world|2" }, History());
    }

    [Fact]
    public void TranslationErrors()
    {
        Assert.Contains("[提示] 请输入句子", Do("swipe 1", "bar 翻译"));
        // 201 characters is one more than Services.Translate accepts; longer text gets errorCode
        // 20.
        Assert.Contains("[提示] 要翻译的文本过长", Do("type txt1 " + new string('a', 201), "bar 翻译"));
        // Neither word is in the stub's table, so the service answers errorCode 30.
        Assert.Contains("[提示] 无法进行有效的翻译", Do("type txt1 xyz abc", "bar 翻译"));
        Assert.Empty(History());
    }

    [Fact]
    public void PicksWordAndSentenceFromHistory()
    {
        // "type txt1" and "type txtWordText" with no text empty both boxes, so the later picks are
        // seen to refill them.
        Do("type txtWordText hello", "tap button1", "swipe 1", "type txt1 good book", "bar 翻译", "type txt1", "type txtWordText");
        Assert.Contains("lbHostWordList[0]: hello\nlbHostWordList[1]: good book\n", Do("swipe 2"));
        Assert.Contains("-- 句子\ntxt1: good book\n", Do("pick lbHostWordList 1"));
        Assert.Contains("-- 单词\ntxtWordText: hello\n", Do("swipe 2", "pick lbHostWordList 0"));
        // A second Phone reads the history back, proving it was saved to storage and not only held
        // in memory; only the test constructor deletes the file.
        Assert.Contains("lbHostWordList[1]: good book\n", new Phone().Do("swipe 2"));
    }

    [Fact]
    public void ClearsHistory()
    {
        string screen = Do("type txtWordText hello", "tap button1", "swipe 2", "bar 清空记录");
        Assert.Contains("[提示] 记录成功清空！", screen);
        Assert.DoesNotContain("lbHostWordList[", screen);
        Assert.Empty(History());
    }

    [Fact]
    public void PlaysPronunciationAfterLookup()
    {
        // Before any lookup there is nothing to play.
        Assert.DoesNotContain("[播放]", Do("bar 发音"));
        // The host in the expected link is the one the app requested, since Services.Lookup builds
        // the audio address from the request's host.
        Assert.Contains("[播放] 语音 http://api.dict.cn/audio/hello.mp3", Do("type txtWordText hello", "tap button1", "bar 发音"));
    }

    [Fact]
    public void SharesBySms()
    {
        Assert.Contains("[短信] 我正在使用海词词典，你也快来体验一下吧,www.wordapp.example", Do("bar 分享"));
    }

    [Fact]
    public void ClearsSentence()
    {
        Assert.Contains("txt1: \n", Do("swipe 1", "type txt1 hello", "bar 清空"));
    }
}
