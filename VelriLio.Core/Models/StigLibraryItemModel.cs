/*
 * Holds the data for a library of STIG benchmarks. The observable item holds identity, file
 * location, version and release, import and release dates, update info and selection state. A
 * separate plain summary class keeps only string fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace VelriLio.Core.Models
{
    public partial class STIGLibraryItemModel : ObservableObject , ISelectableItem
    {
        
        /// <summary>
        /// Raises PropertyChanged only when the new value differs. The other auto-properties raise
        /// no notification, so bound views won't refresh when they change.
        /// </summary>
        public string Id { get => _id; set => SetProperty(ref _id, value); }

        public string STIGId { get; set; } = string.Empty;

        public string Title { get; set; } = string.Empty;

        public string Filename { get; set; } = string.Empty;

        public string Version { get; set; } = string.Empty;
        public string Release { get; set; } = string.Empty;

        public string STIGReleaseInfo { get; set; } = string.Empty;

        public string FilePath { get; set; } = string.Empty;

        public bool Remove { get; set; }

        public bool Create { get; set; }

        public string BenchmarkId { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public DateTime Date { get; set; }


        public bool AutoCreate { get; set; }
        public DateTime ImportedDate { get; set; } = DateTime.Now;
        public DateTime STIGReleaseDate { get; set; }

        public bool HasUpdate { get; set; } = false;
        public string LatestVersion { get; set; } = string.Empty;
        public string LatestRelease { get; set; } = string.Empty;

        /// <summary>
        /// Recomputed on each read, e.g. Version "2" and Release "5" give "V2R5". Changes to either
        /// part raise no notification for this property.
        /// </summary>
        public string DisplayVersion => "V" + Version + "R" + Release;

        /// <summary>
        /// An unset Date formats as "0001-01-01".
        /// </summary>
        public string DisplayDate => Date.ToString("yyyy-MM-dd");

        /// <summary>
        /// The month abbreviation comes from the current culture.
        /// </summary>
        public string STIGReleaseDateDisplay => STIGReleaseDate.ToString("dd MMM yyyy");

        /// <summary>
        /// Generates an IsSelected property that raises PropertyChanged.
        /// </summary>
        [ObservableProperty]
        private bool isSelected;

        /// <summary>
        /// The field initializer gives each instance its own GUID before any constructor code runs.
        /// </summary>
        private string _id = Guid.NewGuid().ToString();

    }

    /// <summary>
    /// Plain summary whose fields are all strings, including ReleaseDate, defaulting to empty.
    /// </summary>
    public class StigSummary
    {
        public string StigId { get; set; } = "";
        public string Title { get; set; } = "";
        public string Version { get; set; } = "";
        public string Release { get; set; } = "";
        public string ReleaseDate { get; set; } = "";

        public string StigFilename { get; set; } = "";
    }
}
