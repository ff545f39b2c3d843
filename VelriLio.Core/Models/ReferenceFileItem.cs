/*
 * Observable row describing a loaded reference file: its name, path, type, load time, status,
 * record count and optional table data.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace VelriLio.Core.Models
{
    public partial class ReferenceFileItem : ObservableObject
    {


        /// <summary>
        /// Each [ObservableProperty] field generates a public property that raises PropertyChanged,
        /// which requires the class to be partial.
        /// </summary>
        [ObservableProperty]
        private bool isSelected;

        [ObservableProperty]
        private string fileName = string.Empty;

        [ObservableProperty]
        private string filePath = string.Empty;

        [ObservableProperty]
        private string fileType = string.Empty;

        [ObservableProperty]
        private DateTime loadedDate;

        [ObservableProperty]
        private string status = string.Empty;

        /// <summary>
        /// Stored separately from DataTable and never computed from it.
        /// </summary>
        [ObservableProperty]
        private int recordCount;

        [ObservableProperty]
        private System.Data.DataTable? dataTable;


    }
}
