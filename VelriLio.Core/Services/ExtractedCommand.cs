/*
 * Wraps one text string in a record with value equality.
 */
namespace VelriLio.Core.Services;

/// <summary>
/// Two instances are equal when their Text strings match.
/// </summary>
public sealed record ExtractedCommand(string Text);
