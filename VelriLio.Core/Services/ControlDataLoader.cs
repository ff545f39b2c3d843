/*
 * Reads embedded XML reference files into the tables of a ControlInformationDataStore. CCI items
 * with their NIST SP 800-53 references go into _dtCCI, and assessment procedures go into _dtAP.
 * loadAPData creates one _dtAP row per CCI with a placeholder for rev4AP, and loadrev4APData then
 * fills those placeholders or adds rows. JoinApIntoCci copies ap and rev4AP onto matching _dtCCI
 * rows, so it needs loadCCIData and both AP loads to have finished first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using VelriLio.Core.DataStores;
using VelriLio.Core.Helpers;

namespace VelriLio.Core.Services
{
    public class ControlDataLoader
    {
        /// <summary>
        /// TaskCompletionSource that signals when control data loading is complete.
        /// Other parts of the app can await this to ensure data is loaded before using it.
        /// </summary>
        public static TaskCompletionSource<bool> ControlDataLoaded { get; } = new();

        private readonly ControlInformationDataStore _dataStore;

        public ControlDataLoader(ControlInformationDataStore dataStore)
        {
            _dataStore = dataStore;
        }


        public async Task loadCCIData()
        {
            var ns = XNamespace.Get("http://iase.disa.mil/cci");
            var doc = await XMLfunctions.GetEmbeddedXMLDocument("cci.xml");

            // Flattens every reference element into one record that carries its parent cci_item's
            // id and definition. fam is the first two characters of index. control cuts index
            // after the first ')' when there is one, else at the first space, so "AC-2 (4)" stays
            // "AC-2 (4)" and "AC-2 a" gives "AC-2". An empty index yields "" for both.
            var grouped = doc.Descendants(ns + "cci_items")
                             .Elements(ns + "cci_item")
                             .Elements(ns + "references")
                             .Elements(ns + "reference")
                             .Select(i => new
                             {
                                 cci = i?.Parent?.Parent?.Attribute("id")?.Value,
                                 definition = i?.Parent?.Parent?.Element(ns + "definition")?.Value,
                                 title = i?.Attribute("title")?.Value,
                                 index = i?.Attribute("index")?.Value,
                                 fam = i?.Attribute("index")?.Value == "" ? "" : i?.Attribute("index")?.Value.Substring(0, 2),
                                 control = i?.Attribute("index")?.Value == "" ? "" :
                                 (i.Attribute("index").Value.Contains(")") ?
                                  i?.Attribute("index")?.Value.Split(')')[0] + ")" :
                                  i?.Attribute("index")?.Value.Split(' ')[0]),
                                 reference = i?.Attribute("title")?.Value + ": " + i?.Attribute("index")?.Value,
                                 controlkey = i?.Attribute("index")?.Value
                             })
                             .ToList();

            // Collapses the records to one per CCI id. When no reference has any of the three
            // titles, title, index, fam and control become empty strings. The definition and
            // controlkey always come from the group's first reference, not the preferred one.
            // reference lists every reference of the CCI, one "title: index" per line, below the
            // id and definition.
            var prioritizedGroups = grouped
                .GroupBy(g => g.cci)
                .Select(group =>
                {
                    // Prefer the NIST SP 800-53 Revision 5 reference, then Revision 4, then the unversioned one
                    var preferred = group.FirstOrDefault(x => x.title == "NIST SP 800-53 Revision 5") ??
                                   group.FirstOrDefault(x => x.title == "NIST SP 800-53 Revision 4") ??
                                   group.FirstOrDefault(x => x.title == "NIST SP 800-53");

                    return new
                    {
                        cci = group.Key,
                        title = preferred?.title ?? "",
                        def = group.First().definition,
                        index = preferred?.index ?? "",
                        fam = preferred?.fam ?? "",
                        control = preferred?.control ?? "",
                        reference = $"{Environment.NewLine}{group.Key}:{Environment.NewLine}{group.First().definition}{Environment.NewLine}{Environment.NewLine}{string.Join(Environment.NewLine, group.Select(n => n.reference))}{Environment.NewLine}",
                        controlkey = group.First().controlkey
                    };
                }).ToList();

            foreach (var v in prioritizedGroups)
            {
                // Values are positional, so their order must match _dtCCI's columns. The control
                // is tightened and stripped of lettered parts: "AC-2 (4)" becomes "AC-2(4)", and
                // "AC-2 (a)" becomes "AC-2". ap and rev4AP start at their column defaults until
                // JoinApIntoCci overwrites them.
                _dataStore._dtCCI.Rows.Add(new object?[]
                {
                     v.cci,
                     v.title,
                     v.def,
                     v.index,
                     v.fam,
                     v.control.Replace(" (", "(").Replace("(a)", "").Replace("(b)", "").Replace("(c)", "").Replace("(d)", "").Replace("(e)", ""),
                     v.reference,
                     _dataStore._dtCCI.Columns["ap"].DefaultValue,
                     _dataStore._dtCCI.Columns["rev4AP"].DefaultValue,
                     v.controlkey
                });
            }
        }

        public void JoinApIntoCci()
        {
            // Inner join on the cci column, so CCI rows with no _dtAP match keep their default ap
            // and rev4AP. If _dtAP held two rows for one CCI, the later match would overwrite the
            // earlier one.
            var query = from cci in _dataStore._dtCCI.AsEnumerable()
                        join ap in _dataStore._dtAP.AsEnumerable()
                        on cci["cci"] equals ap["cci"]
                        select new { CCI = cci, AP = ap };

            var result = query.ToList();

            result.ForEach(row =>
            {
                row.CCI["ap"] = row.AP["ap"];
                row.CCI["rev4AP"] = row.AP["rev4AP"];
            });
        }

        public async Task loadAPData()
        {
            var doc = await XMLfunctions.GetEmbeddedXMLDocument("ccitorev5ap.xml");
            // Map each <cci id="..."> element to its CCI id and assessment procedure
            var entity = doc
                        .Descendants("ccis")
                        .Elements("cci")
                        .Select(i => new
                        {
                            cci = i?.Attribute("id")?.Value,
                            ap = i?.Element("ap")?.Value
                        })
                        .ToList();

            foreach (var v in entity)
            {
                // Each element becomes a row of cci, ap and a placeholder for rev4AP, which
                // loadrev4APData replaces when the other file lists that CCI.
                _dataStore._dtAP.Rows.Add(new object[] { v.cci, v.ap, "No rev 4 AP available for this CCI" });
            }
        }

        public async Task loadrev4APData()
        {
            // Merges this file into the rows loadAPData created, so it must run after it. Run
            // first, a CCI would get a row here and a second row from loadAPData.
            var doc = await XMLfunctions.GetEmbeddedXMLDocument("ccitoap.xml");

            // 1. Parse XML and get values to apply
            var entity = doc
                        .Descendants("ccis")
                        .Elements("cci")
                        .Select(i => new
                        {
                            cci = i?.Attribute("id")?.Value,
                            ap = i?.Element("ap")?.Value
                        })
                        .ToList();

            // 2. Build dictionary of existing CCI rows for fast updates
            var existingRows = new Dictionary<string, DataRow>();

            foreach (DataRow row in _dataStore._dtAP.Rows)
            {
                var cci = row["cci"]?.ToString();
                // Only the first row per CCI id is indexed, and rows with an empty id are skipped.
                if (!string.IsNullOrEmpty(cci) && !existingRows.ContainsKey(cci))
                {
                    existingRows[cci] = row;
                }
            }

            // 3. Main insert/update loop
            foreach (var v in entity)
            {
                // A null id never matches, so it always inserts a new row.
                if (v.cci != null && existingRows.TryGetValue(v.cci, out var existingRow))
                {
                    // Update the existing row
                    existingRow["rev4AP"] = v.ap;
                }
                else
                {
                    // Insert a new row and add it to the dictionary
                    var newRow = _dataStore._dtAP.Rows.Add(new object[]
                    {
                      v.cci,
                      "No rev 5 AP available for this CCI",
                      v.ap
                    });

                    // Tracking inserted rows means a CCI listed twice in this file updates its own
                    // row the second time, so the last ap wins.
                    if (v.cci != null)
                    {
                        existingRows[v.cci] = newRow; // Track the new row
                    }
                }
            }
        }

    }
}
