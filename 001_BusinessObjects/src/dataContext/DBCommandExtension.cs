/*
 * Extension methods that add named parameters to a DbCommand, with or without a value, and set the
 * value of a parameter already added, found by its name.
 */
using System;
using System.Data.Common;
using System.Data.Linq;


namespace BusinessObjects.dataContext
{
    public static class DbCommandExtension
    {
        /// <summary>
        /// Adds a parameter with a name but no value, so SetParameter can fill it in later.
        /// </summary>
        public static void AddParameter(this DbCommand command, string name)
        {
            DbParameter parametro = command.CreateParameter();
            parametro.ParameterName = name;
            command.Parameters.Add(parametro);
        }

        public static void AddParameter(this DbCommand command, string name, object value)
        {
            DbParameter parametro = command.CreateParameter();
            parametro.ParameterName = name;
            parametro.Value = value;
            command.Parameters.Add(parametro);
        }

        /// <summary>
        /// Null is written as DBNull.Value. If the lookup yields null, or any exception is thrown,
        /// nothing changes and no error reaches the caller.
        /// </summary>
        public static void SetParameter(this DbCommand command, string name, object value)
        {
            try
            {
                DbParameter param = command.Parameters[name];
                if (param == null) return;
                param.Value = value ?? DBNull.Value;
            }
            catch (Exception)
            {
            }
        }

    }

}
