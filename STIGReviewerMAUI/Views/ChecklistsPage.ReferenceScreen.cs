/*
 * Fills a reference pane for whichever checklist item the view model has selected. It loads the
 * reference service on first need, looks up a rule description and either copies its fields into
 * labels and editors or blanks them all. A cell-info expanded or collapsed state sets the grid
 * proportions, and SizeChanged handlers clamp panel heights using fixed pixel estimates. Other
 * handlers run a subchapter search, restore raw check or fix text and save it through both the
 * reference service and the view model, and open a custom-rule editor prefilled from the selected
 * rule. _currentRd and _currentRecordNumber pass the last navigated rule on to the undo handlers.
 */
using System.Text.RegularExpressions;
using Microsoft.Maui.Layouts;
using STIGreviewerMAUI.Data;
using STIGreviewerMAUI.Services;
using STIGreviewerMAUI.ViewModels;
using Telerik.Maui.Controls;

namespace STIGreviewerMAUI.Views;

public partial class ChecklistsPage : ContentPage
{
	/// <summary>
	/// Set as the page's BindingContext; a change to its SelectedChecklistItem starts a description
	/// navigation.
	/// </summary>
	private readonly ChecklistsViewModel _vm;
	/// <summary>
	/// Created empty per page; LoadRefAsync loads it before any lookup or search.
	/// </summary>
	private readonly ReferenceService _referenceService;
	/// <summary>
	/// Taken from the service provider when one is given and it resolves the type; otherwise a new
	/// instance is created, so the constructor never leaves it null.
	/// </summary>
	private readonly TargetsAndStigsViewModel? _targetsVm;
	/// <summary>
	/// Flipped by OnDescriptionsCollapseClicked; starts false, meaning the descriptions column is
	/// shown.
	/// </summary>
	private bool _descriptionsCollapsed;
	private bool _cellInfoExpanded;
	private int _activeTabIndex;
	/// <summary>
	/// The description from the last navigation, or null when the lookup found none; the undo
	/// handlers read it and also change its fields.
	/// </summary>
	private ReferenceService.RuleDescription? _currentRd;
	/// <summary>
	/// Stays -1 until the first navigation; it is always set together with _currentRd.
	/// </summary>
	private int _currentRecordNumber = -1;

	public ChecklistsPage(ChecklistsViewModel vm, IServiceProvider? services)
	{
		// The named controls used in every handler below come from InitializeComponent, so it has
		// to run before they are wired.
		InitializeComponent();
		_vm = vm;
		BindingContext = _vm;
		_referenceService = new ReferenceService();
		_targetsVm = (services?.GetService(typeof(TargetsAndStigsViewModel)) as TargetsAndStigsViewModel) ?? new TargetsAndStigsViewModel();

		// The navigation task is discarded so the handler returns at once, and a quick series of
		// selections can start several navigations that each write the controls when they finish.
		_vm.PropertyChanged += (_, e) =>
		{
			if (e.PropertyName == nameof(vm.SelectedChecklistItem))
				_ = NavigateDescriptionsAsync();
		};

		_vm.LoadAvailableChecklists();
		// Available checklists are loaded first, then the load command runs with a null parameter.
		_vm.LoadChecklistsCommand.Execute(null);

		// Sync custom rule button width with main search box width
		SearchBarGrid.SizeChanged += (_, _) =>
			CustomRuleButton.WidthRequest = SearchEntry.Width;
		// The same width sync is also hooked on the button itself, so the button's own resizing
		// brings it back to the entry's width.
		CustomRuleButton.SizeChanged += (_, _) =>
			CustomRuleButton.WidthRequest = SearchEntry.Width;

		// Sync Cell Info panel: expand to fill available height so the bottom edge
		// aligns with the button column, which sits 8px below the editors (below the gap).
		EditorsGrid.SizeChanged += (_, _) => UpdateCellInfoHeight();
		CellInfoPanel.SizeChanged += (_, _) => UpdateCellInfoHeight();
		// The editors host and the search results editor each re-clamp their own height whenever
		// they resize.
		EditorsContentHost.SizeChanged += (_, _) => UpdateEditorsHeight();
		SearchResultsEditor.SizeChanged += (_, _) => UpdateSearchResultsHeight();
	}

