// Stand-in for Silverlight's System.Windows.Browser: the hosting page read from its XHTML file, and
// what the browser would do printed instead of done.
using System.Linq;
using System.Xml.Linq;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlDocument Document { get; private set; }
        public static HtmlWindow Window { get; } = new();
        public static void Load(string path) => Document = new HtmlDocument(XDocument.Load(path));
    }

    public class HtmlDocument(XDocument page)
    {
        public HtmlElement GetElementById(string id) =>
            page.Descendants().Where(e => (string)e.Attribute("id") == id).Select(e => new HtmlElement(e)).FirstOrDefault();
    }

    public class HtmlElement(XElement element)
    {
        public object GetProperty(string name) => (string)element.Attribute(name);
        public void SetProperty(string name, object value) => element.SetAttributeValue(name, value);

        // A click on the submit input posts its form: the fields are shown as they would be posted.
        public object Invoke(string name, params object[] args)
        {
            Console.WriteLine("Posted:");
            foreach (var field in element.Ancestors().First(e => e.Name.LocalName == "form").Descendants().Where(e => e.Name.LocalName == "input" && e.Attribute("name") != null))
                Console.WriteLine($"  {field.Attribute("name").Value}={field.Attribute("value")?.Value}");
            return null;
        }
    }

    public class HtmlWindow
    {
        public void Navigate(Uri navigateToUri, string target) => Console.WriteLine($"Navigate {target}: {navigateToUri}");

        public object Eval(string code)
        {
            Console.WriteLine("Eval: " + code);
            return null;
        }
    }
}
