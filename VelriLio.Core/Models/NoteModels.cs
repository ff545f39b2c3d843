/*
 * Holds the data for a notes document. A versioned container holds benchmark details and lists of
 * note entries grouped by ID.
 */
using System;
using System.Collections.Generic;

namespace VelriLio.Core.Models
{
    public sealed class NotesFileDocument
    {
        public int Version { get; set; } = 1;
        public NotesStigInfo Stig { get; set; } = new();
        /// <summary>
        /// The default dictionary compares keys with OrdinalIgnoreCase, so "ABC" and "abc" share
        /// one list. A dictionary assigned through the setter keeps its own comparer.
        /// </summary>
        public Dictionary<string, List<NoteEntry>> NotesByStigId { get; set; } = new(StringComparer.OrdinalIgnoreCase);
    }

    public sealed class NotesStigInfo
    {
        public string BenchmarkId { get; set; } = string.Empty;
        public string Title { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
    }

    public sealed class NoteEntry
    {
        /// <summary>
        /// Each new entry gets a fresh GUID string unless the caller overwrites it.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString();

        public string? Author { get; set; }

        /// <summary>
        /// Created and Modified default to the local time at construction, read separately.
        /// </summary>
        public DateTime Created { get; set; } = DateTime.Now;

        public DateTime Modified { get; set; } = DateTime.Now;

        public string? Title { get; set; }

        public string Text { get; set; } = string.Empty;


    }
}
