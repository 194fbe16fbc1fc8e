using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using Xunit;

namespace Contemplate.Tests
{
    // One class: the app keeps its rows in a static list, so these tests must not run in parallel.
    public class ContemplateTests
    {
        readonly StringWriter output = new();
        App app;

        public ContemplateTests() => Console.SetOut(output);

        // Loads the shipped page, without the element whose id is dropped, fills its fields as a page
        // would and starts App through the stand-in.
        void Start(string tpNums = "", string[] texts = null, string drop = null)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, File.ReadAllText("ContemplateTestPage.html").Replace($"id=\"{drop}\"", ""));
            HtmlPage.Load(path);
            HtmlPage.Document.GetElementById("tp_nums")?.SetProperty("value", tpNums);
            for (int i = 0; i < (texts?.Length ?? 0); i++)
                HtmlPage.Document.GetElementById("template" + (i + 1)).SetProperty("value", texts[i]);
            app = new App();
            app.Start();
        }

        T Find<T>(string path) => (T)path.Split('/').Aggregate((object)app.RootVisual, (e, name) => ((FrameworkElement)e).FindName(name));
        int Rows => Find<StackPanel>("stkOptionsForm").Children.Count;
        double Border => Find<ScrollViewer>("scrViewer").BorderThickness.Left;
        static string Field(string id) => (string)HtmlPage.Document.GetElementById(id).GetProperty("value");

        string Row(int i) => string.Join(" ", Find<TextBlock>(i + "/lblTemplateName").Text, Find<TextBlock>(i + "/tblShortCode").Text,
            Find<TextBox>(i + "/TextBox1").Text, Find<CheckBox>(i + "/checkBox1").IsChecked,
            Find<Grid>(i + "/LayoutRoot").RowDefinitions[0].Height.Value, Find<TextBox>(i + "/TextBox1").IsEnabled);

        [Fact]
        public void Load_ShowsEachNamedTemplateWithText()
        {
            Start("Header1,Footer3,Empty2", ["Hi", "", "{{##off##}}Bye"]);
            Assert.Equal(2, Rows);
            Assert.Equal("Header [contemplate1] Hi True 123 True", Row(0));
            Assert.Equal("Footer [contemplate3] Bye False 50 False", Row(1));
            Assert.Equal(1, Border);
        }

        [Fact]
        public void Load_EmptyListShowsNoRowsAndNoBorder()
        {
            Start();
            Assert.Equal(0, Rows);
            Assert.Equal(0, Border);
        }
    }
}
