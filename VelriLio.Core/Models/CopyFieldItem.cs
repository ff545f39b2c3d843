/*
 * Bindable row for one field that can be toggled into or out of a copy. Only IsIncluded raises
 * PropertyChanged, and only on an actual change, so edits to FieldName or DisplayName after
 * binding are not announced.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace VelriLio.Core.Models
{
    public class CopyFieldItem : INotifyPropertyChanged
    {
        public string FieldName { get; set; } = string.Empty;
        public string DisplayName { get; set; } = string.Empty;
        
        private bool _isIncluded;
        public bool IsIncluded
        {
            get => _isIncluded;
            set
            {
                if (_isIncluded != value)
                {
                    _isIncluded = value;
                    OnPropertyChanged(nameof(IsIncluded));
                }
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling member's name when none is passed; the setter
        /// passes nameof explicitly anyway.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
