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
        /// <summary>
        /// Prefix of the Eval line that reports an unhandled exception to the page; the exception's
        /// message follows it.
        /// </summary>
        const string Report = "Eval: throw new Error(\"Unhandled Error in Silverlight Application Object reference";
        readonly StringWriter output = new();
        App app;

        /// <summary>
        /// xUnit makes a new instance for each test, so each test captures into an empty writer.
        /// </summary>
        public ContemplateTests() => Console.SetOut(output);

        // Loads the shipped page, without the element whose id is dropped, fills its fields as a page
        // would and starts App through the stand-in.
        void Start(string tpNums = "", string[] texts = null, string drop = null)
        {
            // Removing an id makes GetElementById miss that element, which breaks the page on
            // purpose.
            File.WriteAllText("page.html", File.ReadAllText("ContemplateTestPage.html").Replace($"id=\"{drop}\"", ""));
            HtmlPage.Load("page.html");
            // The ?. lets tp_nums be dropped; texts[0] fills template1.
            HtmlPage.Document.GetElementById("tp_nums")?.SetProperty("value", tpNums);
            for (int i = 0; i < (texts?.Length ?? 0); i++)
                HtmlPage.Document.GetElementById("template" + (i + 1)).SetProperty("value", texts[i]);
            app = new App();
            app.Start();
        }

        /// <summary>
        /// Each name is looked up under the element the previous name found; a missing name partway
        /// throws, and a missing last name gives null.
        /// </summary>
        T Find<T>(string path) => (T)path.Split('/').Aggregate((object)app.RootVisual, (e, name) => ((FrameworkElement)e).FindName(name));
        int Rows => Find<StackPanel>("stkOptionsForm").Children.Count;
        double Border => Find<ScrollViewer>("scrViewer").BorderThickness.Left;
        static string Field(string id) => (string)HtmlPage.Document.GetElementById(id).GetProperty("value");

        /// <summary>
        /// Label, short code, text, checked state, height of the first grid row and whether the
        /// text box is enabled, for example Header [contemplate1] Hi True 123 True.
        /// </summary>
        string Row(int i) => string.Join(" ", Find<TextBlock>(i + "/lblTemplateName").Text, Find<TextBlock>(i + "/tblShortCode").Text,
            Find<TextBox>(i + "/TextBox1").Text, Find<CheckBox>(i + "/checkBox1").IsChecked,
            Find<Grid>(i + "/LayoutRoot").RowDefinitions[0].Height.Value, Find<TextBox>(i + "/TextBox1").IsEnabled);

        /// <summary>
        /// Save is a mouse-up on a text block, not a button click.
        /// </summary>
        void Save() => Find<TextBlock>("tblSave").Raise("MouseLeftButtonUp");

        void Add(string label)
        {
            Find<TextBox>("txtOptionLabel").Text = label;
            Find<Button>("btnAdd").Raise("Click");
        }

        [Fact]
        public void Load_ShowsEachNamedTemplateWithText()
        {
            // Empty2 has empty text, so it gets no row; the {{##off##}} prefix on Footer3's text
            // shows Bye unchecked, disabled and 50 high.
            Start("Header1,Footer3,Empty2", ["Hi", "", "{{##off##}}Bye"]);
            Assert.Equal(2, Rows);
            Assert.Equal("Header [contemplate1] Hi True 123 True", Row(0));
            Assert.Equal("Footer [contemplate3] Bye False 50 False", Row(1));
            Assert.Equal(1, Border);
        }

        [Fact]
        public void Load_BadEntryShowsTheErrorInAMessageBox()
        {
            Start("HeaderX", ["Hi"]);
            Assert.Contains("MessageBox: The input string 'X'", output.ToString());
            Assert.Equal(0, Rows);
        }

        [Fact]
        public void Add_ShowsARowWithTheLabelTyped()
        {
            Start();
            Add("Header");
            Assert.Equal("Header [contemplate1]  True 123 True", Row(0));
        }

        [Fact]
        public void Add_TakesTheFirstFreeNumberAndReusesARemovedOne()
        {
            // Numbers 1 and 3 are taken, so B gets 2 and D gets 4; once B is deleted, E, the
            // fourth row, takes 2 again.
            Start("A1,C3", ["a", "", "c"]);
            Add("B");
            Add("D");
            Assert.Equal("B [contemplate2]", Row(2)[..16]);
            Assert.Equal("D [contemplate4]", Row(3)[..16]);
            Find<Button>("2/btnDelete").Raise("Click");
            Add("E");
            Assert.Equal("E [contemplate2]", Row(3)[..16]);
        }

        [Fact]
        public void Add_SixthShowsAWarningAndNoRow()
        {
            Start();
            for (int i = 0; i < 6; i++) Add("T" + i);
            Assert.Equal(5, Rows);
            Assert.Contains("MessageBox: Warning! A maximum of 5 templates are allowed in this version of Contemplate.", output.ToString());
        }

        [Fact]
        public void Remove_DropsTheRowAndRenamesTheRest()
        {
            Start("A1,B2,C3", ["a", "b", "c"]);
            Find<Button>("0/btnDelete").Raise("Click");
            // Deleting row 0 renames B to 0, so deleting 1 then removes C.
            Assert.Equal("B [contemplate2] b True 123 True", Row(0));
            Find<Button>("1/btnDelete").Raise("Click");
            Assert.Equal(1, Rows);
            Assert.Equal("B [contemplate2] b True 123 True", Row(0));
        }

        [Fact]
        public void CheckBox_SwitchesATemplateOffAndOn()
        {
            Start("A1", ["a"]);
            Find<CheckBox>("0/checkBox1").Raise("Click");
            // Unchecking drops the height from 123 to 50 and disables the text box.
            Assert.Equal("A [contemplate1] a False 50 False", Row(0));
            Find<CheckBox>("0/checkBox1").Raise("Click");
            Assert.Equal("A [contemplate1] a True 123 True", Row(0));
        }

        [Fact]
        public void Hover_ShowsTheDeleteButton()
        {
            Start("A1", ["a"]);
            Find<UC_TextBox>("0").Raise("MouseEnter");
            Assert.Equal(1, Find<Button>("0/btnDelete").Opacity);
            Find<UC_TextBox>("0").Raise("MouseLeave");
            Assert.Equal(0, Find<Button>("0/btnDelete").Opacity);
        }

        [Fact]
        public void Save_PostsTheFieldsThatLoadBackTheSame()
        {
            Start("Header1,Footer3", ["Hi", "", "Bye"]);
            Find<CheckBox>("1/checkBox1").Raise("Click");
            // The comma is dropped on save: A,B is posted as AB2, 2 being the first free number.
            Add("A,B");
            Find<TextBox>("2/TextBox1").Text = "x";
            Save();
            Assert.Equal("{{##off##}}Bye", Field("template3"));
            // Carriage returns are stripped so that either line ending matches.
            Assert.Contains("Posted:\n  tp_nums=Header1,Footer3,AB2\n  template1=Hi\n", output.ToString().Replace("\r", ""));
            var before = new[] { Row(0), Row(1) };
            // Reloading the posted fields must rebuild the first two rows; the third is left out,
            // as its label would come back as AB.
            Start(Field("tp_nums"), Enumerable.Range(1, 5).Select(i => Field("template" + i)).ToArray());
            Assert.Equal(before, new[] { Row(0), Row(1) });
        }

        [Fact]
        public void Save_SkipsEmptyTextAndClearsUnusedFields()
        {
            Start("A1,B2", ["a", "b"]);
            Find<TextBox>("1/TextBox1").Text = "";
            Add("C");
            Save();
            // B, which was emptied, and C, which never had text, are both left out.
            Assert.Equal("A1", Field("tp_nums"));
            Assert.Equal("", Field("template2"));
        }

        [Fact]
        public void Save_WithoutASubmitButtonFillsTheFieldsAndPostsNothing()
        {
            Start("A1", ["a"], drop: "btn");
            Save();
            Assert.Equal("A1", Field("tp_nums"));
            // The fields are filled, but with the submit input gone nothing is printed: no post
            // and no error.
            Assert.Empty(output.ToString());
        }

        [Fact]
        public void Border_FollowsWhetherThereAreRows()
        {
            Start();
            Assert.Equal(0, Rows);
            Assert.Equal(0, Border);
            Add("A");
            Assert.Equal(1, Border);
            Find<Button>("0/btnDelete").Raise("Click");
            Assert.Equal(0, Border);
        }

        [Fact]
        public void Links_OpenInANewWindow()
        {
            Start();
            Find<Image>("imgTwitter").Raise("MouseLeftButtonUp");
            Find<TextBlock>("tblSupport").Raise("MouseLeftButtonUp");
            Assert.Contains("Navigate _blank: http://twitter.com/example_author", output.ToString());
            Assert.Contains("Navigate _blank: http://www.plugin-vendor.example/plugin-support", output.ToString());
        }

        [Fact]
        public void ErrorReport_AtStartReachesThePage()
        {
            // A missing tp_nums makes startup hit a null reference, which is reported to the page
            // through Eval rather than thrown out of Start.
            Start(drop: "tp_nums");
            Assert.Contains(Report, output.ToString());
        }

        [Fact]
        public void ErrorReport_FromAHandlerReachesThePage()
        {
            // Only template1 is written, so the null reference arises in the Save handler.
            Start("A1", ["a"], drop: "template3");
            Save();
            Assert.Contains(Report, output.ToString());
        }
    }
}
