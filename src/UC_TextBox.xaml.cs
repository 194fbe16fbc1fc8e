/*
 * Backs one template editor in MainPage's list. The remove button drops this control from the
 * shared MainPage.UC_List and redraws the parent panel. The delete button is visible only while
 * the pointer is over the control, and the checkbox either expands and enables the text area or
 * collapses and disables it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Controls.Primitives;
using System.Windows.Printing;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using System.Net.NetworkInformation;

namespace Contemplate
{
    public partial class UC_TextBox : UserControl
    {
        public UC_TextBox()
        {
            InitializeComponent();
        }

        private void btnRemoveOption_Click(object sender, RoutedEventArgs e)
        {

            // Name holds this control's index in UC_List, set whenever the list is rendered, so it
            // selects the entry to remove.
            int option_number = Convert.ToInt32(this.Name);
            MainPage.UC_List.RemoveAt(option_number);
            StackPanel sc_panel = (StackPanel)this.Parent;
            // The panel is rebuilt and the names renumbered so later removals still find the right
            // index. For example, removing "1" from three controls renames the old "2" to "1".
            sc_panel.Children.Clear();
            int i = 0;

            foreach (UserControl uc in MainPage.UC_List)
            {
                sc_panel.Children.Add(uc);
                uc.Name = i.ToString();
                i++;
            }
        }
        
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.btnDelete.Opacity = 1;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.btnDelete.Opacity = 0;
        }

        private void checkBox1_Click(object sender, RoutedEventArgs e)
        {
            if (checkBox1.IsChecked.Value)
            {
                // 123 and 50 pixels are the expanded and collapsed heights of the first row.
                // MainPage uses the same 50 for templates loaded as off.
                LayoutRoot.RowDefinitions[0].Height = new GridLength(123.0);
                TextBox1.IsEnabled = true;
            }
            else
            {
                LayoutRoot.RowDefinitions[0].Height = new GridLength(50.0);
                TextBox1.IsEnabled = false;
            }
        }
    }
}