	/// <summary>
	/// LoadAsync is called only while IsLoaded is false; later calls return without touching the
	/// service.
	/// </summary>
	private async Task LoadRefAsync()
	{
		if (!_referenceService.IsLoaded)
			await _referenceService.LoadAsync();
	}

	private async Task NavigateDescriptionsAsync()
	{
		// With no selection the method returns and the controls keep what they last showed.
		if (_vm.SelectedChecklistItem is not { } item)
			return;

		await LoadRefAsync();

		// Ten RuleData fields go to the lookup; a null result sends control to the branch that
		// blanks the controls.
		var rd = _referenceService.GetRuleDescription(
			item.RuleData.Version,
			item.RuleData.Release,
			item.RuleData.GroupIdFull,
			item.RuleData.Discussion,
			item.RuleData.RuleId,
			item.RuleData.FixText,
			item.RuleData.Title,
			item.RuleData.IaControls,
			item.RuleData.CheckContent,
			item.RuleData.WarningText);

		_currentRd = rd;
		_currentRecordNumber = item.Number;
		_cellInfoExpanded = false;

		if (rd is not null)
		{
			// supplPart is either empty or "✦", so the label shows VulnId alone, or VulnId
			// followed by " [✦]" when SponsorAugmentation has non-whitespace text.
			var supplPart = string.IsNullOrWhiteSpace(rd.SponsorAugmentation) ? "" : "✦";
			VulnIdLabel.Text = string.IsNullOrWhiteSpace(supplPart)
				? rd.VulnId
				: $"{rd.VulnId} [{supplPart}]";
			// The three colours are parsed from hex strings supplied by the description, so all
			// three follow its status.
			VulnIdLabel.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(rd.StatusHex);
			VulnIdLabel.BackgroundColor = Microsoft.Maui.Graphics.Color.FromArgb(rd.StatusBackgroundHex);
			VulnIdFrame.BorderColor = Microsoft.Maui.Graphics.Color.FromArgb(rd.StatusBorderHex);
			VulnIdFrame.IsVisible = true;

			// Row 4: Status text
			StatusLabel.Text = string.IsNullOrWhiteSpace(rd.Status) ? "" : $"— {rd.Status}";

			// KDF sub-category: our own display field (not from XCCDF), shown bolded on the right
			CategoryLabel.Text = !string.IsNullOrWhiteSpace(rd.KdfCategory)
				? $"[{rd.KdfCategory}]"
				: "";
			CellInfoToggleBtn.IsVisible = true;
			CcIdLabel.Text = rd.OrganizationalCci;
			// A prior ID appears only when it is non-blank and differs from the current VulnId.
			ExVulnIdLabel.Text = (!string.IsNullOrWhiteSpace(rd.PriorVulnId) && rd.PriorVulnId != rd.VulnId)
				? rd.PriorVulnId
				: "";
			IaControlsLabel.Text = rd.IaControls;
			RuleIdLabel.Text = rd.RuleId;
			RulesVersionLabel.Text = rd.Version;
			VulnDiscussionEditor.Text = rd.VulnDiscussion;
			CheckTextEditor.Text = rd.CheckContent;
			FixTextEditor.Text = rd.FixText;
			SeverityOverrideGuidanceEditor.Text = rd.SeverityOverrideGuidance;
			// The warning shows if any one of four fields is non-blank. The tooltip is rebuilt
			// only when it shows, so a hidden label keeps whatever tooltip text it had before.
			LdapWarningLabel.IsVisible = !string.IsNullOrWhiteSpace(rd.IaControls) || !string.IsNullOrWhiteSpace(rd.FixText) || !string.IsNullOrWhiteSpace(rd.CheckContent) || !string.IsNullOrWhiteSpace(rd.WarningText);
			LdapWarningLabel.TextColor = Microsoft.Maui.Graphics.Color.FromArgb(rd.StatusHex);
			if (LdapWarningLabel.IsVisible)
				ToolTipProperties.SetText(LdapWarningLabel, TextUtils.BuildWarningTooltip(rd.IaControls, rd.FixText, rd.CheckContent, rd.WarningText));
			CurrentVersionLabel.Text = rd.Version;
			CurrentReleaseLabel.Text = rd.ReleaseLabel;
			PreviousVersionLabel.Text = rd.PrevVersion;
			PreviousReleaseLabel.Text = rd.PrevReleaseLabel;
			RuleFilenameLabel.Text = rd.RuleFileName;
		}
		else
		{
			// Without a description every text is emptied and the frame, the toggle button and the
			// warning are hidden.
			VulnIdLabel.Text = "";
			VulnIdFrame.IsVisible = false;
			StatusLabel.Text = "";
			CategoryLabel.Text = "";
			CellInfoToggleBtn.IsVisible = false;
			CcIdLabel.Text = "";
			ExVulnIdLabel.Text = "";
			IaControlsLabel.Text = "";
			RuleIdLabel.Text = "";
			RulesVersionLabel.Text = "";
			VulnDiscussionEditor.Text = "";
			CheckTextEditor.Text = "";
			FixTextEditor.Text = "";
			SeverityOverrideGuidanceEditor.Text = "";
			LdapWarningLabel.IsVisible = false;
			CurrentVersionLabel.Text = "";
			CurrentReleaseLabel.Text = "";
			PreviousVersionLabel.Text = "";
			PreviousReleaseLabel.Text = "";
			RuleFilenameLabel.Text = "";
		}

		// Snap back to default state on each new selection
		SetCellInfoState(false);
	}

