/*
 * Loads a SCAP XML results file into an XDocument and builds a ScapScan from three separate passes
 * over it: host identity facts, per-rule results, and benchmark metadata. Each reader only reads
 * the shared XDocument, so their order does not matter. When elements are missing, each falls back
 * to empty strings, "Unknown", "0" or a fixed default date instead of throwing. getStatus turns
 * rule outcomes into checklist status words, and releaseDate pulls the benchmark date out of the
 * release text; both are public and static.
 */
using VelriLio.Core.Helpers;
using VelriLio.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.IO;
using System.Text.RegularExpressions;


namespace VelriLio.Core.Services
{
    /// <summary>
    /// Reads a SCAP XML file (XCCDF/ARF style) and maps it into our core model types.
    /// </summary>
    public sealed class ScapXmlReader : IScapReader
    {
        /// <summary>
        /// The path is validated before any I/O, and cancellation is checked before and at the
        /// start of loading but not afterwards, so the three read passes always run to completion.
        /// </summary>
        public async Task<ScapScan> ReadAsync(string scapXmlFilePath, CancellationToken cancellationToken = default)
        {
            if (string.IsNullOrWhiteSpace(scapXmlFilePath))
                throw new ArgumentException("SCAP file path is required.", nameof(scapXmlFilePath));

            if (!File.Exists(scapXmlFilePath))
                throw new FileNotFoundException("SCAP XML file not found.", scapXmlFilePath);

            cancellationToken.ThrowIfCancellationRequested();

            // Load up our XDoc
            var xdoc = await LoadXDocumentAsync(scapXmlFilePath, cancellationToken);

            var host = ReadHost(xdoc);
            var results = ReadResults(xdoc);
            var stigData = ReadSTIGdata(xdoc);

            return new ScapScan
            {
                Host = host,
                Results = results,
                StigData = stigData,
            };
        }

        /// <summary>
        /// Unwraps the helper's result object. A captured exception is rethrown as a general
        /// Exception with the original kept as InnerException, and a null document is also treated
        /// as a failure, so callers always receive a non-null XDocument.
        /// </summary>
        private static async Task<XDocument> LoadXDocumentAsync(string filePath, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // The cancellation token is not passed to this call, so a load that has started cannot
            // be cancelled through it.
            var result = await XMLfunctions.loadXDOC(filePath);
            if (result.Exception != null)
                throw new Exception($"Error loading SCAP XML: {result.Exception.Message}", result.Exception);
            if (result.XDocument == null)
                throw new Exception("Error loading SCAP XML: XDocument is null.");

            return result.XDocument;
        }

