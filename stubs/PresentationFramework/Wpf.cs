// Stand-in for the few WPF (PresentationFramework/PresentationCore) members that the WinForms Konfigurator calls.
// Mono has no WPF; this lets the Konfigurator run there. Built on Mono's WindowsBase.
namespace System.Windows
{
    public class FrameworkElement : DependencyObject
    {
        // Registered on DependencyObject: Mono's WindowsBase refuses to override the metadata of a property's own owner type,
        // which WPF allows and the callers do.
        public static readonly DependencyProperty LanguageProperty = DependencyProperty.Register(
            "Language", typeof(Markup.XmlLanguage), typeof(DependencyObject),
            new FrameworkPropertyMetadata(Markup.XmlLanguage.GetLanguage("en-US")));
    }

    public class FrameworkPropertyMetadata : PropertyMetadata
    {
        public FrameworkPropertyMetadata(object defaultValue) : base(defaultValue)
        {
        }
    }

    public static class SystemParameters
    {
        public static Rect WorkArea
        {
            get
            {
                var area = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea;
                return new Rect(area.X, area.Y, area.Width, area.Height);
            }
        }
    }
}

namespace System.Windows.Markup
{
    public sealed class XmlLanguage
    {
        private XmlLanguage(string ietfLanguageTag)
        {
            IetfLanguageTag = ietfLanguageTag;
        }

        public string IetfLanguageTag { get; }

        public static XmlLanguage GetLanguage(string ietfLanguageTag)
        {
            return new XmlLanguage(ietfLanguageTag);
        }
    }
}
