/*
 * Converts an XCCDF benchmark XML document into a CKLB checklist held as a JsonObject, with one
 * rule object for each Group element, and then either writes it to disk or returns it.
 * ConvertSTIGToCKLB does the conversion, and all three public entry points call it. It loads the
 * XML through SafeXml, binds the "x" prefix to the root element's namespace, and uses four private
 * helpers to read inner text, attributes and values tagged inside rule descriptions. No state is
 * kept between calls, and every conversion creates new GUIDs for the checklist and for each rule.
 */
using System.Text.Json.Nodes;
using System.Xml;

namespace VelriLio.Core.Helpers
{
    /// <summary>
    /// Produces CKLB JSON from STIG XCCDF content using an XmlDocument-based converter.
    /// </summary>
    public class CreateCKLB
    {
        /// <summary>
        /// Reads the XCCDF from the given path exactly as passed, not relative to the STIG library,
        /// and overwrites the target with compact JSON. The body never awaits, so the returned task
        /// is already complete when the method returns.
        /// </summary>
        public async Task CreateCKLBfile(string filename, string xccdf)
        {
            string xccdfContent = File.ReadAllText(xccdf);
            JsonObject jsonOutput = ConvertSTIGToCKLB(xccdfContent);

            // Ensure the directory exists
            var directory = Path.GetDirectoryName(filename);
            // A bare filename gives an empty directory, so nothing is created and the file is
            // written to the current working directory.
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Write JSON to file
            var jsonString = System.Text.Json.JsonSerializer.Serialize(jsonOutput, new System.Text.Json.JsonSerializerOptions { WriteIndented = false });
            File.WriteAllText(filename, jsonString);
        }

        public JsonObject CreateCKLBJObject(string stigfilename)
        {
            // The library path already ends with a separator, so the name is appended directly and
            // must be relative to the library folder.
            string xccdfContent = File.ReadAllText(filePathFunctions.stiglibPath() + stigfilename);
            return ConvertSTIGToCKLB(xccdfContent);
        }

        /// <summary>
        /// Merges several library files into one checklist; a file whose conversion has no stig at
        /// index 0 is skipped without error.
        /// </summary>
        public async Task<JsonObject> CreateCKLBfileMultiple(List<string> xccdfs)
        {
            JsonArray stigs = new JsonArray();
            var stiglibrary = filePathFunctions.stiglibPath();
            foreach (var filename in xccdfs)
            {
                string xccdfContent = File.ReadAllText(Path.Combine(stiglibrary, filename));
                var cklbData = ConvertSTIGToCKLB(xccdfContent);
                // Each single conversion wraps exactly one stig object in its "stigs" array, so
                // index 0 is the whole STIG.
                var stigData = cklbData["stigs"]?[0];
                // The node is cloned by reparsing its JSON text, because a JsonNode can have only
                // one parent and this one still belongs to cklbData; adding it directly would
                // throw.
                if (stigData != null)
                    stigs.Add(JsonNode.Parse(stigData.ToJsonString()));
            }

            // Compared with a single conversion, the combined checklist is inactive, has has_path
            // set to true, uses a fixed title and has no classification key in target_data.
            var multiCKLB = new JsonObject
            {
                ["active"] = false,
                ["cklb_version"] = "1.0",
                ["has_path"] = true,
                ["id"] = Guid.NewGuid().ToString(),
                ["mode"] = 2,
                ["stigs"] = stigs,
                ["target_data"] = new JsonObject
                {
                    ["comments"] = "",
                    ["fqdn"] = "",
                    ["host_name"] = "",
                    ["ip_address"] = "",
                    ["is_web_database"] = false,
                    ["mac_address"] = "",
                    ["role"] = "None",
                    ["target_type"] = "Computing",
                    ["technology_area"] = "",
                    ["web_db_instance"] = "",
                    ["web_db_site"] = ""
                },
                ["title"] = "Multiple-STIGs"
            };

            return multiCKLB;
        }

