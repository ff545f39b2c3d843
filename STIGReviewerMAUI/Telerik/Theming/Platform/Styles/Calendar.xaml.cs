namespace Telerik.Theming.Platform.Styles
{
    /// <summary>
    /// Provides style definitions for the Calendar control.
    /// </summary>
    [Microsoft.Maui.Controls.Xaml.XamlCompilation(Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class Calendar : Microsoft.Maui.Controls.ResourceDictionary
    {
        /// <summary>
        /// Loads the XAML styles; every StaticResource must be declared before the style that uses
        /// it.
        /// </summary>
        public Calendar()
        {
            this.InitializeComponent();
        }
    }
}
