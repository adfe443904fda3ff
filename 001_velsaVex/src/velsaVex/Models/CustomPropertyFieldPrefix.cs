using System;

namespace velsaVex.Models
{
    /// <summary>
    /// Centralized prefix management for CustomProperty fields in views
    /// </summary>
    public static class CustomPropertyFieldPrefix
    {
        // Standard prefix for CustomProperty fields
        public const string OffertaTestata = "CustomProperty.OffertaTestata";
        public const string OffertaRiga = "CustomProperty.OffertaRiga";
        public const string Allacciamento = "CustomProperty.Allacciamento";
        public const string Anagrafica = "CustomProperty.Anagrafica";
        public const string Articolo = "CustomProperty.Articolo";

        /// <summary>
        /// Build full field name for LEFT OUTER JOIN
        /// Example: Build("CustomProperty.OffertaTestata", guid) = 
        ///          "[CustomProperty.OffertaTestata[8261888c-da59-44ba-abde-1144679ea23c]"
        /// </summary>
        public static string Build(string prefix, Guid proprietaId)
        {
            return $"[{prefix}[{proprietaId.ToString()}]";
        }

        /// <summary>
        /// Build column field name for service method (CRUD operations)
        /// Example: BuildColumnFieldName("CustomProperty.OffertaTestata", guid) = 
        ///          "CustomProperty.OffertaTestata_8261888cda5944baabde1144679ea23c"
        /// </summary>
        public static string BuildColumnFieldName(string prefix, Guid proprietaId)
        {
            // Remove "CustomProperty." prefix effettivo (ultima occorrenza del punto) per ottenere il nome della vista
            string viewName = prefix.Contains(".") 
                ? prefix.Substring(prefix.LastIndexOf('.') + 1) 
                : prefix;
            
            // Only the text after the last dot is kept, so "A.B.OffertaRiga" and
            // "CustomProperty.OffertaRiga" give the same name. The "N" format writes 32 hex digits
            // with no hyphens, so the Guid part itself never contains an underscore.
            return $"CustomProperty.{viewName}_{proprietaId.ToString("N")}";
        }

        /// <summary>
        /// Estrae il prefix da un databaseFieldName
        /// </summary>
        public static bool TryParse(string databaseFieldName, out string prefix, out Guid proprietaId)
        {
            // Out parameters must be assigned on every path, including the early false returns.
            prefix = null;
            proprietaId = Guid.Empty;
            
            // A null or empty name, or one without the bracketed prefix, is rejected before any
            // index arithmetic runs.
            if (string.IsNullOrEmpty(databaseFieldName) ||
                !databaseFieldName.StartsWith("[CustomProperty."))
            {
                return false;
            }

            // Any Substring range error from malformed input becomes a false result instead of an
            // exception.
            try
            {
                // This expects the shape "[prefix][guid]", where the first ']' closes the prefix.
                // If there is no ']', Substring gets a negative length and throws, and the catch
                // returns false.
                int firstCloseBracket = databaseFieldName.IndexOf(']');
                prefix = databaseFieldName.Substring(1, firstCloseBracket - 1);
                
                // If no '[' follows, IndexOf returns -1 and the start becomes 0.
                int guidStart = databaseFieldName.IndexOf('[', firstCloseBracket) + 1;
                int guidEnd = databaseFieldName.LastIndexOf(']');
                
                return Guid.TryParse(databaseFieldName.Substring(guidStart, guidEnd - guidStart), out proprietaId);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Estrae il prefix da un columnFieldName
        /// </summary>
        public static bool TryParseColumnFieldName(string columnFieldName, out string prefix, out Guid proprietaId)
        {
            prefix = null;
            proprietaId = Guid.Empty;
            
            // Only names in the column form are accepted.
            if (string.IsNullOrEmpty(columnFieldName) ||
                !columnFieldName.StartsWith("CustomProperty."))
            {
                return false;
            }

            try
            {
                // The last underscore is used because the Guid part has no underscore in "N"
                // format, while the text before it might.
                int guidStart = columnFieldName.LastIndexOf('_');
                if (guidStart < 0)
                {
                    return false;
                }

                // TryParseExact with "N" accepts exactly 32 hex digits, so any other suffix makes
                // the parse fail.
                if (!Guid.TryParseExact(columnFieldName.Substring(guidStart + 1), "N", out proprietaId))
                {
                    return false;
                }

                int viewNameStart = columnFieldName.IndexOf('.');
                string viewName = columnFieldName.Substring(viewNameStart + 1, guidStart - viewNameStart - 1);
                prefix = $"CustomProperty.{viewName}";
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