        /// <summary>
        /// Fields that are absent from the XML become empty strings rather than nulls, because each
        /// helper falls back to string.Empty.
        /// </summary>
        public JsonObject ConvertSTIGToCKLB(string xmlString)
        {
            var xmlDoc = SafeXml.LoadXmlDocumentFromString(xmlString);
            var nsmgr = new XmlNamespaceManager(xmlDoc.NameTable);
            // Every XPath below uses the "x" prefix: the benchmark's own XCCDF namespace (1.1 or 1.2).
            nsmgr.AddNamespace("x", xmlDoc.DocumentElement?.NamespaceURI ?? "http://checklists.nist.gov/xccdf/1.1");
            // The dc prefix is needed for the dc:subject and dc:identifier elements under each
            // Rule's reference.
            nsmgr.AddNamespace("dc", "http://purl.org/dc/elements/1.1/");

            // Every Group anywhere in the document becomes one rule, in document order, and the
            // stig's "size" is this count.
            var vulnerabilities = xmlDoc.SelectNodes("//x:Group", nsmgr);
            JsonArray rules = new JsonArray();
            // This is the checklist's "id", a fresh GUID on every call.
            var cklbtickcount = Guid.NewGuid().ToString();
            int stigsize = vulnerabilities.Count;
            // The same STIG UUID is written to the stig object's "uuid" and to every rule's
            // "stig_uuid", which links them.
            var stiguuid = STIGfunctions.GetSTIGUUID(xmlString);
            // One timestamp is taken, so all rules share the same createdAt and updatedAt values.
            var now = CKLBfunctions.CKLBdate();

            // Convert XML data into JSON rules
            foreach (XmlNode vulnerability in vulnerabilities)
            {
                // XPath 1.0 has no ends-with, so the ccis filter compares the last four characters
                // of @system with "/cci": for a 20-character system value, substring starts at 20
                // - 4 + 1 = 17. The rule_id field removes every "_rule" from the Rule id, so
                // "SV-1r1_rule" becomes "SV-1r1". The group_id and group_id_src fields hold the
                // same Group id, and srg_id repeats the Group title.
                var jsonObject = new JsonObject
                {
                    ["ccis"] = FromList(GetNodesInnerText(vulnerability, "x:Rule/x:ident[substring(@system, string-length(@system) - string-length('/cci') + 1) = '/cci']", nsmgr)),
                    ["check_content"] = GetNodeInnerText(vulnerability, "x:Rule/x:check/x:check-content", nsmgr),
                    ["check_content_ref"] = new JsonObject
                    {
                        ["href"] = GetNodeAttributeValue(vulnerability, "x:Rule/x:check/x:check-content-ref", "href", nsmgr),
                        ["name"] = GetNodeAttributeValue(vulnerability, "x:Rule/x:check/x:check-content-ref", "name", nsmgr),
                    },
                    ["classification"] = "Unclassified",
                    ["comments"] = "",
                    ["createdAt"] = now,
                    ["discussion"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "VulnDiscussion"),
                    ["documentable"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "Documentable"),
                    ["false_negatives"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "FalseNegatives"),
                    ["false_positives"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "FalsePositives"),
                    ["finding_details"] = "",
                    ["fix_text"] = GetNodeInnerText(vulnerability, "x:Rule/x:fixtext", nsmgr),
                    ["group_id"] = GetNodeAttributeValue(vulnerability, ".", "id", nsmgr),
                    ["group_id_src"] = GetNodeAttributeValue(vulnerability, ".", "id", nsmgr),
                    ["group_title"] = GetNodeInnerText(vulnerability, "x:title", nsmgr),
                    ["group_tree"] = new JsonArray {
                        new JsonObject {
                            // group_tree holds a single entry that mirrors the Group's own
                            // description, id and title.
                            ["description"] = GetNodeInnerText(vulnerability, "x:description", nsmgr),
                            ["id"] = GetNodeAttributeValue(vulnerability, ".", "id", nsmgr),
                            ["title"] = GetNodeInnerText(vulnerability, "x:title", nsmgr)
                        }
                    },
                    ["ia_controls"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "IAControls"),
                    ["legacy_ids"] = FromList(GetNodesInnerText(vulnerability, "x:Rule/x:ident[@system='http://cyber.mil/legacy']", nsmgr)),
                    
                    ["mitigation_control"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "MitigationControl"),
                    ["mitigations"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "Mitigations"),
                    ["overrides"] = new JsonObject { },
                    ["potential_impacts"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "PotentialImpacts"),
                    ["reference_identifier"] = GetNodeInnerText(vulnerability, "x:Rule/x:reference/dc:identifier", nsmgr),
                    ["responsibility"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "Responsibility"),
                    ["rule_id"] = GetNodeAttributeValue(vulnerability, "x:Rule", "id", nsmgr)?.Replace("_rule",""),
                    ["rule_id_src"] = GetNodeAttributeValue(vulnerability, "x:Rule", "id", nsmgr),
                    ["rule_title"] = GetNodeInnerText(vulnerability, "x:Rule/x:title", nsmgr),
                    ["rule_version"] = GetNodeInnerText(vulnerability, "x:Rule/x:version", nsmgr),
                    ["security_override_guidance"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "SeverityOverrideGuidance"),
                    ["severity"] = GetNodeAttributeValue(vulnerability, "x:Rule", "severity", nsmgr),
                    ["srg_id"] = GetNodeInnerText(vulnerability, "x:title", nsmgr),
                    ["status"] = "not_reviewed",
                    ["stig_uuid"] = stiguuid,
                    ["third_party_tools"] = GetNodeInnerTextDescriptionValue(vulnerability, nsmgr, "ThirdPartyTools"),
                    ["updatedAt"] = now,
                    ["uuid"] = Guid.NewGuid().ToString(),
                    ["weight"] = GetNodeAttributeValue(vulnerability, "x:Rule", "weight", nsmgr)
                };
                // Rules are appended in the order the Groups were selected, which is document
                // order.
                rules.Add(jsonObject);
            }

            // Extract metadata
            var stigjson = new JsonObject
            {
                ["display_name"] = GetNodeInnerText(vulnerabilities[0], "x:Rule/x:reference/dc:subject", nsmgr),
                ["reference_identifier"] = GetNodeInnerText(vulnerabilities[0], "x:Rule/x:reference/dc:identifier", nsmgr),
                ["release_info"] = GetNodeInnerText(xmlDoc, "//x:Benchmark/x:plain-text[@id='release-info']", nsmgr),
                ["rules"] = rules,
                ["size"] = stigsize,
                ["stig_id"] = GetNodeAttributeValue(xmlDoc, "//x:Benchmark", "id", nsmgr),
                ["stig_name"] = GetNodeInnerText(xmlDoc, "//x:Benchmark/x:title", nsmgr),
                ["uuid"] = stiguuid,
                ["version"] = GetNodeInnerText(xmlDoc, "//x:Benchmark/x:version", nsmgr),
            };

            // Construct final JSON
            var cklb = new JsonObject
            {
                ["active"] = true,
                ["cklb_version"] = "1.0",
                ["has_path"] = false,
                ["id"] = cklbtickcount,
                ["mode"] = 2,
                ["stigs"] = new JsonArray { stigjson },
                ["target_data"] = new JsonObject
                {
                    ["classification"] = "UNCLASSIFIED",
                    ["comments"] = "",
                    ["fqdn"] = "",
                    ["host_name"] = "",
                    ["ip_address"] = "",
                    ["is_web_database"] = false,
                    ["mac_address"] = "",
                    ["role"] = "None",
                    ["target_type"] = "Computing",
                    ["technology_area"] = "",
                    ["web_db_instance"] = "",
                    ["web_db_site"] = ""
                },
                ["title"] = GetNodeInnerText(xmlDoc, "//x:Benchmark/x:title", nsmgr)
            };

            // display_name and reference_identifier come only from the first Group. If there are
            // no Groups, vulnerabilities[0] is null and GetNodeInnerText's null check yields empty
            // strings. The checklist title repeats stig_name.
            return cklb;
        }

