using System;
using Shared.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Shared.Pages
{
    /// <summary>
    /// Looks a key up in Localization/Language.resx in the culture ILocalize reports. XAML use:
    /// {local:Translate key}.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Translate(Text);
        }

        public static string Translate(string key)
        {
            return Language.ResourceManager.GetString(key, DependencyService.Get<ILocalize>().GetCurrentCultureInfo());
        }
    }
}