	// Updates the expand/collapse state and toggles panel visibility accordingly.
	// The tree column always stays visible — it's just narrower when collapsed.
	private void SetCellInfoState(bool expanded)
	{
		// Expanded layout uses check:fix:description widths of 2:1:2, so fix text gets a fifth of
		// the width; collapsed, all three are 1* and get a third each. The left panel's tree
		// column goes from 3* expanded to 5* collapsed.
		_cellInfoExpanded = expanded;

		if (expanded)
		{
			CellInfoPanel.IsVisible = true;
			LeftPanelGrid.ColumnDefinitions[1].Width = new GridLength(3, GridUnitType.Star);
			WindowGrid.ColumnDefinitions[2].Width = new GridLength(2, GridUnitType.Star);
			CheckTextColGroup.Width = new GridLength(2, GridUnitType.Star);
			FixTextColGroup.Width = GridLength.Star;
			VulnDescColGroup.Width = new GridLength(2, GridUnitType.Star);
			ReqRowToggleBtn.IsVisible = true;
			// When collapsed the requirement-row toggle is both hidden and set to a width request
			// of 0.
			ReqRowToggleBtn.WidthRequest = 2;
			ReqGroupRowGroup.Height = new GridLength(4, GridUnitType.Star);
		}
		else
		{
			CellInfoPanel.IsVisible = false;
			LeftPanelGrid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Star);
			WindowGrid.ColumnDefinitions[2].Width = GridLength.Star;
			CheckTextColGroup.Width = GridLength.Star;
			FixTextColGroup.Width = GridLength.Star;
			VulnDescColGroup.Width = GridLength.Star;
			ReqRowToggleBtn.IsVisible = false;
			ReqRowToggleBtn.WidthRequest = 0;
			ReqGroupRowGroup.Height = GridLength.Star;
		}

