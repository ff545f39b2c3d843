/*
 * Backs a XAML dictionary of Telerik control templates: the constructor loads the markup, and mas
 * turns a binding extension into a typed binding to a grouping panel's RemoveCommand.
 */
using Microsoft.Maui.Controls.Xaml;
using System;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Telerik.Maui.Controls.DataGrid;
using Microsoft.Maui.Controls.Internals;



namespace STIGreviewerMAUI.Resources.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TelerikControlTemplates : ResourceDictionary
	{
		public TelerikControlTemplates()
		{
			InitializeComponent();
		}

		internal static Microsoft.Maui.Controls.BindingBase mas(global::Microsoft.Maui.Controls.Xaml.BindingExtension extension)
		{
			// The getter returns RemoveCommand with the flag true, meaning the value resolved; the
			// null setter makes the binding read-only; the handler entry re-reads it whenever the
			// panel reports RemoveCommand changed.
			TypedBinding<DataGridGroupingPanel, ICommand> result = new TypedBinding<DataGridGroupingPanel, ICommand>(static (DataGridGroupingPanel source) => (source.RemoveCommand, true), null, new global::System.Tuple<global::System.Func<DataGridGroupingPanel, object>, string>[1]
			{
				new global::System.Tuple<global::System.Func<DataGridGroupingPanel, object>, string>(static (DataGridGroupingPanel source) => source, "RemoveCommand")
			});
			((Microsoft.Maui.Controls.Internals.TypedBindingBase)result).Source = extension.Source;
			return result;
		}
	}
}
