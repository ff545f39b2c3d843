/*
 * Converts CKL XML into a CKLB JsonObject. The root must be CHECKLIST, and the ASSET fields fill
 * target_data, with missing elements read as empty strings. Each iSTIG becomes a stigs[] entry:
 * its SI_DATA is gathered into a name lookup, and its uuid is reused or generated and then stamped
 * on every rule ConvertVuln builds from its VULN elements. A single timestamp, taken once,
 * supplies createdAt and updatedAt for every rule.
 */
using System.Text.Json.Nodes;
using System.Xml.Linq;
using VelriLio.Core.Services;

namespace VelriLio.Core.Helpers
{
    /// <summary>
    /// Converts a CKL checklist (XML) into the CKLB shape (JSON) that CreateCKLB writes: host data
    /// under target_data, one stigs[] entry per iSTIG and one rules[] entry per VULN, keeping each
    /// finding's status, details, comments and severity override.
    /// </summary>
    public class ConvertCKLtoCKLB
    {
        public JsonObject ConvertXmlToJson(string cklXml)
        {
            var doc = SafeXml.ParseXDocument(cklXml);
            var root = doc.Root;
            if (root == null || root.Name.LocalName != "CHECKLIST")
                throw new InvalidOperationException("Not a CKL checklist: the root element must be CHECKLIST.");

            var asset = root.Element("ASSET");
            // A missing ASSET or field reads as "".
            string A(string name) => asset?.Element(name)?.Value ?? "";
            // Taken once, so every rule in the output carries the same timestamp.
            var now = CKLBfunctions.CKLBdate();

            var stigs = new JsonArray();
            foreach (var istig in root.Element("STIGS")?.Elements("iSTIG") ?? Enumerable.Empty<XElement>())
            {
                // SI_DATA names are grouped ignoring case, and the first value is kept. A missing
                // STIG_INFO short-circuits the chain to null and yields an empty lookup.
                var info = istig.Element("STIG_INFO")?.Elements("SI_DATA")
                    .GroupBy(e => e.Element("SID_NAME")?.Value ?? "", StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(g => g.Key, g => g.First().Element("SID_DATA")?.Value ?? "", StringComparer.OrdinalIgnoreCase)
                    ?? new Dictionary<string, string>();
                string S(string name) => info.TryGetValue(name, out var v) ? v : "";
                // The CKL's own uuid is kept when present; each of this STIG's rules gets the same
                // value as its stig_uuid.
                var stigUuid = string.IsNullOrEmpty(S("uuid")) ? CKLBfunctions.GenerateUUID() : S("uuid");

                var rules = new JsonArray();
                foreach (var vuln in istig.Elements("VULN"))
                    rules.Add(ConvertVuln(vuln, stigUuid, now));

                // The reference_identifier comes from the first rule's TargetKey, and is "" when
                // the STIG has no rules.
                stigs.Add(new JsonObject
                {
                    ["display_name"] = S("title"),
                    ["reference_identifier"] = rules.Count > 0 ? rules[0]!["reference_identifier"]!.GetValue<string>() : "",
                    ["release_info"] = S("releaseinfo"),
                    ["rules"] = rules,
                    ["size"] = rules.Count,
                    ["stig_id"] = S("stigid"),
                    ["stig_name"] = S("title"),
                    ["uuid"] = stigUuid,
                    ["version"] = S("version")
                });
            }

            // The checklist id is generated fresh on each conversion. is_web_database is true only
            // for "true" in any case, and the title is the STIG name when there is exactly one
            // STIG, else "Multiple-STIGs".
            return new JsonObject
            {
                ["active"] = false,
                ["cklb_version"] = "1.0",
                ["has_path"] = true,
                ["id"] = CKLBfunctions.GenerateUUID(),
                ["mode"] = 2,
                ["stigs"] = stigs,
                ["target_data"] = new JsonObject
                {
                    ["classification"] = A("MARKING"),
                    ["comments"] = A("TARGET_COMMENT"),
                    ["fqdn"] = A("HOST_FQDN"),
                    ["host_name"] = A("HOST_NAME"),
                    ["ip_address"] = A("HOST_IP"),
                    ["is_web_database"] = string.Equals(A("WEB_OR_DATABASE"), "true", StringComparison.OrdinalIgnoreCase),
                    ["mac_address"] = A("HOST_MAC"),
                    ["role"] = A("ROLE"),
                    ["target_type"] = A("ASSET_TYPE"),
                    ["technology_area"] = A("TECH_AREA"),
                    ["web_db_instance"] = A("WEB_DB_INSTANCE"),
                    ["web_db_site"] = A("WEB_DB_SITE")
                },
                ["title"] = stigs.Count == 1 ? stigs[0]!["stig_name"]!.GetValue<string>() : "Multiple-STIGs"
            };
        }

        /// <summary>
        /// Reads the VULN's STIG_DATA as ordered name/value pairs and maps them, along with the
        /// finding elements, onto one CKLB rule.
        /// </summary>
        private static JsonObject ConvertVuln(XElement vuln, string stigUuid, string now)
        {
            var data = vuln.Elements("STIG_DATA")
                .Select(d => (Name: d.Element("VULN_ATTRIBUTE")?.Value ?? "", Value: d.Element("ATTRIBUTE_DATA")?.Value ?? ""))
                .ToList();
            // A repeated attribute keeps its first value; CCI_REF and LEGACY_ID repeat by design.
            string D(string name) => data.FirstOrDefault(d => d.Name == name).Value ?? "";
            // Collects every non-empty value of the name in document order, so three CCI_REF
            // entries become a three-item array.
            JsonArray All(string name) => new(data.Where(d => d.Name == name && d.Value != "").Select(d => (JsonNode?)JsonValue.Create(d.Value)).ToArray());

            // The rule_id drops "_rule": "SV-1001r1_rule" becomes "SV-1001r1", while rule_id_src
            // keeps the full text.
            var ruleIdSrc = D("Rule_ID");
            var overrides = new JsonObject();
            var severityOverride = vuln.Element("SEVERITY_OVERRIDE")?.Value ?? "";
            var justification = vuln.Element("SEVERITY_JUSTIFICATION")?.Value ?? "";
            // The severity override is written when either part is present; otherwise overrides
            // stays an empty object.
            if (severityOverride != "" || justification != "")
                overrides["severity"] = new JsonObject { ["severity"] = severityOverride, ["reason"] = justification };

            // A missing or empty STATUS is translated as Not_Reviewed. Both group_id fields come
            // from Vuln_Num, and each rule gets a new uuid.
            return new JsonObject
            {
                ["ccis"] = All("CCI_REF"),
                ["check_content"] = D("Check_Content"),
                ["check_content_ref"] = new JsonObject { ["href"] = "", ["name"] = D("Check_Content_Ref") },
                ["classification"] = CKLBfunctions.CKLBclassification(D("Class")),
                ["comments"] = vuln.Element("COMMENTS")?.Value ?? "",
                ["comments_classification"] = vuln.Element("COMMENTS_CLASSIFICATION")?.Value ?? "",
                ["createdAt"] = now,
                ["discussion"] = D("Vuln_Discuss"),
                ["documentable"] = D("Documentable"),
                ["false_negatives"] = D("False_Negatives"),
                ["false_positives"] = D("False_Positives"),
                ["finding_details"] = vuln.Element("FINDING_DETAILS")?.Value ?? "",
                ["finding_details_classification"] = vuln.Element("FINDING_DETAILS_CLASSIFICATION")?.Value ?? "",
                ["fix_text"] = D("Fix_Text"),
                ["group_id"] = D("Vuln_Num"),
                ["group_id_src"] = D("Vuln_Num"),
                ["group_title"] = D("Group_Title"),
                ["ia_controls"] = D("IA_Controls"),
                ["legacy_ids"] = All("LEGACY_ID"),
                ["mitigation_control"] = D("Mitigation_Control"),
                ["mitigations"] = D("Mitigations"),
                ["overrides"] = overrides,
                ["potential_impacts"] = D("Potential_Impact"),
                ["reference_identifier"] = D("TargetKey"),
                ["responsibility"] = D("Responsibility"),
                ["rule_id"] = ruleIdSrc.Replace("_rule", ""),
                ["rule_id_src"] = ruleIdSrc,
                ["rule_title"] = D("Rule_Title"),
                ["rule_version"] = D("Rule_Ver"),
                ["security_override_guidance"] = D("Security_Override_Guidance"),
                ["severity"] = D("Severity"),
                ["status"] = TranslationService.TranslateCKLStatusToCKLB(vuln.Element("STATUS")?.Value is { Length: > 0 } status ? status : "Not_Reviewed"),
                ["stig_uuid"] = stigUuid,
                ["third_party_tools"] = D("Third_Party_Tools"),
                ["updatedAt"] = now,
                ["uuid"] = CKLBfunctions.GenerateUUID(),
                ["weight"] = D("Weight")
            };
        }
    }
}
