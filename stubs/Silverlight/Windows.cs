// Stand-in for Silverlight's System.Windows: a headless element tree, XAML loading, layout and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// A headless element tree: nothing is drawn, and layout, input and XAML loading run at once on
    /// the calling thread under simpler rules than Silverlight's.
    /// </summary>
    public class DependencyObject { }

    public abstract class UIElement : DependencyObject
    {
        int size = -1;
        public double Opacity { get; set; } = 1;
        public event Input.MouseEventHandler MouseEnter, MouseLeave;
        public event Input.MouseButtonEventHandler MouseLeftButtonUp;
        internal virtual IList<UIElement> Kids => [];
        int Size => Kids.Sum(k => 1 + k.Size);

        // An element's size stands for how many elements it holds; SizeChanged follows a change of it.
        public void UpdateLayout()
        {
            foreach (var k in Kids) k.UpdateLayout();
            // The first layout also fires SizeChanged, as size starts at -1; Silverlight instead
            // fires it when the actual width or height changes.
            if (Size != size) { size = Size; Fire("SizeChanged"); }
        }

        // A user's action: the event is raised as input would raise it, then the page is laid out.
        public void Raise(string eventName) => Application.Current.Run(() =>
        {
            if (this is CheckBox c && eventName == "Click") c.IsChecked = c.IsChecked != true;
            Fire(eventName);
        });

        /// <summary>
        /// Only this element's handlers run, and their argument objects carry no data; in
        /// Silverlight MouseLeftButtonUp bubbles on to parent elements.
        /// </summary>
        void Fire(string name)
        {
            var ev = GetType().GetEvent(name);
            var handler = (Delegate)ev.DeclaringType.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
            var args = Activator.CreateInstance(ev.EventHandlerType.GetMethod("Invoke").GetParameters()[1].ParameterType);
            foreach (var h in handler?.GetInvocationList() ?? [])
                h.Method.Invoke(h.Target, BindingFlags.DoNotWrapExceptions, null, [this, args], null);
        }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public DependencyObject Parent { get; internal set; }
        public event SizeChangedEventHandler SizeChanged;

        /// <summary>
        /// Searches this element and all its descendants depth-first, nested user controls
        /// included, rather than a namescope as Silverlight does.
        /// </summary>
        public object FindName(string name) =>
            Name == name ? this : Kids.OfType<FrameworkElement>().Select(k => k.FindName(name)).FirstOrDefault(f => f != null);
    }

    public class Application
    {
        public Application() => Current = this;
        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // The plug-in's part: Startup, then layout; Exit when the page goes.
        public void Start() => Run(() => Startup?.Invoke(this, new StartupEventArgs()));
        public void Stop() => Exit?.Invoke(this, EventArgs.Empty);

        internal void Run(Action action)
        {
            Guard(action);
            Guard(() => RootVisual?.UpdateLayout());
        }

        void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                var args = new ApplicationUnhandledExceptionEventArgs { ExceptionObject = e };
                UnhandledException?.Invoke(this, args);
                if (!args.Handled) throw;
            }
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var name = resourceLocator.OriginalString.Split('/').Last();
            using var xaml = component.GetType().Assembly.GetManifestResourceStream(name);
            Build(XElement.Load(xaml), component, component);
        }

        // Builds the element x, or fills target with it, joining its events to the component's methods.
        static object Build(XElement x, object component, object target = null)
        {
            target ??= Activator.CreateInstance(typeof(Application).Assembly.GetExportedTypes().First(t => t.Name == x.Name.LocalName));
            var type = target.GetType();
            foreach (var a in x.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (type.GetEvent(a.Name.LocalName) is { } ev)
                    ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, component, a.Value));
                else if (type.GetProperty(a.Name.LocalName) is { CanWrite: true } p)
                    p.SetValue(target, Convert(a.Value, p.PropertyType));
            }
            foreach (var c in x.Elements())
            {
                var local = c.Name.LocalName;
                if (local.Contains('.'))
                {
                    var list = (IList)type.GetProperty(local.Split('.')[1]).GetValue(target);
                    foreach (var item in c.Elements()) list.Add(Build(item, component));
                }
                else if (target is Panel panel) panel.Children.Add((UIElement)Build(c, component));
                else type.GetProperty("Content").SetValue(target, Build(c, component));
            }
            return target;
        }

        static object Convert(string value, Type type) =>
            type == typeof(GridLength) ? new GridLength(double.Parse(value, CultureInfo.InvariantCulture))
            : type == typeof(Thickness) ? new Thickness(double.Parse(value, CultureInfo.InvariantCulture))
            : type == typeof(object) ? value
            : System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
    }

    public class Deployment
    {
        public static Deployment Current { get; } = new();
        public Threading.Dispatcher Dispatcher { get; } = new();
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);
    public class StartupEventArgs : EventArgs { }
    public class RoutedEventArgs : EventArgs { }
    public class SizeChangedEventArgs : RoutedEventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public struct GridLength(double pixels)
    {
        public double Value { get; } = pixels;
    }

    public struct Thickness(double uniformLength)
    {
        public double Left { get; } = uniformLength;
    }

    public enum MessageBoxButton { OK }
    public enum MessageBoxResult { OK }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageText) => Show(messageText, "", MessageBoxButton.OK);

        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button)
        {
            // Prints the text instead of showing a dialog and returns OK at once.
            Console.WriteLine("MessageBox: " + (caption == "" ? "" : caption + " ") + messageText);
            return MessageBoxResult.OK;
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        /// <summary>
        /// Runs the action at once on the calling thread; Silverlight queues it to run later on the
        /// UI thread.
        /// </summary>
        public void BeginInvoke(Action a) => a();
    }
}

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public class MouseEventArgs : RoutedEventArgs { }
    public class MouseButtonEventArgs : MouseEventArgs { }
}

// Namespaces the app imports without using a type from them.
namespace System.Windows.Ink { class Placeholder { } }
namespace System.Windows.Media.Animation { class Placeholder { } }
namespace System.Windows.Printing { class Placeholder { } }
namespace System.Windows.Resources { class Placeholder { } }
namespace System.Windows.Documents { class Placeholder { } }
