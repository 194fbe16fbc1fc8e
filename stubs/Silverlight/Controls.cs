// Stand-in for Silverlight's System.Windows.Controls: the controls Contemplate's views hold, drawing nothing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;

namespace System.Windows.Controls
{
    /// <summary>
    /// Controls only hold values and draw nothing; IsEnabled is a plain flag here, whereas a
    /// disabled Silverlight control takes no input and disables its children.
    /// </summary>
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
        public Thickness BorderThickness { get; set; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
        internal override IList<UIElement> Kids => Content is UIElement u ? [u] : [];
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
        internal override IList<UIElement> Kids => Content != null ? [Content] : [];
    }

    public class Panel : FrameworkElement
    {
        public Panel() => Children = new UIElementCollection(this);
        public UIElementCollection Children { get; }
        internal override IList<UIElement> Kids => Children;
    }

    public class UIElementCollection(Panel owner) : Collection<UIElement>
    {
        /// <summary>
        /// An element that already has a parent is added without a check here, whereas Silverlight
        /// throws.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            ((FrameworkElement)item).Parent = owner;
            base.InsertItem(index, item);
        }

        protected override void ClearItems()
        {
            foreach (FrameworkElement item in this) item.Parent = null;
            base.ClearItems();
        }
    }

    public class StackPanel : Panel { }
    public class Grid : Panel
    {
        public RowDefinitionCollection RowDefinitions { get; } = new();
    }

    public class RowDefinitionCollection : Collection<RowDefinition> { }
    public class RowDefinition : DependencyObject
    {
        public GridLength Height { get; set; }
    }

    public class ScrollViewer : ContentControl { }
    public class Button : ButtonBase { }
    public class CheckBox : ToggleButton { }
    public class Image : FrameworkElement { }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;
    }

    public class ToggleButton : ButtonBase
    {
        public bool? IsChecked { get; set; } = false;
    }
}
