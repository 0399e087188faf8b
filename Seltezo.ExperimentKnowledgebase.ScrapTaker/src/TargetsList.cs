/*
 * Holds field names and string-valued rows, and derives the columns to show plus each row's id and
 * display name; field names are lowercased into the keys used for lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Seltezo.ExperimentKnowledgebase.ScrapTaker {
    public class TargetsList {
        public static string GetKeyFromName(string name) {
            return name?.ToLowerInvariant();
        }

        public List<string> Fields;
        public List<Row> Rows;

        public bool HasRows => Rows != null && Rows.Any();

        public static string IdKey => "id";

        /// <summary>
        /// With more than one field the id column is hidden, but a lone field is still shown even
        /// if it is the id.
        /// </summary>
        public IEnumerable<string> DisplayFields => Fields.Count > 1 ? Fields.Where(f => GetKeyFromName(f) != IdKey) : Fields;

        public IEnumerable<string> DisplayKeys => DisplayFields.Select(f => GetKeyFromName(f));

        public string PrimaryDisplayField => DisplayFields.FirstOrDefault();
        public string PrimaryDisplayKey => GetKeyFromName(PrimaryDisplayField);

        public IEnumerable<string> ItemIDs => Rows.Select(r => r.GetValue(IdKey));
        public IEnumerable<string> ItemNames => Rows.Select(r => r.GetValue(PrimaryDisplayKey));

        public class Row : Dictionary<string, string> {
            public string GetValue(string key) {
                // A missing key yields an empty string instead of throwing, so rows lacking a
                // column still produce ids and names.
                if (!this.TryGetValue(key, out var value)) {
                    value = string.Empty;
                }
                return value;
            }
        }
    }
}
