/*
 * A WPF settings view whose XAML binds to a view model that MEF imports through the ViewModel
 * property, which stores it as the control's DataContext.
 */
using System.Windows.Controls;

using System.ComponentModel.Composition;

using AlphaLog.UI.Common;
using Microsoft.Practices.Prism.Regions;
using AlphaLog.RegexColumniser.ViewModels;

namespace AlphaLog.RegexColumniser.Views
{
	/// <summary>
	/// Interaction logic for AddRegex.xaml
	/// </summary>
    [ViewExport(RegionName = "SettingsTab", TreePath = "Columnisers.Regex"), ViewSortHint("003")]
	public partial class AddRegex : UserControl
	{
        public AddRegex()
		{
			InitializeComponent();
		}

        [Import]
        public AddRegexVM ViewModel
        {
            // Yields null when DataContext is unset or holds another type, since as does not
            // throw.
            get { return DataContext as AddRegexVM; }
            set { DataContext = value; }
        }
	}
}
