/*
 * Builds a resource dictionary that merges two supplied dictionaries and then loads its own
 * compiled XAML resources.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System.CodeDom.Compiler;
					namespace Telerik.Theming.Platform.Styles{
					[global::Microsoft.Maui.Controls.Xaml.XamlCompilation (global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
					public partial class Chat : global::Microsoft.Maui.Controls.ResourceDictionary {
					public Chat (global::Microsoft.Maui.Controls.ResourceDictionary collectionView, global::Microsoft.Maui.Controls.ResourceDictionary promptInput) : base () {
						// Both dictionaries are merged before InitializeComponent runs, so they
						// are already in place when this dictionary's XAML resources load.
						this.MergedDictionaries.Add (collectionView);
						this.MergedDictionaries.Add (promptInput);
						InitializeComponent ();
					}
					}
					}
