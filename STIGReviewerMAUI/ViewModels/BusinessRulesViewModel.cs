/*
 * Exposes business-rule settings to the UI as bindable properties that read and write through to
 * ISettingsService, so the service holds the values and the view model keeps no copy except the
 * classification list. Each boolean setter saves the value, raises PropertyChanged, then sends a
 * BusinessRulesChangedMessage naming the property so other receivers can react. Classification
 * values sit in a local ObservableCollection filled from the service at construction, and the add
 * and remove commands edit it and then write a new list back. eMASSURL and DefaultCCI change
 * without any message, and DefaultCCI is kept in MAUI Preferences rather than the service.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using VelriLio.Core.Messages;
using VelriLio.Core.Services;
using System.Collections.ObjectModel;

namespace STIGreviewerMAUI.ViewModels;

public partial class BusinessRulesViewModel : BaseViewModel
{
    private readonly ISettingsService _settingsService;
    /// <summary>
    /// Gives the UI add/remove notifications; the service only gets a new list when a command
    /// assigns one after editing this collection.
    /// </summary>
    private readonly ObservableCollection<string> _classificationValues;
    private string _newClassificationValue = string.Empty;

    public BusinessRulesViewModel(ISettingsService settingsService)
    {
        _settingsService = settingsService;
        Title = "Business Rules";

        // Copied once here, so later changes to the service's list made elsewhere do not appear in
        // this collection.
        _classificationValues = new ObservableCollection<string>(_settingsService.ClassificationValues);
    }

    public ObservableCollection<string> ClassificationValues => _classificationValues;

    public string NewClassificationValue
    {
        get => _newClassificationValue;
        set
        {
            _newClassificationValue = value;
            OnPropertyChanged();
        }
    }

    [RelayCommand]
    private void AddClassificationValue()
    {
        var value = NewClassificationValue?.Trim();
        // Blank input and case-insensitive duplicates are ignored: with "Secret" present, " secret
        // " trims to "secret", matches, and the typed text stays in the box.
        if (string.IsNullOrEmpty(value) || _classificationValues.Contains(value, StringComparer.OrdinalIgnoreCase))
            return;

        _classificationValues.Add(value);
        // The whole list is reassigned, so the service sees the property set rather than an edit
        // to a list it already holds.
        _settingsService.ClassificationValues = _classificationValues.ToList();
        NewClassificationValue = string.Empty;

        // Sent after saving so receivers that read the service already see the new list.
        WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(ClassificationValues)));
    }

    [RelayCommand]
    private void RemoveClassificationValue(string value)
    {
        // Remove uses default case-sensitive equality, unlike the add check; when the value is not
        // found nothing is saved or sent.
        if (_classificationValues.Remove(value))
        {
            _settingsService.ClassificationValues = _classificationValues.ToList();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(ClassificationValues)));
        }
    }

    /// <summary>
    /// The getter reads the service on every call; the setter saves, notifies bindings, then
    /// messages receivers, and the flags below repeat this order.
    /// </summary>
    public bool RequireCompletedFindingDetailsInPercentComplete
    {
        get => _settingsService.RequireCompletedFindingDetailsInPercentComplete;
        set
        {
            _settingsService.RequireCompletedFindingDetailsInPercentComplete = value;
            OnPropertyChanged();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(RequireCompletedFindingDetailsInPercentComplete)));
        }
    }

    public bool RequireHostnameInHostInfo
    {
        get => _settingsService.RequireHostnameInHostInfo;
        set
        {
            _settingsService.RequireHostnameInHostInfo = value;
            OnPropertyChanged();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(RequireHostnameInHostInfo)));
        }
    }

    public bool RequireIPAddressInHostInfo
    {
        get => _settingsService.RequireIPAddressInHostInfo;
        set
        {
            _settingsService.RequireIPAddressInHostInfo = value;
            OnPropertyChanged();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(RequireIPAddressInHostInfo)));
        }
    }

    public bool RequireMACAddressInHostInfo
    {
        get => _settingsService.RequireMACAddressInHostInfo;
        set
        {
            _settingsService.RequireMACAddressInHostInfo = value;
            OnPropertyChanged();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(RequireMACAddressInHostInfo)));
        }
    }

    public bool RequireFQDNInHostInfo
    {
        get => _settingsService.RequireFQDNInHostInfo;
        set
        {
            _settingsService.RequireFQDNInHostInfo = value;
            OnPropertyChanged();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(RequireFQDNInHostInfo)));
        }
    }

    public bool EnsureHostnameInFilename
    {
        get => _settingsService.EnsureHostnameInFilename;
        set
        {
            _settingsService.EnsureHostnameInFilename = value;
            OnPropertyChanged();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(EnsureHostnameInFilename)));
        }
    }

    public bool UseSeverityOverride
    {
        get => _settingsService.UseSeverityOverride;
        set
        {
            _settingsService.UseSeverityOverride = value;
            OnPropertyChanged();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(UseSeverityOverride)));
        }
    }

    public bool ReportSeverityOverrideAsIssue
    {
        get => _settingsService.ReportSeverityOverrideAsIssue;
        set
        {
            _settingsService.ReportSeverityOverrideAsIssue = value;
            OnPropertyChanged();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(ReportSeverityOverrideAsIssue)));
        }
    }

    public bool ShowResultClassification
    {
        get => _settingsService.ShowResultClassification;
        set
        {
            _settingsService.ShowResultClassification = value;
            OnPropertyChanged();
            WeakReferenceMessenger.Default.Send(new BusinessRulesChangedMessage(nameof(ShowResultClassification)));
        }
    }

    /// <summary>
    /// Unlike the flags, changing the URL sends no BusinessRulesChangedMessage.
    /// </summary>
    public string eMASSURL
    {
        get => _settingsService.eMASSURL;
        set
        {
            _settingsService.eMASSURL = value;
            OnPropertyChanged();
        }
    }

    public string DefaultCCI
    {
        // Read from MAUI Preferences under the key "DefaultCCI", falling back to "CCI-000366" when
        // no value is stored.
        get => Preferences.Get(nameof(DefaultCCI), "CCI-000366");
        set
        {
            Preferences.Set(nameof(DefaultCCI), value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Re-raises PropertyChanged so bindings re-read values the service may have changed elsewhere;
    /// it sends no messages and does not reload ClassificationValues, whose collection instance
    /// stays the same.
    /// </summary>
    public void RefreshAllProperties()
    {
        OnPropertyChanged(nameof(RequireCompletedFindingDetailsInPercentComplete));
        OnPropertyChanged(nameof(RequireHostnameInHostInfo));
        OnPropertyChanged(nameof(RequireIPAddressInHostInfo));
        OnPropertyChanged(nameof(RequireMACAddressInHostInfo));
        OnPropertyChanged(nameof(RequireFQDNInHostInfo));
        OnPropertyChanged(nameof(EnsureHostnameInFilename));
        OnPropertyChanged(nameof(UseSeverityOverride));
        OnPropertyChanged(nameof(ReportSeverityOverrideAsIssue));
        OnPropertyChanged(nameof(ShowResultClassification));
        OnPropertyChanged(nameof(eMASSURL));
        OnPropertyChanged(nameof(DefaultCCI));
        OnPropertyChanged(nameof(ClassificationValues));
    }
}
