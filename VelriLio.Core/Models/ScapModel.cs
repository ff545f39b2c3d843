/*
 * Holds the data for one SCAP scan: the scanned host, the benchmark's descriptive data and the
 * per-rule results. Every property is init-only, so values are set in object initializers and
 * fixed afterwards. Strings default to empty rather than null, so consumers can read them without
 * null checks.
 */
using System;
using System.Collections.Generic;

namespace VelriLio.Core.Models
{
    public sealed class ScapHost
    {
        public string Hostname { get; init; } = string.Empty;
        public string IpAddress { get; init; } = string.Empty;
        public string MacAddress { get; init; } = string.Empty;
        public string Fqdn { get; init; } = string.Empty;
    }

    public sealed class ScapResult
    {
        public string RuleID { get; init; } = string.Empty;
        public string StigId { get; init; } = string.Empty;
        public string Status { get; init; } = string.Empty;
        public string FindingDetail { get; init; } = string.Empty;
        public string Comment { get; init; } = string.Empty; 
        public string ToolResult { get; init; } = string.Empty;
    }

    public sealed class ScapSTIGdata
    {
        public string Title { get; init; } = string.Empty;
        public string Release { get; init; } = string.Empty;
        /// <summary>
        /// The default DateTime.MinValue sorts earlier than any real release date.
        /// </summary>
        public DateTime ReleaseDate { get; init; } = DateTime.MinValue;
        public string Id { get; init; } = string.Empty;
    }

    public sealed class ScapScan
    {
        public ScapHost Host { get; init; } = new();

        public ScapSTIGdata StigData { get; init; } = new();

        /// <summary>
        /// The default is the shared empty array, so an unset scan iterates as zero results.
        /// </summary>
        public IReadOnlyList<ScapResult> Results { get; init; } = Array.Empty<ScapResult>();   
    }
}
