using VelriLio.Core.Models;

namespace VelriLio.Core.Models;
