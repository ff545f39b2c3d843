/*
 * Checks that a demo XCCDF benchmark parses into rules, profiles and identifiers and lands as a
 * row in the library table. It also checks that XccdfExporter output reads back through
 * XccdfParser and as plain XML, where absent values become absent attributes.
 */
using System.Xml.Linq;
using VelriLio.Core.DataStores;
using VelriLio.Core.Services;
using VelriLio.Core.Xccdf;
using VelriLio.Core.Xccdf.Models;

namespace STIGReviewer.Tests.Core;

/// <summary>Reading STIG benchmarks into the library, and the XCCDF export.</summary>
[Collection("Core")]
public class LibraryJobsTests(CoreFixture fx)
{
    [Fact]
    public async Task ParseXccdf_AddsTheBenchmarkToTheLibraryTable()
    {
        var path = CoreFixture.DataPath("U_Demo_STIG_V2R3_Manual-xccdf.xml");
        var library = new STIGLibraryDataStore();

        var benchmark = await new STIGParserService(fx.ControlInfo).ParseSTIGFileAsync(path);
        // Rows.Find takes the file path, so the library table is keyed by the path the benchmark
        // was added from.
        library.AddSTIGToLibrary(benchmark, path);

        Assert.Equal(2, benchmark.Rules.Count);
        var rule = benchmark.Rules[0];
        Assert.Equal(("V-1001", "SV-1001r1_rule", "high"), (rule.GroupId, rule.RuleId, rule.Severity));
        Assert.Equal(["CCI-000366"], rule.CCIRefs);
        Assert.Equal("Weak passwords are guessed.", rule.VulnDiscussion);
        // A profile maps to the group IDs it selects.
        Assert.Equal(["V-1001"], benchmark.Profiles["MAC-1_Classified"]);
        Assert.Equal("9999", benchmark.DcIdentifier);
        var row = library.STIGLibraryTable.Rows.Find(path)!;
        Assert.Equal(("Demo_STIG", "2", "3"), ((string)row["STIGID"], (string)row["Version"], (string)row["Release"]));
        // The release date is stored as a DateTime, not as text.
        Assert.Equal(new DateTime(2024, 1, 24), row["STIG Release Date"]);
    }

    [Fact]
    public async Task XccdfExport_IsReadBack()
    {
        // The second rule has Unknown severity and an empty weight. The asserts below expect both
        // attributes to be left out of the export.
        var benchmark = new Benchmark
        {
            Id = "xccdf_demo_benchmark", Title = "Demo", Version = 3, Publisher = "DISA", Description = "Export test",
            TargetFacts = [new TargetFact { FactRef = "urn:xccdf:fact:asset:identifier:host_name", Value = "HOST1" }],
            Rules = [new Rule { Id = "SV-1001r1_rule", Severity = Severity.High, Weight = "10.0", Version = "DEMO-00-000100", Title = "Passwords" },
                     new Rule { Id = "SV-1002r1_rule", Severity = Severity.Unknown, Weight = "", Title = "Accounts" }]
        };
        var path = Path.Combine(Directory.CreateTempSubdirectory("export-").FullName, "export.xml");

        new XccdfExporter().ExportToFile(benchmark, path);

        var header = await XccdfParser.ParseMetadataAsync(path);
        Assert.Equal(("xccdf_demo_benchmark", "Demo", "3"), (header.Id, header.Title, header.Version));
        XNamespace ns = "http://checklists.nist.gov/xccdf/1.2";
        var rules = XDocument.Load(path).Root!.Elements(ns + "Rule").ToList();
        Assert.Equal(["high", null], rules.Select(r => (string?)r.Attribute("severity")));
        Assert.Equal(["10.0", null], rules.Select(r => (string?)r.Attribute("weight")));
        Assert.Equal("HOST1", XDocument.Load(path).Root!.Element(ns + "target-facts")!.Value);
        // Exporting to a string must produce the same document as the file export.
        Assert.Equal(XDocument.Load(path).ToString(), XDocument.Parse(new XccdfExporter().ExportToString(benchmark)).ToString());
    }
}
