using System.Windows.Controls;

namespace CynoTo.Resources.CustomControls
{
    /// <summary>
    /// A tool launch button showing its Text; it has no art of its own, a blank placeholder.
    /// </summary>
    public class ImageButton : Button
    {
        public string Text
        {
            get => Content as string;
            set => Content = value;
        }
    }
}
