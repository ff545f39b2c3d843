using System.Text.RegularExpressions;

namespace VelriLio.Core.Services;

/// <summary>
/// Pulls the literal commands an administrator types out of a check procedure's
/// free text ("$"/"#" prompt lines, device prompts, quoted commands, SQL
/// statements, registry value lookups and bare command lines). Duplicates are
/// dropped and document order is kept.
/// </summary>
public static class CheckCommandExtractor
{
    private static readonly Regex DollarPrompt = new(@"^\s*\$\s+(?<cmd>\S.*)$", RegexOptions.Compiled);
    private static readonly Regex HashPrompt = new(@"^\s*#\s+(?<cmd>\S.*)$", RegexOptions.Compiled);
    private static readonly Regex CiscoConfigPrompt =
        new(@"^\s*[\w.\-/]+\(config[^)]*\)#\s*(?<cmd>\S.*)$", RegexOptions.Compiled);
    private static readonly Regex CiscoExecPrompt =
        new(@"^\s*[\w.\-/]+#\s*(?<cmd>(show|configure|copy|write|clear|debug|dir|ping|traceroute|terminal)\b.*)$",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex EnterQuoted =
        new(@"^\s*Enter\s+(""(?<cmd>.+)""|'(?<cmd2>.+)')[.,]?\s*$", RegexOptions.Compiled);
    private static readonly Regex PowerShellCmdlet =
        new(@"^\s*(?<cmd>(Get|Set|New|Remove|Add|Install|Uninstall|Enable|Disable|Import|Export|Invoke|Test|Start|Stop|Restart|Grant|Revoke)-[A-Za-z]\w*(\s.*|$))",
            RegexOptions.Compiled);
    private static readonly Regex RegistryHiveLine =
        new(@"^\s*Registry\s+Hive\s*:\s*(?<hive>HKEY_[A-Z_]+)\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex RegistryPathLine =
        new(@"^\s*Registry\s+Path\s*:\s*(?<path>\S.*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex RegistryValueNameLine =
        new(@"^\s*Value\s+Name\s*:\s*(?<name>\S.*?)\s*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex SqlStart = new(
        @"^\s*(?<kw>SELECT|ALTER|CREATE|DROP|GRANT|REVOKE|UPDATE|DELETE|INSERT|AUDIT|NOAUDIT|BEGIN|EXECUTE|EXEC)\b",
        RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex SqlPlusPrompt =
        new(@"^\s*SQL>\s*(?<cmd>\S.*)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex QuotedCommandLine = new(@"^\s*""(?<cmd>[^""]{2,})""[.,]?\s*$", RegexOptions.Compiled);
    private static readonly Regex InlineQuotedCommand = new(
        @"\b(?:run|type|enter|issue|execute)\s+(?:the\s+following\s+command:?\s+)?""(?<cmd>[^""]{2,120})""",
        RegexOptions.IgnoreCase | RegexOptions.Compiled);
    private static readonly Regex BareShowCommand =
        new(@"^\s*show\s+(?<rest>\S.*)$", RegexOptions.Compiled);

    private static readonly HashSet<string> ShowProseWords = new(StringComparer.OrdinalIgnoreCase) {
        "the", "a", "an", "all", "that", "this", "your", "me", "it", "them", "each"
    };
    // Binaries recognizable at the start of a bare command line. Trailing periods mark prose.
    // Ambiguous words (which), process management (kill), shell built-ins (test/echo), and common noun
    // collisions (ps, ip, ss, cut, sort, find, mount) must carry flags or a pipe - see AmbiguousShellWords.
    private static readonly HashSet<string> ShellVocabulary = new(StringComparer.OrdinalIgnoreCase) {
        "sudo", "grep", "egrep", "fgrep", "cat", "ls", "ll", "stat", "find", "awk", "sed", "chmod", "chown", "chgrp",
        "systemctl", "service", "firewall-cmd", "sysctl", "auditctl", "augenrules", "semanage", "setsebool",
        "getsebool", "getenforce", "mount", "umount", "yum", "dnf", "rpm", "ssh", "sshd", "passwd", "usermod",
        "useradd", "groupadd", "gsettings", "dconf", "grub2-setpassword", "grub2-mkconfig", "apachectl",
        "apache2ctl", "httpd", "openssl", "ps", "netstat", "ss", "ip", "modprobe", "lsmod", "df", "du", "cut",
        "sort", "uniq", "wc", "head", "tail", "echo", "test", "crontab", "tune2fs", "fips-mode-setup",
        "update-crypto-policies", "authselect", "faillock", "pwscore", "journalctl", "rsyslogd", "postconf",
        "sqlplus", "curl", "wget", "kill", "pkill", "more", "less", "which", "whereis"
    };

    // Words that only count as a command when flags or a pipe follow, so prose like "there ip" doesn't pass
    private static readonly HashSet<string> AmbiguousShellWords = new(StringComparer.OrdinalIgnoreCase) {
        "test", "more", "less", "which", "kill", "echo", "ps", "ip", "ss", "cut", "sort", "head", "tail", "find",
        "mount", "umount", "service", "stat", "du", "df", "wc", "uniq", "whereis", "pkill", "curl", "wget", "ssh", "passwd", "ll"
    };

    /// <summary>A bare profile-instruction line: known binary plus arguments, no terminal "." or prose "?".</summary>
    private static bool IsBareShellCommand(string line)
    {
        var trimmed = line.Trim();
        // Fewer than three characters, or a trailing "?" or ":", marks a question or a lead-in to
        // the next line rather than a command.
        if (trimmed.Length < 3 || trimmed.EndsWith("?", StringComparison.Ordinal) || trimmed.EndsWith(":", StringComparison.Ordinal))
        {
            return false;
        }
        // A trailing "." normally ends a sentence, but a line with "/" is kept because paths such
        // as "ls -l /etc/." can end in a dot.
        if (trimmed.EndsWith(".", StringComparison.Ordinal) && !trimmed.Contains('/'))
        {
            return false;
        }
        var first = trimmed.Split(' ', 2)[0];
        if (!ShellVocabulary.Contains(first))
        {
            return false;
        }
        var hasFlagsOrPipe = trimmed.Contains(" -", StringComparison.Ordinal) || trimmed.Contains(" | ", StringComparison.Ordinal);
        if (AmbiguousShellWords.Contains(first))
        {
            // Words in AmbiguousShellWords also read as plain English, so they pass only with " -"
            // flags or a " | " pipe.
            return hasFlagsOrPipe;
        }
        // Other vocabulary words need at least one argument, so a lone "grep" on a line is
        // rejected.
        return hasFlagsOrPipe || trimmed.Contains(' ');
    }

    private static bool LooksRunnable(string cmd)
    {
        cmd = cmd.Trim();
        // Used for quoted text, where a leading "/" path, a "show " command or a " | " pipe is
        // accepted even without a known binary.
        return IsBareShellCommand(cmd) || PowerShellCmdlet.IsMatch(cmd)
            || cmd.StartsWith("show ", StringComparison.OrdinalIgnoreCase) || cmd.StartsWith("/", StringComparison.Ordinal)
            || cmd.Contains(" | ", StringComparison.Ordinal);
    }

    /// <summary>
    /// Extract distinct, runnable commands from a check procedure. Returns them
    /// in document order with exact duplicates removed.
    /// </summary>
    public static IReadOnlyList<ExtractedCommand> Extract(string? text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return Array.Empty<ExtractedCommand>();
        }

        var results = new List<ExtractedCommand>();
        var seen = new HashSet<string>(StringComparer.Ordinal);
        // CRLF and lone CR are folded to LF first so a line never keeps a trailing '\r', which
        // would otherwise stop the "$" anchors and the EndsWith(";") tests from matching.
        var lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
        string? currentHive = null;
        string? currentPath = null;

        for (var i = 0; i < lines.Length; i++)
        {
            var line = lines[i];
            if (string.IsNullOrWhiteSpace(line))
            {
                continue;
            }

            // The branches below are tried in order and only the first match counts, so a line
            // like "# show run" is taken by the device prompt before the hash prompt or the bare
            // "show" rule see it.
            Match match;

            // "Registry Hive: HKEY_LOCAL_MACHINE" / "Registry Path: Software\..." /
            // "Value Name: ClientCipherCertificates". A bare "Registry Value Name:"
            // is an instruction to configure one, not a probe.
            if ((match = RegistryHiveLine.Match(line)).Success)
            {
                // A new hive clears the path so a later "Value Name" line cannot pair with a path
                // that belonged to the previous hive.
                currentHive = match.Groups["hive"].Value.ToUpperInvariant();
                currentPath = null;
            }
            else if ((match = RegistryPathLine.Match(line)).Success)
            {
                currentPath = match.Groups["path"].Value;
            }
            else if ((match = RegistryValueNameLine.Match(line)).Success
                     && currentHive != null && currentPath != null)
            {
                // A "Value Name" seen before both hive and path are known falls through to the
                // later rules instead of yielding a probe.
                Add(BuildRegistryProbe(currentHive, currentPath, match.Groups["name"].Value), ref results, seen);
            }
            // "$ ufw status numbered"
            else if ((match = DollarPrompt.Match(line)).Success)
            {
                Add(match.Groups["cmd"].Value, ref results, seen);
            }
            // "router(config-isakmp)# hash md5" - exact, no inference
            else if ((match = CiscoConfigPrompt.Match(line)).Success)
            {
                Add(match.Groups["cmd"].Value, ref results, seen);
            }
            // "device# show logging" / "device# configure terminal"
            else if ((match = CiscoExecPrompt.Match(line)).Success)
            {
                Add(match.Groups["cmd"].Value, ref results, seen);
            }
            // "# auditctl -l", but not a markdown heading or a comment
            else if ((match = HashPrompt.Match(line)).Success
                     && LooksLikeShellCommand(match.Groups["cmd"].Value))
            {
                Add(match.Groups["cmd"].Value, ref results, seen);
            }
            // Oracle "SQL>" - one statement may span lines, so join and resume the scan
            else if ((match = SqlPlusPrompt.Match(line)).Success)
            {
                // A first line already ending in ";" is complete; otherwise up to SqlMaxLines
                // following lines are joined until one ends in ";".
                var first = match.Groups["cmd"].Value.Trim();
                if (first.EndsWith(";", StringComparison.Ordinal))
                {
                    Add(first, ref results, seen);
                }
                else
                {
                    var statement = new List<string> { first };
                    var complete = false;
                    var j = i + 1;
                    for (; j < lines.Length && j - i < SqlMaxLines; j++)
                    {
                        var cont = lines[j].Trim();
                        if (cont.Length == 0)
                        {
                            // A blank line ends the statement without ";", so only the first line
                            // is kept.
                            break;
                        }
                        statement.Add(cont);
                        if (cont.EndsWith(";", StringComparison.Ordinal))
                        {
                            complete = true;
                            break;
                        }
                    }
                    if (complete)
                    {
                        Add(string.Join("\n", statement), ref results, seen);
                        // Setting i to the line holding ";" makes the loop's i++ resume just after
                        // the statement, so continuation lines are not scanned again.
                        i = j;
                    }
                    else
                    {
                        // With no closing ";" in reach, only the prompt line is emitted and the
                        // following lines are scanned on their own.
                        Add(first, ref results, seen);
                    }
                }
            }
            // 'Enter "authconfig --test".'
            else if ((match = EnterQuoted.Match(line)).Success)
            {
                // The two quote styles use separate groups because one name cannot appear in both
                // alternatives and still say which matched.
                Add(match.Groups["cmd"].Success ? match.Groups["cmd"].Value : match.Groups["cmd2"].Value, ref results, seen);
            }
            // a line that is just  "top | grep -E '^%Cpu'"
            // but never real prose - those end with "." or read as sentences
            else if ((match = QuotedCommandLine.Match(line)).Success && LooksRunnable(match.Groups["cmd"].Value))
            {
                Add(match.Groups["cmd"].Value, ref results, seen);
            }
            // run "sysctl net.ipv4.ip_forward" on the system
            // quotes around a real command only, skipping quoted prose like:
            // (such as configured in "KEYRING.SCO" by most manufacturers), this is not a finding.
            else if ((match = InlineQuotedCommand.Match(line)).Success && LooksRunnable(match.Groups["cmd"].Value))
            {
                Add(match.Groups["cmd"].Value, ref results, seen);
            }
            // a SQL statement, possibly across lines, up to its closing ";", e.g.
            // ALTER SYSTEM SET SEC_RETURN_SERVER_RELEASE_BANNER = FALSE SCOPE=SPFILE;
            else if (SqlStart.IsMatch(line) && ReadSqlStatement(lines, i) is (string statement, var consumed))
            {
                Add(statement, ref results, seen);
                // consumed counts the lines joined, so a statement across 3 lines advances i by 2
                // here and 1 more by the loop.
                i += consumed - 1;
            }
            // PowerShell cmdlets, e.g. Get-WindowsOptionalFeature, Set-MpPreference -DisableRealtimeMonitoring $false ...
            else if ((match = PowerShellCmdlet.Match(line)).Success)
            {
                Add(match.Groups["cmd"].Value, ref results, seen);
            }
            // "show dhcp server"
            else if ((match = BareShowCommand.Match(line)).Success
                     && !ShowProseWords.Contains(match.Groups["rest"].Value.Split(' ', 2)[0]))
            {
                // The first word after "show" is tested against ShowProseWords so "show the
                // status" is dropped while "show dhcp server" is kept.
                Add("show " + match.Groups["rest"].Value.Trim(), ref results, seen);
            }
            // a bare profile-instruction line, e.g. "sudo sysctl net.ipv6.conf.all.accept_ra"
            else if (IsBareShellCommand(line))
            {
                Add(line.Trim(), ref results, seen);
            }
        }
        return results;
    }

    private static bool LooksLikeShellCommand(string payload)
    {
        payload = payload.Trim();
        if (payload.Length == 0)
        {
            return false;
        }
        var first = payload.Split(' ', 2)[0];
        if (ShellVocabulary.Contains(first))
        {
            return true;
        }
        // Beyond the vocabulary, an absolute path or a pipe is taken as shell, which separates "#
        // /usr/bin/foo" from a markdown heading.
        return first.StartsWith("/", StringComparison.Ordinal) || payload.Contains(" | ", StringComparison.Ordinal);
    }

    const int SqlMaxLines = 30;

    /// <summary>Reads one SQL/SQL*Plus statement that may continue across lines, up to its closing ";".</summary>
    private static (string? Statement, int Consumed) ReadSqlStatement(string[] lines, int start)
    {
        var statement = new List<string>();
        // The scan is bounded at SqlMaxLines lines so a missing ";" cannot swallow the rest of the
        // procedure.
        for (var i = start; i < lines.Length && i - start < SqlMaxLines; i++)
        {
            var cont = lines[i].Trim();
            if (cont.Length == 0)
            {
                break;
            }
            statement.Add(cont);
            if (cont.EndsWith(";", StringComparison.Ordinal))
            {
                return (string.Join("\n", statement), statement.Count);
            }
        }
        // Returning a null statement makes the "is (string statement, var consumed)" pattern at
        // the caller fail, so the line drops to the later rules.
        return (null, 1);
    }

    /// <summary>
    /// Build a re-runnable probe from a "Registry Hive/Path" + "Value Name" pair,
    /// resolving UI-style "HKEY_LOCAL_MACHINE" to the "HKLM:" PowerShell provider.
    /// </summary>
    private static string BuildRegistryProbe(string hive, string path, string valueName)
    {
        // Only HKLM and HKCU have PowerShell drives by default; other hives use the "Registry::"
        // provider path, e.g. "Registry::HKEY_USERS\...".
        var providerHive = hive switch
        {
            "HKEY_LOCAL_MACHINE" => "HKLM:",
            "HKEY_CURRENT_USER" => "HKCU:",
            _ => "Registry::" + hive
        };
        // Leading and trailing backslashes are stripped so joining never produces
        // "HKLM:\\Software".
        var keyPath = providerHive + "\\" + path.Trim().Trim('\\');
        // Single quotes are doubled because the path and name go inside single-quoted PowerShell
        // strings.
        var escapedKey = keyPath.Replace("'", "''");
        var escapedName = valueName.Trim().Replace("'", "''");
        return $"Get-ItemProperty -Path '{escapedKey}' -Name '{escapedName}'";
    }

    private static void Add(string command, ref List<ExtractedCommand> results, HashSet<string> seen)
    {
        command = command.Trim();
        // Commands of one character or less are dropped; the seen set compares ordinally, so text
        // that differs only in case stays separate.
        if (command.Length > 1 && seen.Add(command))
        {
            results.Add(new ExtractedCommand(command));
        }
    }

}
