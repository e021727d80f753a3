/*
 * Turns the SQL that the shared data context generates for a LINQ query into a readable string.
 * Each parameter name is replaced with its value written as a literal, and square brackets are
 * stripped. GetCommand is called twice, once for the text and once for the parameters.
 */
using System;
using System.Linq;
using System.Data.Common;
using BusinessObjects.dataContext;
using RENRAVO.Infra;
using BusinessObjects.dao;
using Domain.entity;
using RENRAVO.Infra.TypeExtension;

namespace BusinessObjects.service
{
    public class LinqTracer
    {
        public void Trace(IQueryable query)
        {
            AppDataContext dc = WorkingUnit.GetDb();
            String commandText = dc.GetCommand(query).CommandText;

            foreach (DbParameter parameter in dc.GetCommand(query).Parameters)
            {
                commandText = commandText.Replace(parameter.ParameterName, convertToString(parameter.Value));
            }

            commandText = commandText.Replace("[", "");
            commandText = commandText.Replace("]", "");
        }

        private string convertToString(Object value)
        {
            // Null becomes an empty quoted string, dates are quoted as yyyy-MM-dd HH:mm:ss, ints
            // are written bare and strings are wrapped in single quotes.
            if (value == null)
                return "''";

            if (value is DateTime)
                return ("'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") + "'");

            if (value is int)
                return value.ToString();

            if (value is string)
                return ("'" + value + "'");

            // Other types, such as decimal, return null; string.Replace with a null value deletes
            // the parameter name from the text.
            return null;
        }
    }
}
