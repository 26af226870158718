namespace QuasaNor
{
    class currentScriptMetaData
    {
        /// <summary>
        /// Returns the metadata held on App, cast to ScriptMetaData.
        /// </summary>
        public ScriptMetaData getSettings()
        {
            ScriptMetaData c = (ScriptMetaData)App.MetaData;
            return c;
        }
    }
}
