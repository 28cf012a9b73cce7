/*
 * Fills a panel from the shared CustomPatchHelper list. Each matching item becomes a CheckBox
 * inside a GroupBox titled with the patch name, and the CheckBox is bound to the item's Value
 * through CustomValueToBoolConverter.
 */
using BorderlandsHexMultitool.Converter;
using BorderlandsMTLibrary;
using BorderlandsMTLibrary.Enums;
using BorderlandsMTLibrary.Helpers;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace BorderlandsHexMultitool.Views
{
    /// <summary>
    /// Builds the controls of a game's custom patches whose signature was found; called on the
    /// UI thread.
    /// </summary>
    internal static class CustomPatchElements
    {
        public static void Create(Panel panel, string game)
        {
            // Clearing first stops repeated calls from stacking duplicate controls.
            panel.Children.Clear();
            // Skips items of other games, items with Address 0 and items meant for other kinds of
            // element.
            foreach (CustomPatchItem item in CustomPatchHelper.PatchItems.Where(x => x.Game == game && x.Address != 0 && x.UiElement == CustomPatchUiElement.CheckBox))
            {
                var checkBox = new CheckBox { Content = item.ValueName, ToolTip = item.ToolTipText, Margin = new System.Windows.Thickness(4) };
                // IsChecked binds two-way by default, so ticking the box writes back to Value
                // through the converter; the item is both the binding source and the converter
                // parameter.
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(CustomPatchItem.Value))
                {
                    Source = item,
                    Converter = new CustomValueToBoolConverter(),
                    ConverterParameter = item
                });
                panel.Children.Add(new GroupBox { Header = item.PatchName, Content = checkBox });
            }
        }
    }
}
