/*
 * Wraps any WPF element as the content of an AutoDescriptionORContainer expander, which stays
 * collapsed unless the caller asks otherwise.
 */
using System.Windows;

namespace ZenreVex.DataView.AutoDescriptions;

public static class AutoDescriptionExtensions {

    public static AutoDescriptionORContainer PackIntoAutoDescriptionORContainer(this UIElement el, bool isExpanded = false) {
        return new AutoDescriptionORContainer {
            Content = el,
            IsExpanded = isExpanded
        };
    }
}
