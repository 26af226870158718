namespace QuasaNor
{
    class currentScriptMetaData
    {
        /// <summary>
        /// Returns the metadata held on App.
        /// </summary>
        public ScriptMetaData getSettings()
        {
            return App.MetaData;
        }
    }
}
