using System.Collections.Generic;
using System.Text;

namespace Dorrovo.Utils
{
    /// <summary>
    /// Reuses string builders; a released builder comes back cleared.
    /// </summary>
    public static class StringBuilderPool
    {
        private static readonly Stack<StringBuilder> Pool = new Stack<StringBuilder>();

        public static StringBuilder Get() => Pool.Count > 0 ? Pool.Pop() : new StringBuilder();

        public static void Release(StringBuilder builder)
        {
            builder.Clear();
            Pool.Push(builder);
        }
    }
}
