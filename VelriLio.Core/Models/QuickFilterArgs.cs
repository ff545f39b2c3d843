/*
 * Immutable record pairing a field name, an operator and a comparison value.
 */
namespace VelriLio.Core.Models
{
    public record QuickFilterArgs(string Field, QuickFilterOperator Operator, string Value);
}
