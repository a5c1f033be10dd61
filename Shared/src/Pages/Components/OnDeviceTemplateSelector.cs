/*
 * Picks a template by the running platform rather than by the item: each call returns the iOS,
 * Android or WinPhone template and ignores item and container.
 */
using Xamarin.Forms;

namespace Shared.Pages.Components
{
    public class OnDeviceTemplateSelector : DataTemplateSelector
    {
        public DataTemplate iOS { get; set; }
        public DataTemplate Android { get; set; }
        public DataTemplate WinPhone { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return Device.OnPlatform<DataTemplate>(iOS, Android, WinPhone);
        }
    }
}
