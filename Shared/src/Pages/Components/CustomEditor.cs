using System.Windows.Input;

using Xamarin.Forms;

using static Xamarin.Forms.BindableProperty;

namespace Shared.Pages.Components
{
    /// <summary>
    /// An editor with a placeholder text (coloured by the inherited PlaceholderColor), and a
    /// command run with the text when it loses focus.
    /// </summary>
    public class CustomEditor : Editor
    {
        public static BindableProperty PlaceholderTextProperty = Create(
            propertyName: nameof(PlaceholderText),
            returnType: typeof(string),
            declaringType: typeof(CustomEditor)
        );

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public static BindableProperty UnfocusedCommandProperty = Create(
            propertyName: nameof(UnfocusedCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(CustomEditor)
        );

        public ICommand UnfocusedCommand
        {
            get => (ICommand)GetValue(UnfocusedCommandProperty);
            set => SetValue(UnfocusedCommandProperty, value);
        }
    }
}