        /// <summary>
        /// A null node or an XPath with no match returns string.Empty, so callers never receive
        /// null. Matched text is HTML-decoded.
        /// </summary>
        private string GetNodeInnerText(XmlNode node, string xpath, XmlNamespaceManager nsmgr)
        {
            var targetNode = node?.SelectSingleNode(xpath, nsmgr);
            return targetNode != null ? System.Net.WebUtility.HtmlDecode(targetNode.InnerText) : string.Empty;
        }

        /// <summary>
        /// Description text contains escaped pseudo-markup such as
        /// "&lt;Documentable&gt;false&lt;/Documentable&gt;". This method returns the decoded
        /// content between the first opening tag and the first closing tag for the given name, or
        /// string.Empty if either tag is missing.
        /// </summary>
        private string GetNodeInnerTextDescriptionValue(XmlNode node, XmlNamespaceManager nsmgr, string value)
        {
            // Locate the check elements
            var descriptionNodes = node.SelectSingleNode("x:Rule/x:description", nsmgr);
            if (descriptionNodes != null)
            {
                // InnerXml is used rather than InnerText because it keeps < and > as &lt; and
                // &gt;, and the tag search below depends on those escaped forms.
                string description = descriptionNodes.InnerXml;
                string startTag = "&lt;" + value + "&gt;";
                string endTag = "&lt;/" + value + "&gt;";
                int startIndex = description.IndexOf(startTag);
                int endIndex = description.IndexOf(endTag);

                if (startIndex >= 0 && endIndex >= 0)
                {
                    // The start index is moved past the opening tag, so the substring length is
                    // endIndex minus the index where the content begins.
                    startIndex += startTag.Length;
                    // For example, "&lt;Documentable&gt;false&lt;/Documentable&gt;" yields
                    // "false".
                    return System.Net.WebUtility.HtmlDecode(description.Substring(startIndex, endIndex - startIndex));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// "." selects the node itself, which is how Group ids are read. A missing node or
        /// attribute gives string.Empty. Unlike GetNodeInnerText, the node itself must not be null.
        /// </summary>
        private string GetNodeAttributeValue(XmlNode node, string xpath, string attributeName, XmlNamespaceManager nsmgr)
        {
            var targetNode = node.SelectSingleNode(xpath, nsmgr);
            return targetNode?.Attributes[attributeName]?.Value ?? string.Empty;
        }

        /// <summary>
        /// Unlike GetNodeInnerText, these texts are not HTML-decoded. When nothing matches, the
        /// result is an empty list.
        /// </summary>
        private List<string> GetNodesInnerText(XmlNode node, string xpath, XmlNamespaceManager nsmgr)
        {
            var targetNodes = node.SelectNodes(xpath, nsmgr);
            if (targetNodes != null)
            {
                var innerTexts = new List<string>();
                foreach (XmlNode targetNode in targetNodes)
                {
                    innerTexts.Add(targetNode.InnerText);
                }
                return innerTexts;
            }
            return new List<string>();
        }
        /// <summary>
        /// Copies the strings in order, so ccis and legacy_ids are always JSON arrays and are empty
        /// when no ident matched.
        /// </summary>
        private JsonArray FromList(List<string> values) {
            var jsonArray = new JsonArray();
            foreach (var value in values)
            {
                jsonArray.Add(value);
            }
            return jsonArray;
        }
    }
}
