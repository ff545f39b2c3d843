using System;

namespace VelriLio.Core.Models
{
    /// <summary>
    /// A stored prompt template, identified by Id.
    /// </summary>
    public class AiPrompt
    {
        /// <summary>
        /// Stable identifier assigned when the prompt is created.
        /// </summary>
        public string Id { get; set; } = Guid.NewGuid().ToString("N");

        public string Name { get; set; } = string.Empty;

        public string Template { get; set; } = string.Empty;

        /// <summary>
        /// When true, the prompt is a built-in default.
        /// </summary>
        public bool IsBuiltIn { get; set; }
    }
}
