/*
 * Turns STIG XCCDF benchmarks into checklist files, and also parses them for callers. The parse
 * methods hand off to XccdfParser: file and ZIP failures are re-wrapped with a message, while
 * metadata errors pass through unchanged. The XML checklist path asks CreateCKL to transform one
 * or several benchmarks through its XSLT, fills the ASSET element from the host dictionary, and
 * writes a tab-indented file. The JSON checklist path lets CreateCKLB produce the file first;
 * ApplyHostInfoAsync then reopens it, patches target_data and the rule classifications, and
 * rewrites it, so that step must always come after the file exists.
 */
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;
using VelriLio.Core.Xccdf;
using VelriLio.Core.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Json.Nodes;

namespace VelriLio.Core.Services
{
    public class STIGParserService : ISTIGParserService
    {
        private readonly ControlInformationDataStore _controlInfoDataStore;
        private readonly CreateCKLB _createCKLB;
        private readonly CreateCKL _createCKL;

        public STIGParserService(ControlInformationDataStore controlInfoDataStore)
        {
            _controlInfoDataStore = controlInfoDataStore;
            // Both builders are created here rather than passed in, so every generate call on this
            // instance goes through the same two builder objects.
            _createCKLB = new CreateCKLB();
            _createCKL = new CreateCKL();
        }

