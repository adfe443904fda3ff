using System;

namespace velsaVex.Helper
{
    public static class GuidExtensions
    {
        /// <summary>
        /// True for the empty id, which no record has.
        /// </summary>
        public static bool IsInvalid(this Guid id)
        {
            return id == Guid.Empty;
        }
    }
}
