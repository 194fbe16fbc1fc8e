/*
 * Edits up to five text templates kept in hidden fields of the host HTML page. The constructor
 * reads a comma-separated list of label-plus-digit entries from the tp_nums element, reads the
 * text of each matching templateN element, and builds one UC_TextBox for each non-empty template
 * into the static UC_List. The page renders that list, and UC_TextBox removes from it in place.
 * Adding claims the lowest free slot number, tracked in template_numbers, which is rebuilt from
 * each control's shortcode text. Saving writes the list back into the same fields and clicks the
 * page's btn element.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Windows.Controls.Primitives;
using System.Windows.Printing;
using System.Windows.Resources;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace Contemplate
{
    public partial class MainPage : UserControl
    {   
        /// <summary>
        /// Caps the template count and sizes the slot flags. Slot numbers run from 1 to
        /// MAX_TEMPLATES and map to indexes 0 to MAX_TEMPLATES-1.
        /// </summary>
        private const int MAX_TEMPLATES = 5;
        /// <summary>
        /// template_numbers[k] is true when slot k+1 belongs to a control in UC_List.
        /// </summary>
        bool[] template_numbers = new bool[MAX_TEMPLATES];
        int total_uc_added = 1;
        /// <summary>
        /// Shared with UC_TextBox, whose remove button deletes entries by position.
        /// </summary>
        public static List<UserControl> UC_List = new List<UserControl>();

        public MainPage()
        {
            InitializeComponent();

            // UC_List is static and outlives a page instance, so it is emptied before loading.
            UC_List.Clear();

            //Find template options
            HtmlElement form_el = HtmlPage.Document.GetElementById("tp_nums");

            String s = (string)form_el.GetProperty("value");

            String[] template_names = s.Split(',');

            // An empty field splits to one empty string, which is treated as no templates.
            if (template_names.Length == 0 || template_names[0] == "")
                return;

            try
            {
                for (int i = 0; i < template_names.Length; i++)
                {
                    // Each entry ends in its one-digit slot number, so "Footer3" gives 3 here and
                    // the label "Footer" below. A non-digit ending makes Convert throw, which
                    // lands in the catch.
                    int number = Convert.ToInt32(template_names[i].Substring(template_names[i].Length - 1, 1));

                    HtmlElement template_el = HtmlPage.Document.GetElementById("template" + number);
                    String template_text = (string)template_el.GetProperty("value");

                    // Empty templates are skipped, so no control or slot flag is created for them.
                    if (template_text.Length < 1)
                        continue;


                    UC_TextBox myUC_TextBox = new UC_TextBox();

                    //Off code
                    if (template_text.Length >= 11 && template_text.Substring(0, 11) == "{{##off##}}")
                    {
                        // A leading {{##off##}} marks a disabled template. The control starts
                        // unchecked, collapsed to a 50-pixel row with its text box disabled, and
                        // every occurrence of the marker is removed from the text shown.
                        myUC_TextBox.checkBox1.IsChecked = false;
                        myUC_TextBox.LayoutRoot.RowDefinitions[0].Height = new GridLength(50.0);
                        myUC_TextBox.TextBox1.IsEnabled = false;
                        template_text = template_text.Replace("{{##off##}}", "");
                        
                    }

                    myUC_TextBox.lblTemplateName.Text = template_names[i].Substring(0, template_names[i].Length - 1);
                    template_numbers[number - 1] = true;
                    myUC_TextBox.tblShortCode.Text = "[contemplate" + number + "]";
                    myUC_TextBox.TextBox1.Text = template_text;
                    total_uc_added++;

                    UC_List.Add(myUC_TextBox);
                }

                // Rendering happens only after every entry is processed. If an exception is
                // thrown, its message is shown and the partly filled list is not rendered.
                RenderOptionsList();
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (UC_List.Count < MAX_TEMPLATES)
            {
                // The flags are rebuilt from UC_List first, as a resize need not follow each add or
                // remove.
                UpdateTemplateNumbers();
                // Takes the lowest free slot. For example, with slots 1 and 3 in use the flags are
                // [T,F,T,F,F] and 2 is returned.
                int new_template_number = GetTemplateNumber();
                UC_TextBox myUC_TextBox = new UC_TextBox();
                myUC_TextBox.lblTemplateName.Text = txtOptionLabel.Text;
                myUC_TextBox.tblShortCode.Text = "[contemplate" + new_template_number + "]";
                total_uc_added++;
                UC_List.Add(myUC_TextBox);
                
            }
            else
            {
                System.Windows.MessageBox.Show("A maximum of " + MAX_TEMPLATES + " templates are allowed in this version of Contemplate.", "Warning!", MessageBoxButton.OK);
            }

            // Runs on both branches, so the list is redrawn even when the cap is hit.
            RenderOptionsList();
        }

        public void RenderOptionsList()
        {
            stkOptionsForm.Children.Clear();

            int i = 0;

            foreach (UserControl uc in UC_List)
            {
                stkOptionsForm.Children.Add(uc);
                // Each control's Name is set to its index in UC_List, which UC_TextBox reads to
                // remove itself. Rendering again after every change keeps the names in step with
                // the positions.
                uc.Name = i.ToString();
                i++;
            }
        }

        /// <summary>
        /// true gives a zero-width border and false a one-pixel border.
        /// </summary>
        public void ScrollViewerBorder(bool toggle)
        {
            if (toggle)
                scrViewer.BorderThickness = new Thickness(0);
            else
                scrViewer.BorderThickness = new Thickness(1);
        }

        private void scrViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // With no templates the border is hidden; the slot flags are rebuilt on every size
            // change.
            if (UC_List.Count == 0)
            {
                ScrollViewerBorder(true);
            }
            else
            {
                ScrollViewerBorder(false);
            }

            UpdateTemplateNumbers();
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Saves the edits back into the page. tp_nums and every templateN field are cleared
            // first, so slots no longer in the list end up empty, and then each control is written
            // back.
            HtmlElement form_element = HtmlPage.Document.GetElementById("tp_nums");

            //Nullify the current template content and types
            form_element.SetProperty("value", "");

            for (int i = 0; i < MAX_TEMPLATES; i++)
            {
                HtmlElement template_element = HtmlPage.Document.GetElementById("template" + (i + 1));
                template_element.SetProperty("value", "");
            }


            int j = 1;
            String tp_nums = "";

            if (UC_List.Count != 0)
            {
                foreach (UserControl uc in UC_List)
                {
                    UC_TextBox myUC_TextBox = (UC_TextBox)uc;

                    String template_text = myUC_TextBox.TextBox1.Text;

                    // Controls with empty text are skipped, so they are neither saved nor listed
                    // in tp_nums, and they are gone on the next load.
                    if (template_text == "")
                        continue;

                    String template_shortcode = myUC_TextBox.tblShortCode.Text;
                    //12 is the length of "[contemplate", the beginning of the short code; the template number follows it.
                    String template_identifier_string = myUC_TextBox.lblTemplateName.Text.Replace(",", "");

                    int template_number = Convert.ToInt32(template_shortcode.Substring(12, 1));

                    String template_type_identifier_string = template_identifier_string + template_number;

                    // The saved entry is label plus number, e.g. "Footer" and 3 give "Footer3",
                    // the form the constructor parses back; commas part entries, so labels lose them.
                    tp_nums = tp_nums + template_type_identifier_string + ",";

                    // The slot digit picks which templateN field receives this text.
                    HtmlElement template_element = HtmlPage.Document.GetElementById("template" + template_number);

                    if (myUC_TextBox.checkBox1.IsChecked == false)
                    {
                        // Unchecked templates are saved with the {{##off##}} prefix, which the
                        // constructor strips and turns back into the unchecked state.
                        template_text = template_text.Insert(0, "{{##off##}}");
                    }


                    template_element.SetProperty("value", template_text);
                    j++;
                }

                if (tp_nums != "")
                {
                    // Drops the trailing comma, so "Header1,Footer3," becomes "Header1,Footer3".
                    // When every text was empty, tp_nums stays cleared.
                    tp_nums = tp_nums.Substring(0, tp_nums.Length - 1);
                    form_element.SetProperty("value", tp_nums);
                }
            }

            HtmlElement form_button = HtmlPage.Document.GetElementById("btn");

            // The button is clicked only if the page has one, submitting the fields just written.
            if (form_button != null)
                form_button.Invoke("click", null);
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HtmlPage.Window.Navigate(new Uri("http://twitter.com/example_author"), "_blank");
        }

        private void TextBlock_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            HtmlPage.Window.Navigate(new Uri("http://www.plugin-vendor.example/plugin-support"), "_blank");
        }

        /// <summary>
        /// Returns the 1-based number of the first false flag, or 0 when all MAX_TEMPLATES flags
        /// are set. AddButton_Click calls it only after rebuilding the flags and only while fewer
        /// than MAX_TEMPLATES controls exist.
        /// </summary>
        public int GetTemplateNumber()
        {
            int index = 0;

            foreach (bool value in template_numbers)
            {
                if (value == false)
                {
                    return index+1;
                }
                else
                    index++;
            }
            return 0;
        }
        public void UpdateTemplateNumbers()
        {
            // Clears all flags, then sets one for each control from its shortcode digit, so a slot
            // freed by a removal becomes available again.
            Array.Clear(template_numbers, 0, template_numbers.Length);

            foreach (UserControl uc in UC_List)
            {
                UC_TextBox myUC_TextBox = (UC_TextBox)uc;
     
                String shortcode = myUC_TextBox.tblShortCode.Text;

                int template_number = Convert.ToInt32(shortcode.Substring(12, 1));
                template_numbers[template_number - 1] = true;
            }
        }
    }
}