        private static ScapHost ReadHost(XDocument xdoc)
        {
            //Set up our namespaces
            var ns = "http://checklists.nist.gov/xccdf/1.2";

            var xnsTestresult = XName.Get("TestResult", ns);
            var xnsTargetFacts = XName.Get("target-facts", ns);
            // The host name lookup below scans the facts of every TestResult, while the FQDN, IPv4
            // and MAC lookups use only the first TestResult's target-facts.
            var xnsFact = XName.Get("fact", ns);

            //Get the hostname
            var hostname = xdoc.Root?.Elements(xnsTestresult)
                           ?.Elements(xnsTargetFacts)
                           ?.Elements(xnsFact)
                           ?.FirstOrDefault(i => i.Attribute("name")?.Value == "urn:scap:fact:asset:identifier:host_name")?.Value;

            //Get the fqdn - empty if not present
            var fqdn = xdoc.Root?.Element(xnsTestresult)
                ?.Element(xnsTargetFacts)
                ?.Elements(xnsFact)
                ?.FirstOrDefault(i => i.Attribute("name")?.Value == "urn:scap:fact:asset:identifier:fqdn")?.Value;
            // A missing FQDN fact becomes an empty string; when it is present, the same lookup
            // runs again and yields the same value.
            if (fqdn != null)
            {
                fqdn = xdoc.Root?.Element(xnsTestresult)
                    ?.Element(xnsTargetFacts)
                    ?.Elements(xnsFact)
                    ?.FirstOrDefault(i => i.Attribute("name")?.Value == "urn:scap:fact:asset:identifier:fqdn")?.Value;
            }
            else
            {
                fqdn = "";
            }

            //Get all existing IP addresses
            var ipaddresses = xdoc.Root?.Element(xnsTestresult)
                ?.Element(xnsTargetFacts)
                ?.Elements(xnsFact)
                ?.Where(i => i.Attribute("name")?.Value == "urn:scap:fact:asset:identifier:ipv4")
                .Select(n => n.Value)
                .ToArray();

            //Get all existing MAC addresses
            var macaddresses = xdoc.Root?.Element(xnsTestresult)
                ?.Element(xnsTargetFacts)
                ?.Elements(xnsFact)
                ?.Where(i => i.Attribute("name")?.Value == "urn:scap:fact:asset:identifier:mac")
                .Select(n => n.Value)
                .ToArray();

            // Empty fact values are dropped before joining. For example, two filled IPv4 facts and
            // one empty one give "first; second", and no facts at all give an empty string.
            var ipadd = string.Join("; ", (ipaddresses ?? Array.Empty<string>()).Where(w => w != "")).Trim();
            var macadd = string.Join("; ", (macaddresses ?? Array.Empty<string>()).Where(w => w != "")).Trim();

            // The host is filled only when a host_name fact exists; otherwise every ScapHost
            // property keeps its default, even if FQDN or address facts were found.
            if (hostname != null)
            {
                var host = new ScapHost
                {
                    Hostname = hostname,
                    Fqdn = fqdn ?? "",
                    IpAddress = ipadd ?? "",
                    MacAddress = macadd ?? ""
                };
                return host;
            }
            else
            {
                var host = new ScapHost { };
                return host;
            }
        }

        /// <summary>
        /// Produces one ScapResult per rule-result under the first TestResult, in document order; a
        /// missing TestResult or one with no rule-results yields an empty list.
        /// </summary>
        private static IReadOnlyList<ScapResult> ReadResults(XDocument xdoc)
        {
            var ns = "http://checklists.nist.gov/xccdf/1.2";
            var xnsTestresult = XName.Get("TestResult", ns);
            var xnsRuleresult = XName.Get("rule-result", ns);
            var xnsMessage = XName.Get("message", ns);
            var xnsResult = XName.Get("result", ns);

            // Setup test results
            var testResult = xdoc.Root?.Element(xnsTestresult);
            // test-system and end-time are read once from the TestResult and repeated in every
            // result's ToolResult.
            var testSystem = testResult?.Attribute("test-system")?.Value ?? string.Empty;
            var endTime = testResult?.Attribute("end-time")?.Value ?? string.Empty;

            // Iterate over test results
            var rules = testResult?.Elements(xnsRuleresult);
            if (rules == null)
            {
                return Array.Empty<ScapResult>();
            }
            var results = new List<ScapResult>();

            foreach (var result in rules)
            {
                var version = result.Attribute("version")?.Value ?? string.Empty;
                // The prefix check is case-insensitive. For example,
                // "xccdf_mil.disa.stig_rule_SV-100r2_rule" becomes "SV-100r2_rule", ids without
                // the prefix are kept whole, and the rule-result's version attribute becomes
                // StigId.
                var idref = result.Attribute("idref")?.Value ?? string.Empty;

                // Strip xccdf_mil.disa.stig_rule_ prefix from idref to extract RuleID
                var ruleId = idref.StartsWith("xccdf_mil.disa.stig_rule_", StringComparison.OrdinalIgnoreCase)
                    ? idref.Substring("xccdf_mil.disa.stig_rule_".Length)
                    : idref;

                var outcome = result.Element(xnsResult)?.Value ?? string.Empty;
                var status = getStatus(outcome);
                var message = result.Element(xnsMessage)?.Value ?? string.Empty;

                var toolResult = string.Empty;
                // ToolResult stays empty only when tool, time and outcome are all empty. Otherwise
                // missing parts leave blank slots: an outcome of "pass" alone gives "Tool:  |
                // Time:  | Result: pass", because Trim only touches the ends.
                if (!string.IsNullOrEmpty(testSystem) || !string.IsNullOrEmpty(endTime) || !string.IsNullOrEmpty(outcome))
                {
                    toolResult = $"Tool: {testSystem} | Time: {endTime} | Result: {outcome}".Trim();
                }

                results.Add(new ScapResult
                {
                    RuleID = ruleId,
                    StigId = version,
                    Status = status,
                    FindingDetail = message,
                    Comment = string.Empty,
                    ToolResult = toolResult
                });
            }

            return results;
        }

