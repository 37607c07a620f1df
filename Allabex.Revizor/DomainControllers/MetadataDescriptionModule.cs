namespace Allabex.Revizor.DomainControllers
{
    /// <summary>
    /// Keys of the descriptions the DataSet schemas (XSD) give their tables and columns.
    /// </summary>
    public static class MetadataDescriptionModule
    {
        /// <summary>
        /// Extended property holding a table's description (as DataUtils.GetTableCaption reads it).
        /// </summary>
        public const string METADATA_DESCRIPTION_KEY = "MS_Description";
    }

    /// <summary>
    /// Names of the tables of a dictionary with levels (a grid band per level).
    /// </summary>
    public static class HierarchicalDictionary
    {
        /// <summary>
        /// The top-level table of a band key: the key without its numeric level suffix
        /// ("S_ORG_1" gives "S_ORG"); a key with no level suffix is returned as it is.
        /// </summary>
        public static string GetTopLevelTableName(string bandKey)
        {
            if (string.IsNullOrEmpty(bandKey))
                return bandKey;
            int last = bandKey.LastIndexOf('_');
            int level;
            return last > 0 && int.TryParse(bandKey.Substring(last + 1), out level) ? bandKey.Substring(0, last) : bandKey;
        }
    }
}
