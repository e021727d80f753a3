namespace BusinessObjects.service
{
    /// <summary>
    /// Brings a database created by SchemaCreator to use: loads the reference rows (seed.sql)
    /// and registers the database in SelleZa.xml, so the next creation of the same name is
    /// refused.
    /// </summary>
    public class SchemaUpdater
    {
        public void Execute(string databaseName)
        {
            SchemaCreator.ExecutaScript(databaseName.ToLower(), "seed.sql");
            new ContextParametersManager().AddDatabase(databaseName.ToUpper());
        }
    }
}
