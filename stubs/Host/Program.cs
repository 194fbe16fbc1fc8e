// Stand-in for the browser and the Silverlight plug-in: loads the page, starts App, then plays the
// user's input read line by line (click|up|enter|leave PATH, type PATH TEXT), printing the page after each.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;

// Input comes as text lines on standard input rather than real mouse and keyboard events, and
// after startup and after each line the page is printed as an indented list of named elements.
var events = new Dictionary<string, string> { ["click"] = "Click", ["up"] = "MouseLeftButtonUp", ["enter"] = "MouseEnter", ["leave"] = "MouseLeave" };
HtmlPage.Load(args[0]);
var app = new Contemplate.App();
app.Start();
ShowPage();
for (string line; (line = Console.ReadLine()) != null; ShowPage())
{
    var words = line.Split(' ', 3);
    var element = words.Length < 2 ? null : words[1].Split('/').Aggregate((object)app.RootVisual, (e, name) => (e as FrameworkElement)?.FindName(name)) as UIElement;
    if (element == null || !(words[0] == "type" ? element is TextBox && words.Length == 3 : events.ContainsKey(words[0])))
        Console.WriteLine("Nothing to do: " + line);
    else if (element is Control { IsEnabled: false })
        Console.WriteLine(words[1] + " is disabled");
    else if (words[0] == "type")
        ((TextBox)element).Text = words[2];
    else
        element.Raise(events[words[0]]);
}
app.Stop();

void ShowPage()
{
    Console.WriteLine("--- page");
    Print(app.RootVisual, 0);
}

void Print(UIElement element, int depth)
{
    if (element == null) return;
    if (element is FrameworkElement { Name.Length: > 0 } named)
        Console.WriteLine(new string(' ', 2 * depth++) + named.Name + element switch
        {
            TextBox t => $": \"{t.Text}\"",
            TextBlock t => ": " + t.Text,
            CheckBox c => c.IsChecked == true ? ": [x]" : ": [ ]",
            ScrollViewer s => ": border " + s.BorderThickness.Left,
            Grid g => ": height " + g.RowDefinitions[0].Height.Value,
            ContentControl c => ": " + c.Content,
            _ => ""
        } + (element is Control { IsEnabled: false } ? " (disabled)" : "") + (element.Opacity == 0 ? " (hidden)" : ""));
    IEnumerable<UIElement> children = element switch { Panel p => p.Children, UserControl u => [u.Content], ContentControl { Content: UIElement c } => [c], _ => [] };
    foreach (var child in children) Print(child, depth);
}
