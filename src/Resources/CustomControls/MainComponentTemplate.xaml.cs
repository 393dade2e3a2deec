/*
 * One row of the main window's pages: a label, a dropdown or a toggle switch, as Shows says. A
 * label that CanEdit has an edit button, which shows a textbox, or two for a dual value such as
 * 120"x 90", filled from the label; the page reads them back. Escape in a textbox closes them and
 * sets OperationCanceled, which the page reads and resets.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace CynoTo.Resources.CustomControls
{
    public partial class MainComponentTemplate : UserControl
    {
        public enum Part { Label, Dropdown, Toggle }

        private static readonly char[] delimiterChars = { '"', 'x', ' ' };
        private Part shows;
        private bool canEdit;

        public MainComponentTemplate()
        {
            InitializeComponent();
        }

        public Part Shows
        {
            get => shows;
            set
            {
                shows = value;
                label.Visibility = VisibleIf(value == Part.Label);
                comboBox.Visibility = VisibleIf(value == Part.Dropdown);
                toggleSwitch.Visibility = VisibleIf(value == Part.Toggle);
            }
        }

        public string LabelContent
        {
            get => label.Content as string ?? "";
            set => label.Content = value;
        }

        public bool CanEdit
        {
            get => canEdit;
            set { canEdit = value; UpdateEditButtonVisibility(); }
        }

        public bool IsDualTextbox { get; set; }

        public bool OperationCanceled { get; set; }

        public bool IsToggleOn
        {
            get => toggleSwitch.IsOn;
            set => toggleSwitch.IsOn = value;
        }

        public void UpdateEditButtonVisibility()
        {
            edit_Btn.Visibility = VisibleIf(CanEdit);
        }

        public void CollapseTextboxes()
        {
            textbox.Visibility = Visibility.Collapsed;
            dualTextbox.Visibility = Visibility.Collapsed;
            label.Visibility = Visibility.Visible;
        }

        private static Visibility VisibleIf(bool visible) => visible ? Visibility.Visible : Visibility.Collapsed;

        private void Edit_Btn_Click(object sender, RoutedEventArgs e)
        {
            string[] values = LabelContent.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
            TextBox focused = IsDualTextbox ? firstValueTextbox : textbox;
            OperationCanceled = false;
            label.Visibility = Visibility.Collapsed;
            if (IsDualTextbox)
            {
                firstValueTextbox.Text = values.ElementAtOrDefault(0);
                secondValueTextbox.Text = values.ElementAtOrDefault(1);
                dualTextbox.Visibility = Visibility.Visible;
            }
            else
            {
                textbox.Text = values.FirstOrDefault();
                textbox.Visibility = Visibility.Visible;
            }
            Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => focused.Focus()));
        }

        private void Textbox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                OperationCanceled = true;
                CollapseTextboxes();
            }
        }
    }
}