		// Both buttons show the same arrow, which points left while expanded and right while
		// collapsed.
		var chevron = expanded ? "⇤" : "⇥";
		CellInfoToggleBtn.Text = chevron;
		CellInfoCollapseBtn.Text = chevron;
	}

	private void OnCellInfoToggleClicked(object sender, EventArgs e) => SetCellInfoState(!_cellInfoExpanded);

	/// <summary>
	/// A tap only ever expands; tapping while already expanded does nothing.
	/// </summary>
	private void OnCategoryLabelTapped(object sender, TappedEventArgs e)
	{
		if (!_cellInfoExpanded) SetCellInfoState(true);
	}

	/// <summary>
	/// Measures the natural height of the stacked editors and clamps EditorsContentHost.Height
	/// to min(naturalHeight, available). This restores vertical-only scrolling for scenarios
	/// 3, 4, and 5 where content fits but the options bar is visible.
	/// Uses a fixed 300px available estimate (page height minus toolbar, options bar, tab strip).
	/// </summary>
	private void UpdateEditorsHeight()
	{
		// MAUI's default WidthRequest is -1, so nothing happens until the check editor has been
		// given a positive width request.
		if (CheckTextEditor.WidthRequest <= 0) return;
		// The cast assumes the presenter content is a VerticalStackLayout and sits outside the try
		// block.
		var stack = (VerticalStackLayout)EditorsContentHost.PresenterContent;
		// Before layout the host width is 0, so measuring uses 400 instead.
		var w = EditorsContentHost.Width > 0 ? EditorsContentHost.Width : 400;
		try
		{
			// Measuring with unbounded height gives the content's natural height, capped at 300:
			// natural 450 gives 300 and 180 gives 180. Any exception while measuring sets 300.
			var natural = stack.ComputeDesiredSize(w, double.PositiveInfinity).Height;
			EditorsContentHost.Height = Math.Min(natural, 300);
		}
		catch { EditorsContentHost.Height = 300; }
	}

	/// <summary>
	/// Clamps SearchResultsPanel to fill the space below the editors (plus gap and search bar).
	/// needed = search bar row + gap + editors height. Total page height minus needed gives panel height.
	/// </summary>
	private void UpdateSearchResultsHeight()
	{
		// Skipped until the results editor has a width and while it is hidden.
		if (SearchResultsEditor.Width <= 0 || SearchResultsEditor.IsVisible == false) return;
		const double pageChrome = 60; // toolbar + options bar + tab strip
		// Desktop targets use a fixed 800. Elsewhere, pixel height divided by density gives
		// device-independent units, less 60, with a floor of 200: 2400 px at density 3 gives 800 -
		// 60 = 740.
		var totalAvail = OperatingSystem.IsIOS() || OperatingSystem.IsMacCatalyst() || OperatingSystem.IsWindows()
			? 800.0  // generous fallback on desktop
			: Math.Max(DeviceDisplay.MainDisplayInfo.Height / DeviceDisplay.MainDisplayInfo.Density - pageChrome, 200);
		var editorsHeight = EditorsContentHost.Height;
		const double searchBarHeight = 62; // same as search bar row height
		const double gap = 8;
		// With editors at 300, needed is 62 + 8 + 300 = 370, so 740 available leaves 370; the
		// panel never goes below 80.
		var needed = searchBarHeight + gap + editorsHeight;
		SearchResultsPanel.HeightRequest = Math.Max(totalAvail - needed, 80);
	}

	/// <summary>
	/// Measures the natural height of the search bar and clamps SearchBarGrid.HeightRequest to it.
	/// This restores vertical-only scrolling for the outer TableView — internal box content now fits.
	/// </summary>
	private void UpdateSearchBarHeight()
	{
		if (SearchBarGrid.Width <= 0) return;
		// Measures at the grid's current width with unbounded height and requests exactly that
		// height.
		var natural = SearchBarGrid.ComputeDesiredSize(SearchBarGrid.Width, double.PositiveInfinity).Height;
		SearchBarGrid.HeightRequest = natural;
	}

	private void UpdateCellInfoHeight()
	{
		if (CheckTextEditor.WidthRequest <= 0)
			return;

		const double searchBarHeight = 62;
		// An EditorsGrid height of 500 gives 500 - 8 - 62 - 30 = 400. A result of zero or less, as
		// before layout, falls back to 200.
		var avail = EditorsGrid.Height - 8 - searchBarHeight - 30; // 30 = section header approx

		if (avail > 0)
			CellInfoPanel.HeightRequest = avail;
		else
			CellInfoPanel.HeightRequest = 200;
	}

	private async void OnManageCustomRuleClicked(object sender, EventArgs e)
	{
		// An alert appears and no editor opens when there are no STIGs; a non-null _targetsVm is
		// the normal case here.
		if (_targetsVm is null || _targetsVm.AvailableStigs.Count == 0)
		{
			await DisplayAlert("No STIG Assigned", "This checklist has no assigned STIG.", "OK");
			return;
		}

		var vuln = _vm.SelectedChecklistItem?.RuleData?.Vuln_Num;
		var ruleId = _vm.SelectedChecklistItem?.RuleData?.RuleId ?? "";

		// A null Vuln_Num is matched as an empty string. With no trailing digits, the alert below
		// shows and the method stops.
		var match = Regex.Match(vuln ?? "", @"(\d+)$");
		if (!match.Success)
		{
			await DisplayAlert("Invalid Vuln ID", "Could not extract rule number from Vuln_Num.", "OK");
			return;
		}
		// A successful match means vuln is non-null. The prefix is everything before the trailing
		// digits, and a 9 goes in front of those digits: "V-1234" becomes prefix "V-" and then
		// "V-91234".
		var prefix = (vuln ?? "").Substring(0, vuln!.Length - match.Groups[1].Value.Length);
		var newVulnNum = $"{prefix}9{match.Groups[1].Value}";

		// A custom rule whose VulnNum equals the derived number, ignoring case, switches the page
		// to edit mode and supplies its field values.
		var existingCr = _targetsVm.CustomRules.FirstOrDefault(cr =>
			string.Equals(cr.VulnNum, newVulnNum, StringComparison.OrdinalIgnoreCase));

		await LoadRefAsync();
		var options = _targetsVm.AvailableStigs
			.Select(s => s.DisplayName)
			.ToList();

		// Pre-select the STIG containing this vuln, or fall back to last-used index
		int selectedIndex = 0;
		// Only the first two characters decide the branch. "V-1234" gives "V-", which is neither
		// "V1" nor "VF", so the index stays 0.
		var vulnPrefix = vuln is { Length: >= 2 } v ? v[..2] : "";
		var isCat1 = vulnPrefix.Equals("V1", StringComparison.OrdinalIgnoreCase);
		var isKdf = vulnPrefix.Equals("VF", StringComparison.OrdinalIgnoreCase);

		var matchIdx = -1;
		// For each STIG, in order, up to two reference keys are tried, and the first STIG with a
		// hit wins. The second key is tried only when NvdVersion has exactly one dot: "2.5" makes
		// it end in "_Rule-V2R5".
		if (isCat1 && _referenceService.IsLoaded)
		{
			// Walk assigned STIGs and find one whose STIGRef exists in the reference
			for (int si = 0; si < _targetsVm.AvailableStigs.Count; si++)
			{
				var stig = _targetsVm.AvailableStigs[si];
				var nvdKey = $"{stig.NvdRelease}-{stig.NvdVersion}";
				var noKey = _referenceService.GetStigReference(nvdKey, "");
				if (noKey is not null)
					{ matchIdx = si; break; }
				// Also try main STIG key format "Rel-VRel_Ver-V{n}R{m}"
				var parts = (stig.NvdVersion ?? "").Split('.');
				if (parts.Length == 2)
				{
					var mainKey = $"{stig.Release}-{stig.Version}_Rule-V{parts[0]}R{parts[1]}";
					if (_referenceService.GetStigReference(mainKey, "") is not null)
						{ matchIdx = si; break; }
				}
			}
		}

		// With no reference match, both V1 and VF numbers fall back to the first option that
		// starts with the "LastCat1Source" application resource string, ignoring case; without
		// that resource the index stays 0.
		if (matchIdx >= 0)
			selectedIndex = matchIdx;
		else if (isCat1 || isKdf)
		{
			// No match — fall back to last-used value if persisted, else 0
			var props = Application.Current?.Resources;
			if (props?.TryGetValue("LastCat1Source", out var sv) is true && sv is string lastSrc)
			{
				for (int i = 0; i < options.Count; i++)
				{
					if (options[i].StartsWith(lastSrc, StringComparison.OrdinalIgnoreCase))
						{ selectedIndex = i; break; }
				}
			}
		}

		// KDF-specific: sponsor, VulnDiscussion, suffix children
		var isKdfCategory = isKdf;

		// KDF numbers start with severity "medium" and the initial sponsor; all others start with
		// both empty.
		var editorVm = new CustomRuleEditorViewModel(_referenceService)
		{
			VulnNum = newVulnNum,
			RuleId = ruleId,
			SelectedStigIndex = selectedIndex,
			Severity = isKdfCategory ? "medium" : "",
			IsKdf = isKdfCategory,
			Sponsor = isKdfCategory ? CustomRuleEditorViewModel.InitialSponsor : "",
		};
		// Options are filled after the initializer, so SelectedStigIndex is already set when
		// PopulateStigOptions runs.
		editorVm.PopulateStigOptions(_targetsVm?.AvailableStigs, options);

		// An existing rule replaces the defaults above for these five fields, while VulnNum,
		// RuleId and the STIG index stay derived.
		if (existingCr is not null)
		{
			editorVm.IaControls = existingCr.IaControls;
			editorVm.Severity = existingCr.Severity;
			editorVm.VulnDiscussion = existingCr.VulnDiscussion;
			editorVm.CheckText = existingCr.CheckText;
			editorVm.FixText = existingCr.FixText;
		}

		var page = new CustomRuleEditorPage(_vm, editorVm, _targetsVm);
		page.Title = existingCr is not null ? "Edit Custom Rule" : "Create Custom Rule";
		await Navigation.PushAsync(page);
	}

	/// <summary>
	/// Collapsing sets the column width to 0 and hides the panel; expanding restores a fixed width
	/// of 300.
	/// </summary>
	private void OnDescriptionsCollapseClicked(object sender, EventArgs e)
	{
		_descriptionsCollapsed = !_descriptionsCollapsed;
		if (_descriptionsCollapsed)
		{
			DescriptionsColumn.Width = 0;
			DescriptionsPanel.IsVisible = false;
			DescriptionsCollapseBtn.Text = "⇥";
		}
		else
		{
			DescriptionsColumn.Width = 300;
			DescriptionsPanel.IsVisible = true;
			DescriptionsCollapseBtn.Text = "⇤";
		}
	}

	private void ApplyHighlight(string html)
	{
		// The WebView is taken from the fourth tab by index, so reordering the tabs breaks this
		// cast.
		var webView = (Microsoft.Maui.Controls.WebView)ReferenceTabs.TabItems[3].Content;
		// The source is set to a blank page before the new HTML, so each call replaces the page
		// that was showing.
		webView.Source = "about:blank";
		webView.Source = new HtmlWebViewSource { Html = html };
	}

	private void UpdateSearchResults(System.Text.StringBuilder sb, string entryName, string currentVersion, string currentRelease, string previousVersion, string previousRelease, int stigIndex)
	{
		// Adds one line to the shared builder and then rewrites the whole editor text. With N
		// matches the editor is rewritten N times, and the Entry labels end up showing the last
		// match.
		sb.Append($"><span style=\"color:#0000ff;font-weight:bold\">✔ MATCH:</span> {entryName}\n");
			SearchResultsEditor.Text = sb.ToString().TrimEnd();
			SearchResultsEditor.IsVisible = true;

			// Update Entry metadata
			var stig = _targetsVm?.AvailableStigs.ElementAtOrDefault(stigIndex);
			var stigDisplay = stig?.DisplayName ?? "";
			EntryCurrentVersionLabel.Text = string.IsNullOrWhiteSpace(currentVersion) ? "" : currentVersion;
			EntryCurrentReleaseLabel.Text = ReferenceBinding.FormatRelease(currentRelease);
			// The "Not In Previous STIG" text is shown as blank rather than as a version.
			EntryPreviousVersionLabel.Text = previousVersion == "Not In Previous STIG" ? "" : previousVersion;
			EntryPreviousReleaseLabel.Text = ReferenceBinding.FormatRelease(previousRelease);
			EntryStigLabel.Text = stigDisplay;
			EntryTitleLabel.Text = entryName;
	}

	private async void OnSearchClicked(object sender, EventArgs e)
	{
		var searchTerm = SearchEntry.Text?.Trim();
		if (string.IsNullOrWhiteSpace(searchTerm))
			return;

		await LoadRefAsync();
		// If the service is still not loaded after the load attempt, the search ends without any
		// message.
		if (!_referenceService.IsLoaded) return;

		var results = _referenceService.SearchStigSubchapters(searchTerm);

		if (results.RuleIndices.Count == 0 && results.VulIndices.Count == 0)
		{
			// The term is HTML-encoded before going into the web view. The results editor is left
			// as it was.
			ApplyHighlight($"No matches for <b>\"{System.Net.WebUtility.HtmlEncode(searchTerm)}\"</b>.");
			return;
		}

		// Rule matches are listed before VUL ID matches, and a match whose stripped title is empty
		// adds no line.
		var sb = new System.Text.StringBuilder();

		// Rule matches — clickable lockup
		foreach (var (stigIndex, subIndex, stigData, matchedKey) in results.RuleIndices)
		{
			var sub = stigData.Subchapters[subIndex];
			var entryName = ReferenceService.StripMarkdown(sub.Title.ToString()).CapLongTitle();

			if (!string.IsNullOrEmpty(entryName))
				UpdateSearchResults(sb, entryName, stigData.CurrentStigVersion, stigData.CurrentStigRelease, stigData.PreviousStigVersion, stigData.PreviousStigRelease, stigIndex);
		}

		// VUL ID matches — clickable lockup
		foreach (var (stigIndex, subIndex, stigData) in results.VulIndices)
		{
			var sub = stigData.Subchapters[subIndex];
			var entryName = ReferenceService.StripMarkdown(sub.Title.ToString()).CapLongTitle();

			if (!string.IsNullOrEmpty(entryName))
				UpdateSearchResults(sb, entryName, stigData.CurrentStigVersion, stigData.CurrentStigRelease, stigData.PreviousStigVersion, stigData.PreviousStigRelease, stigIndex);
		}
	}

	private async void OnCheckTextUndo(object sender, EventArgs e)
	{
		// Undo needs non-blank raw text. The description and record number are copied before the
		// awaits, so a selection change during them cannot redirect the save.
		if (_currentRd == null || string.IsNullOrWhiteSpace(_currentRd.CheckContentRaw)) return;
		var rd = _currentRd;
		var recordNumber = _currentRecordNumber;
		var raw = rd.CheckContentRaw;
		CheckTextEditor.Text = raw;
		// The raw text is saved as an override keyed by version, release and group ID, then queued
		// on the view model for that record.
		await _referenceService.SaveOverrideFieldAsync("checkcontent", raw,
			rd.Version, rd.Release, rd.GroupIdFull);
		await _vm.DeferUpdateRecordAsync(recordNumber, "CheckContent", raw);
		rd.CheckContent = raw;
		// Clearing the raw copy makes a second undo return at the guard above.
		rd.CheckContentRaw = "";
		// Undo leaves the cell info expanded, not collapsed as a fresh navigation does.
		SetCellInfoState(true);
	}

	private async void OnFixTextUndo(object sender, EventArgs e)
	{
		if (_currentRd == null || string.IsNullOrWhiteSpace(_currentRd.FixTextRaw)) return;
		var rd = _currentRd;
		var recordNumber = _currentRecordNumber;
		var raw = rd.FixTextRaw;
		FixTextEditor.Text = raw;
		// Mirrors the check-text undo using the "fixtext" override key and the FixText record
		// field.
		await _referenceService.SaveOverrideFieldAsync("fixtext", raw,
			rd.Version, rd.Release, rd.GroupIdFull);
		await _vm.DeferUpdateRecordAsync(recordNumber, "FixText", raw);
		rd.FixText = raw;
		rd.FixTextRaw = "";
		SetCellInfoState(true);
	}

	/// <summary>
	/// Builds the read-only STIG details card: ID, title, version/release/date
	/// wrapped side by side, and the STIG file name.
	/// </summary>
	private DataTemplate CreateStigDetailsTemplate() => new(() =>
	{
		// Each use of the template builds new controls, and every field binds by property path
		// against the item's binding context.
		var details = new VerticalStackLayout { Spacing = 6 };
		details.Children.Add(CreateDetailField("STIG ID", "StigId"));
		details.Children.Add(CreateDetailField("Title", "Title"));

		// Version and release are 60 wide and the date is 130 wide; the wrapping FlexLayout moves
		// them onto further lines when the card is narrow.
		var releaseInfo = new FlexLayout { Wrap = FlexWrap.Wrap };
		var versionField = CreateDetailField("Version", "Version", 60);
		versionField.Margin = new Thickness(0, 0, 16, 4);
		releaseInfo.Children.Add(versionField);
		var releaseField = CreateDetailField("Release", "Release", 60);
		releaseField.Margin = new Thickness(0, 0, 16, 4);
		releaseInfo.Children.Add(releaseField);
		var releaseDateField = CreateDetailField("Release Date", "ReleaseDate", 130);
		releaseDateField.Margin = new Thickness(0, 0, 0, 4);
		releaseInfo.Children.Add(releaseDateField);
		details.Children.Add(releaseInfo);

		details.Children.Add(CreateDetailField("STIG Filename", "StigFilename"));
		return details;
	});

	private VerticalStackLayout CreateDetailField(string caption, string path, double editorWidth = -1)
	{
		var field = new VerticalStackLayout { Spacing = 2 };

		var label = new Label { Text = caption };
		label.Style = FindDetailStyle("DetailCaption");
		field.Children.Add(label);

		var editor = new RadEditor();
		editor.SetBinding(RadInputView.TextProperty, new Binding(path));
		// The default of -1 leaves the editor's width request unset.
		if (editorWidth >= 0)
			editor.WidthRequest = editorWidth;
		// The style is set through RadCompositeContentView.StyleProperty; a key found in neither
		// dictionary gives a null style.
		editor.SetValue(RadCompositeContentView.StyleProperty, FindDetailStyle("DetailReadOnlyEditor"));
		field.Children.Add(editor);

		return field;
	}

	private Style? FindDetailStyle(string key)
	{
		// Page resources are checked first, then application resources; null comes back when
		// neither holds a Style under the key.
		if (Resources.TryGetValue(key, out var pageValue) && pageValue is Style pageStyle)
			return pageStyle;
		return Application.Current?.Resources.TryGetValue(key, out var appValue) is true ? appValue as Style : null;
	}
}
