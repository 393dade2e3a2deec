/*
 * Makes a combo box open its item list above itself instead of below, by moving the template's
 * popup once the template is applied.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CynoTo.Resources.CustomControls
{
    /// <summary>
    /// Custom combobox class that inherits the normal combobox class and drops up instead
    /// </summary>
    class ComboBoxDropUp : ComboBox
    {
        /// <summary>
        /// Overridden the default OnApplyTemplate and setting the popup position in the popup to the top
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            var popup = (Popup)Template.FindName("PART_Popup", this);
            // Top places the popup's bottom edge at the combo box's top edge.
            popup.Placement = PlacementMode.Top;
        }
    }
}