        /// <summary>
        /// Parse STIG XCCDF file and extract all content
        /// </summary>
        public async Task<STIGBenchmark> ParseSTIGFileAsync(string filePath)
        {
            try
            {
                return await XccdfParser.ParseFileAsync(filePath);
            }
            catch (Exception ex)
            {
                // Only the bare file name goes into the message, and the original exception is
                // kept as InnerException for the full detail.
                throw new Exception($"Error parsing STIG file '{Path.GetFileName(filePath)}': {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Parse multiple STIG files from a ZIP archive and extract all content
        /// </summary>
        public async Task<List<STIGBenchmark>> ParseSTIGZipAsync(string zipPath)
        {
            try
            {
                return await XccdfParser.ParseZipAsync(zipPath);
            }
            catch (Exception ex)
            {
                // The ZIP path is not named in the message; the inner exception carries the
                // original cause.
                throw new Exception($"Error parsing STIG ZIP file: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Parse STIG metadata only (used for display name extraction)
        /// </summary>
        public Task<STIGBenchmark> ParseSTIGMetadataAsync(string filePath)
        {
            // Unlike the two methods above, failures here reach the caller unwrapped.
            return XccdfParser.ParseMetadataAsync(filePath);
        }

        /// <summary>
        /// Generate CKL checklist from parsed STIGs
        /// </summary>
        public async Task<bool> GenerateCKLAsync(string stigFileName, string outputPath, Dictionary<string, string>? hostInfo = null)
        {
            // The XML work is synchronous, so it is moved onto the thread pool. Any exception
            // inside, including a failed write, becomes a false result rather than a throw.
            return await Task.Run(() =>
            {
                try
                {
                    // The directory part of the argument is dropped before the transform sees the
                    // name.
                    string stigFilesOne = Path.GetFileName(stigFileName);
                    
                    // Get SECURITY CLASSIFICATION from HOST INFORMATION
                    string securityClassification = "";
                    // Falls back to an empty string when no classification is given, whereas the
                    // multi-file version falls back to UNCLASSIFIED.
                    if (hostInfo != null && hostInfo.ContainsKey("Classification"))
                    {
                        securityClassification = hostInfo["Classification"];
                    }

                    // Load the CKL XSLT
                    var cklXSLT = CreateCKL.cklXSLT();

                    // Create the CKL Document and pull in the data from the STIG
                    var xDoc = _createCKL.TransformCKLXDOC(stigFilesOne, cklXSLT, securityClassification);

                    // A null document means the transform produced nothing, and no file is
                    // written.
                    if (xDoc == null) return false;

                    if (xDoc != null)
                    {
                        // Update ASSET element with HOST INFORMATION if provided
                        if (hostInfo != null)
                        {
                            // This block only runs when hostInfo is given; without it, the ASSET
                            // the transform produced is saved as it is.
                            var stigaViewerCheckList = xDoc.Root;
                            if (stigaViewerCheckList != null)
                            {
                                var asset = stigaViewerCheckList.Element("ASSET");
                                if (asset == null)
                                {
                                    // When the transform produced no ASSET, one is created and
                                    // placed just before STIGS so that it precedes the benchmark
                                    // data. If STIGS is missing too, it becomes the root's first
                                    // child.
                                    asset = new System.Xml.Linq.XElement("ASSET");
                                    var stigs = stigaViewerCheckList.Element("STIGS");
                                    if (stigs != null)
                                        stigs.AddBeforeSelf(asset);
                                    else
                                        stigaViewerCheckList.AddFirst(asset);
                            }

                            // Update ASSET fields - overwrite defaults with user input
                            UpdateOrAddElement(asset, "ROLE", hostInfo.ContainsKey("Role") ? hostInfo["Role"] : "None");
                            UpdateOrAddElement(asset, "ASSET_TYPE", hostInfo.ContainsKey("AssetType") ? hostInfo["AssetType"] : "Computing");
                            // MARKING is filled from the same Classification key that fed the
                            // transform; the multi-file path writes no MARKING at all.
                            UpdateOrAddElement(asset, "MARKING", hostInfo.ContainsKey("Classification") ? hostInfo["Classification"] : "");
                            UpdateOrAddElement(asset, "HOST_NAME", hostInfo.ContainsKey("Hostname") ? hostInfo["Hostname"] : "");
                            UpdateOrAddElement(asset, "HOST_IP", hostInfo.ContainsKey("IPAddress") ? hostInfo["IPAddress"] : "");
                            UpdateOrAddElement(asset, "HOST_MAC", hostInfo.ContainsKey("MACAddress") ? hostInfo["MACAddress"] : "");
                            UpdateOrAddElement(asset, "HOST_FQDN", hostInfo.ContainsKey("FQDN") ? hostInfo["FQDN"] : "");
                            UpdateOrAddElement(asset, "TARGET_COMMENT", hostInfo.ContainsKey("TargetComment") ? hostInfo["TargetComment"] : "");
                            UpdateOrAddElement(asset, "TECH_AREA", hostInfo.ContainsKey("TechnologyArea") ? hostInfo["TechnologyArea"] : "");
                            
                            // Update WEB_OR_DATABASE fields only if checkbox is checked
                            if (hostInfo.ContainsKey("IsWebOrDatabase") && bool.TryParse(hostInfo["IsWebOrDatabase"], out bool isW) && isW)
                            {
                                // bool.TryParse ignores case and surrounding whitespace, so "True"
                                // or " true " enables these three fields. A value such as "yes",
                                // or a missing key, leaves whatever the transform produced.
                                UpdateOrAddElement(asset, "WEB_OR_DATABASE", "true");
                                UpdateOrAddElement(asset, "WEB_DB_SITE", hostInfo.ContainsKey("WebDBSite") ? hostInfo["WebDBSite"] : "");
                                UpdateOrAddElement(asset, "WEB_DB_INSTANCE", hostInfo.ContainsKey("WebDBInstance") ? hostInfo["WebDBInstance"] : "");
                            }
                        }
                    }

                        // Save to XML file indented with tabs
                        var writerSettings = new System.Xml.XmlWriterSettings
                        {
                            Indent = true,
                            IndentChars = "\t",
                            Encoding = new System.Text.UTF8Encoding(false), // UTF-8 without BOM
                            NewLineChars = "\r\n",
                            NewLineHandling = System.Xml.NewLineHandling.Replace
                        };
                        // Output uses tab indentation, CRLF line breaks (applied to line breaks
                        // inside text as well, through Replace) and UTF-8 without a byte order
                        // mark. Any existing file at outputPath is overwritten, and the using
                        // block closes the file before true is returned.
                        using (var writer = System.Xml.XmlWriter.Create(outputPath, writerSettings))
                        {
                            xDoc.Save(writer);
                        }
                        return true;
                    }

                    return false;
                }
                catch (Exception)
                {
                    // Errors in generation should be reported by caller
                    return false;
                }
            });
        }

        /// <summary>
        /// Generate CKL file combining multiple STIG rule results
        /// </summary>
        public async Task<bool> GenerateCKLMultipleAsync(List<string> stigFileNames, string outputPath, Dictionary<string, string>? hostInfo = null)
        {
            // No step here awaits, so the transform and the write both run on the caller's thread
            // before the task is handed back.
            try
            {
                // Get filenames without path
                var stigFilesOnly = stigFileNames.Select(f => Path.GetFileName(f)).ToList();
                
                // Get SECURITY CLASSIFICATION from HOST INFORMATION
                string securityClassification = "UNCLASSIFIED";
                if (hostInfo != null && hostInfo.ContainsKey("Classification"))
                {
                    securityClassification = hostInfo["Classification"];
                }

                // Load the CKL XSLT
                var cklXSLT = CreateCKL.cklXSLT();

                // Create the CKL Document with multiple STIGs
                var xDoc = _createCKL.TransformMultipleCKLXDOC(stigFilesOnly, cklXSLT, securityClassification);

                // A null result ends the call with false before any file is touched.
                if (xDoc == null) return false;

                // Update ASSET element with HOST INFORMATION if provided
                if (hostInfo != null)
                {
                    var stigaViewerCheckList = xDoc.Root;
                    if (stigaViewerCheckList != null)
                    {
                        // ASSET is found or created exactly as in GenerateCKLAsync: it goes before
                        // STIGS, or first under the root.
                        var asset = stigaViewerCheckList.Element("ASSET");
                        if (asset == null)
                        {
                            asset = new System.Xml.Linq.XElement("ASSET");
                            var stigs = stigaViewerCheckList.Element("STIGS");
                            if (stigs != null)
                                stigs.AddBeforeSelf(asset);
                            else
                                stigaViewerCheckList.AddFirst(asset);
                        }

                        // Update ASSET fields - overwrite defaults with user input
                        UpdateOrAddElement(asset, "ROLE", hostInfo.GetValueOrDefault("Role", "None"));
                        // GetValueOrDefault gives the same fallbacks as the ContainsKey checks in
                        // the single-file path: None for ROLE, Computing for ASSET_TYPE, and empty
                        // for the rest.
                        UpdateOrAddElement(asset, "ASSET_TYPE", hostInfo.GetValueOrDefault("AssetType", "Computing"));
                        UpdateOrAddElement(asset, "HOST_NAME", hostInfo.GetValueOrDefault("Hostname", ""));
                        UpdateOrAddElement(asset, "HOST_IP", hostInfo.GetValueOrDefault("IPAddress", ""));
                        UpdateOrAddElement(asset, "HOST_MAC", hostInfo.GetValueOrDefault("MACAddress", ""));
                        UpdateOrAddElement(asset, "HOST_FQDN", hostInfo.GetValueOrDefault("FQDN", ""));
                        UpdateOrAddElement(asset, "TARGET_COMMENT", hostInfo.GetValueOrDefault("TargetComment", ""));
                        UpdateOrAddElement(asset, "TECH_AREA", hostInfo.GetValueOrDefault("TechnologyArea", ""));
                        
                        // Update WEB_OR_DATABASE fields only if checkbox is checked
                        if (hostInfo.TryGetValue("IsWebOrDatabase", out var wVal) && bool.TryParse(wVal, out bool isW) && isW)
                        {
                            // For example, "TRUE" parses and writes these fields, while an
                            // unparseable or absent value leaves them as the transform produced
                            // them.
                            UpdateOrAddElement(asset, "WEB_OR_DATABASE", "true");
                            UpdateOrAddElement(asset, "WEB_DB_SITE", hostInfo.GetValueOrDefault("WebDBSite", ""));
                            UpdateOrAddElement(asset, "WEB_DB_INSTANCE", hostInfo.GetValueOrDefault("WebDBInstance", ""));
                        }
                    }
                }

                // Save to file
                var writerSettings = new System.Xml.XmlWriterSettings
                {
                    Indent = true,
                    IndentChars = "\t",
                    Encoding = new System.Text.UTF8Encoding(false),
                    NewLineChars = "\r\n",
                    NewLineHandling = System.Xml.NewLineHandling.Replace
                };
                using (var writer = System.Xml.XmlWriter.Create(outputPath, writerSettings))
                {
                    // These are the same writer settings as in the single-file path, so both
                    // outputs share tabs, CRLF and BOM-less UTF-8.
                    xDoc.Save(writer);
                }
                return true;
            }
            catch (Exception)
            {
                // Failures in the transform, the ASSET edits or the write all end here as false,
                // and the caller gets no exception detail.
                return false;
            }
        }

        /// <summary>
        /// Helper method to update or add an element in an XML element
        /// </summary>
        private void UpdateOrAddElement(System.Xml.Linq.XElement parent, string elementName, string value)
        {
            // Only the first child with this name is changed, and a null value is stored as an
            // empty element. A child that does not exist yet is appended after the existing ones,
            // so new fields land at the end of ASSET.
            var element = parent.Element(elementName);
            if (element != null)
            {
                element.Value = value ?? "";
            }
            else
            {
                parent.Add(new System.Xml.Linq.XElement(elementName, value ?? ""));
            }
        }

        /// <summary>
        /// Generate CKLB file from parsed STIGs (CHECKLIST_BASELINE version)
        /// </summary>
        public async Task<bool> GenerateCKLBAsync(string stigFileName, string outputPath, Dictionary<string, string>? hostInfo = null)
        {
            try
            {
                // The builder writes the file itself. Host info can only be applied afterwards,
                // because ApplyHostInfoAsync reads that file back from disk.
                await _createCKLB.CreateCKLBfile(outputPath, stigFileName);

                // Post-process: if hostInfo included a classification, update rule-level "classification"
                if (hostInfo != null)
                    await ApplyHostInfoAsync(outputPath, hostInfo);

                // Any failure, including one inside ApplyHostInfoAsync, returns false instead of
                // throwing.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Generate CKLB file combining multiple STIG rule results into one JSON.
        /// Returns the created JSON object and saves it when an output path is given.
        /// </summary>
        public async Task<JsonObject> GenerateCKLBMultipleAsync(List<string> stigFileNames, string outputPath, Dictionary<string, string>? hostInfo = null)
        {
            try
            {
                // The combined JSON comes back as an in-memory object; it is written out here only
                // when outputPath is non-empty.
                var json = await _createCKLB.CreateCKLBfileMultiple(stigFileNames);

                if (!string.IsNullOrEmpty(outputPath))
                {
                    // The object is written compactly and then reopened by ApplyHostInfoAsync, so
                    // host values reach only the file; the object returned below does not carry
                    // them.
                    var updated = System.Text.Json.JsonSerializer.Serialize(json, new System.Text.Json.JsonSerializerOptions { WriteIndented = false });
                    // WriteAllTextAsync overwrites any existing file and writes UTF-8 without a
                    // byte order mark.
                    await System.IO.File.WriteAllTextAsync(outputPath, updated);
                    if (hostInfo != null)
                        await ApplyHostInfoAsync(outputPath, hostInfo);
                }

                return json;
            }
            catch
            {
                // Exceptions reach the caller here, unlike the other generate methods, which turn
                // them into false.
                throw;
            }
        }
    

        /// <summary>Writes host information into a .cklb the builder has written (target_data and rule classifications).</summary>
        private static async Task ApplyHostInfoAsync(string outputPath, Dictionary<string, string> hostInfo)
        {
            // A missing file makes the whole method return without doing anything.
            if (!System.IO.File.Exists(outputPath)) return;
            var json = await System.IO.File.ReadAllTextAsync(outputPath);
                    // Invalid JSON throws from Parse to the caller. Text that parses to something
                    // other than an object leaves the file as it was.
                    if (System.Text.Json.Nodes.JsonNode.Parse(json) is JsonObject root)
            {
                if (hostInfo.ContainsKey("Classification"))
                {
                    // Every rule under every entry in stigs gets the same classification string,
                    // overwriting or adding the key; entries or rules that are not objects are
                    // skipped.
                    if (root["stigs"] is JsonArray stigs)
                    {
                        foreach (var stigNode in stigs)
                        {
                            if (stigNode is JsonObject stigObj)
                            {
                                if (stigObj["rules"] is JsonArray rules)
                                {
                                    foreach (var ruleNode in rules)
                                    {
                                        if (ruleNode is JsonObject ruleObj)
                                        {
                                            ruleObj["classification"] = hostInfo["Classification"];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Update target_data and asset information intelligently
                if (root["target_data"] is JsonObject targetData)
                {
                    // MARKING/CLASSIFICATION
                    if (hostInfo.ContainsKey("Classification"))
                    {
                        // Within target_data, only keys present in hostInfo are written and absent
                        // keys keep the builder's values, whereas the XML path writes fallbacks
                        // such as None and Computing.
                        targetData["classification"] = hostInfo["Classification"];
                    }

                    // HOST_NAME -> host_name
                    if (hostInfo.ContainsKey("Hostname"))
                    {
                        targetData["host_name"] = hostInfo["Hostname"];
                    }

                    // HOST_IP -> ip_address
                    if (hostInfo.ContainsKey("IPAddress"))
                    {
                        targetData["ip_address"] = hostInfo["IPAddress"];
                    }

                    // HOST_MAC -> mac_address
                    if (hostInfo.ContainsKey("MACAddress"))
                    {
                        targetData["mac_address"] = hostInfo["MACAddress"];
                    }

                    // HOST_FQDN -> fqdn
                    if (hostInfo.ContainsKey("FQDN"))
                    {
                        targetData["fqdn"] = hostInfo["FQDN"];
                    }

                    // TARGET_COMMENT -> comments
                    if (hostInfo.ContainsKey("TargetComment"))
                    {
                        targetData["comments"] = hostInfo["TargetComment"];
                    }

                    // ROLE -> role
                    if (hostInfo.ContainsKey("Role"))
                    {
                        targetData["role"] = hostInfo["Role"];
                    }

                    // TECH_AREA -> technology_area
                    if (hostInfo.ContainsKey("TechnologyArea"))
                    {
                        targetData["technology_area"] = hostInfo["TechnologyArea"];
                    }

                    // ASSET_TYPE -> target_type
                    if (hostInfo.ContainsKey("AssetType"))
                    {
                        targetData["target_type"] = hostInfo["AssetType"];
                    }

                    // WEB_OR_DATABASE -> is_web_database
                    if (hostInfo.ContainsKey("IsWebOrDatabase") && bool.TryParse(hostInfo["IsWebOrDatabase"], out bool isWeb))
                    {
                        // is_web_database is stored as a JSON boolean, and only when the text
                        // parses: "false" sets it false, while "maybe" leaves the existing value.
                        targetData["is_web_database"] = isWeb;
                    }

                    // WEB_DB_SITE -> web_db_site
                    if (hostInfo.ContainsKey("WebDBSite"))
                    {
                        targetData["web_db_site"] = hostInfo["WebDBSite"];
                    }

                    // WEB_DB_INSTANCE -> web_db_instance
                    if (hostInfo.ContainsKey("WebDBInstance"))
                    {
                        targetData["web_db_instance"] = hostInfo["WebDBInstance"];
                    }
                }

                // The whole file is rewritten compactly. When target_data is missing, only the
                // rule classifications change on disk.
                var updated = System.Text.Json.JsonSerializer.Serialize(root, new System.Text.Json.JsonSerializerOptions { WriteIndented = false });
                await System.IO.File.WriteAllTextAsync(outputPath, updated);
            }
        }
    }
}
