/*
 * Turns an exception into a message for the user. A SqlException whose number has an entry in a
 * small lookup list gets that entry's Portuguese text. Every other exception, including a
 * SqlException with no entry, returns its own Message. The list currently holds one number, 2627.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

namespace BusinessObjects.service
{
    public class MessageBuilder
    {
        public static String BuildMessage(Exception e)
        {
            // Each call creates a new instance, so the lookup list is built again every time.
            return new MessageBuilder().buildMessage(e);
        }

        private List<SqlExceptionDescription> sqlExceptionDescriptions;

        private void initSqlExceptionDescriptions()
        {
            sqlExceptionDescriptions = new List<SqlExceptionDescription>();
            sqlExceptionDescriptions.Add(new SqlExceptionDescription { Number = 2627, Description = "Já existe um registro com os mesmos dados chave!" });
        }

        private String buildMessage(Exception exception)
        {
            // SqlException is sealed, so comparing exact types here gives the same result as an is
            // check.
            if (exception.GetType() == typeof(SqlException))
            {
                return buildMessage(exception as SqlException);
            }
            return exception.Message;
        }

        private String buildMessage(SqlException exception)
        {
            if (sqlExceptionDescriptions == null)
            {
                initSqlExceptionDescriptions();
            }

            // SingleOrDefault throws if the same number is ever added twice to the list.
            SqlExceptionDescription descricao = sqlExceptionDescriptions.Where(d => d.Number == exception.Number).SingleOrDefault();

            if (descricao == null)
            {
                return exception.Message;
            }

            return descricao.Description;
        }

        /// <summary>
        /// Pairs a SQL error number with the text shown to the user in its place.
        /// </summary>
        private class SqlExceptionDescription
        {
            public int Number
            {
                get;
                set;
            }

            public String Description
            {
                get;
                set;
            }
        }
    }
}