        /// <summary>
        /// Maps XCCDF result words to checklist statuses using case-sensitive comparison. pass,
        /// fail and notapplicable each get their own status, while error and any other or empty
        /// value become Not Reviewed.
        /// </summary>
        public static string getStatus(string status)
        {
            if (status == "pass")
            {
                return "Not A Finding";
            }
            else if (status == "fail")
            {
                return "Open";
            }
            else if (status == "notapplicable")
            {
                return "Not Applicable";
            }
            else if (status == "error")
            {
                return "Not Reviewed";
            }
            return "Not Reviewed";
        }

        /// <summary>
        /// Reads benchmark metadata from direct children of the root: its title, its first
        /// plain-text element as the release text, and the identifier under the first Group's first
        /// Rule's first reference as the STIG id.
        /// </summary>
        private static ScapSTIGdata ReadSTIGdata(XDocument xdoc)
        {
            //Set up our namespaces
            var ns = "http://checklists.nist.gov/xccdf/1.2";
            var ns2 = "http://purl.org/dc/elements/1.1/";

            var xnsTitle = XName.Get("title", ns);
            var xnsGroup = XName.Get("Group", ns);
            var xnsRule = XName.Get("Rule", ns);
            var xnsReference = XName.Get("reference", ns);
            var xnsPlain = XName.Get("plain-text", ns);
            // identifier is looked up in the Dublin Core elements namespace, not the XCCDF one.
            var xnsidentifier = XName.Get("identifier", ns2);

            //Get the title
            var title = xdoc.Root?.Element(xnsTitle)?.Value;

            //Get release info
            var releaseinfo = xdoc.Root?.Element(xnsPlain)?.Value;
            // releaseDate returns the fixed default date, rather than null, when the release text
            // is missing or has no parsable benchmark date.
            var releasedate = releaseDate(releaseinfo);

            //Get the STIG ID from the first rule
            var stigid = xdoc.Root?.Element(xnsGroup)?.Element(xnsRule)?.Element(xnsReference)?.Element(xnsidentifier) == null ? "0" : xdoc.Root?.Element(xnsGroup)?.Element(xnsRule)?.Element(xnsReference)?.Element(xnsidentifier)?.Value;

            // The identifier chain is walked twice: a missing identifier gives "0", otherwise its
            // text is used. A missing title or release text becomes "Unknown".
            if (stigid != null)
            {
                var stigdata = new ScapSTIGdata
                {
                    Title = title ?? "Unknown",
                    Release = releaseinfo ?? "Unknown",
                    ReleaseDate = releasedate ?? new DateTime(1900, 1, 1),
                    Id = stigid ?? "0",
                };
                return stigdata;
            }
            else
            {
                var stigdata = new ScapSTIGdata { };
                return stigdata;
            }
        }

        /// <summary>
        /// Looks for "Benchmark Date: " followed by a one- or two-digit day, a three-letter word
        /// and a four-digit year, and parses the first match with DateTime.TryParse under the
        /// current culture, keeping only the date part. Null input, no match and a failed parse all
        /// return the same fixed default date, so the nullable result is never null.
        /// </summary>
        public static DateTime? releaseDate(string releaseinfo)
        {
            //Return a default date if release info is null
            if (releaseinfo == null)
            {
                return new DateTime(1900, 1, 1);
            }

            //Extract Benchmark date from release info and convert to proper format
            var match = Regex.Match(releaseinfo, @"Benchmark Date: (\d{1,2} \w{3} \d{4})");
            if (match.Success && DateTime.TryParse(match.Groups[1].Value, out var date))
            {
                return date.Date;
            }
            //Return a default date if no match
            return new DateTime(1900, 1, 1);
        }

    }
}
