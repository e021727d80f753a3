/*
 * Provisions a company database. A null name is rejected with 400 and a name already listed in the
 * context parameters with 500. Otherwise SchemaCreator and then SchemaUpdater run against the
 * name, in that order.
 */
using BusinessObjects.service;

namespace BusinessObjects.provisionamento
{
	public class JCDatabaseCreator
	{
        public void CreateDatabase(string databaseName)
        {
            if (databaseName == null)
            {
                throw new JCException("Sigla da empresa não informada.", 400);
            }
            var cp = new ContextParametersManager().Read();
            if (cp.DatabaseNames.Contains(databaseName))
            {
                throw new JCException(string.Format("Empresa {0} já cadastrada!", databaseName), 500);
            }
            var schemaCreator = new SchemaCreator();
            schemaCreator.Executa(databaseName);
            var schemaUpdater = new SchemaUpdater();
            schemaUpdater.Execute(databaseName);
        }
	}
}
