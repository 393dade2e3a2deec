/*
 * Stand-in for the MahApps.Metro library, which the package registry here does not serve. It holds
 * only what CynoTo calls: MetroWindow, a plain Window, and ToggleSwitch, a check box whose IsOn
 * follows IsChecked and which raises Toggled when it changes. The XAML namespace that CynoTo's
 * files name maps to these classes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }

    public class ToggleSwitch : CheckBox
    {
        public static readonly RoutedEvent ToggledEvent = EventManager.RegisterRoutedEvent(
            nameof(Toggled), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ToggleSwitch));

        public event RoutedEventHandler Toggled
        {
            add => AddHandler(ToggledEvent, value);
            remove => RemoveHandler(ToggledEvent, value);
        }

        public bool IsOn
        {
            get => IsChecked == true;
            set => IsChecked = value;
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            RaiseEvent(new RoutedEventArgs(ToggledEvent, this));
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            RaiseEvent(new RoutedEventArgs(ToggledEvent, this));
        }
    }
}
