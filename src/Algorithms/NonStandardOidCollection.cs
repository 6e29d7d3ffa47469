using System.Collections.Generic;

namespace Algorithms
{
    /// <summary>
    /// Nazivi hash algoritama cije OID-ove System.Security.Cryptography.Oid ne imenuje
    /// </summary>
    public static class NonStandardOidCollection
    {
        private static readonly Dictionary<string, string> friendlyNames = new Dictionary<string, string>
        {
            { "2.16.840.1.101.3.4.2.4", "SHA224" },
            { "1.3.36.3.2.2", "RIPEMD128" },
            { "1.3.36.3.2.1", "RIPEMD160" },
            { "1.3.36.3.2.3", "RIPEMD256" },
            { "1.2.643.2.2.9", "GOST R 34.11-94" }
        };

        /// <summary>
        /// Vraca naziv algoritma za prosledjen OID, ili sam OID ako naziv nije poznat
        /// </summary>
        /// <param name="oid"></param>
        /// <returns></returns>
        public static string GetNonStandardOidFriendlyName(string oid)
        {
            string friendlyName;
            return friendlyNames.TryGetValue(oid, out friendlyName) ? friendlyName : oid;
        }
    }
}
