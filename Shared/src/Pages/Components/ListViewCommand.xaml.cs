/*
 * Turns list item taps into a bindable command call: the constructor hooks ItemTapped, and each
 * tap runs ItemClickCommand with the tapped item as its parameter, then clears SelectedItem.
 */
using System.Windows.Input;

using Xamarin.Forms;

using static Xamarin.Forms.BindableProperty;

namespace Shared.Pages.Components
{
	public class ListViewCommand : ListView
	{
        public static BindableProperty ItemClickCommandProperty = Create(
            propertyName: nameof(ItemClickCommand),
            returnType: typeof(ICommand),
            declaringType: typeof(ListViewCommand)
        );

        public ICommand ItemClickCommand
        {
            get => (ICommand)GetValue(ItemClickCommandProperty);
            set => SetValue(ItemClickCommandProperty, value);
        }

        public ListViewCommand()
		{
            ItemTapped += OnItemTapped;
		}

        private void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            ItemClickCommand?.Execute(e.Item);
            // Clearing the selection after the command runs keeps the tapped row from staying
            // marked as selected.
            SelectedItem = null;
        }
    }
}
