// Sustituto del framework de datos Zeion (no es el original): sólo los miembros que usa Evlatia.
// Cada comando con nombre se ejecuta como el procedimiento almacenado del mismo nombre, con '.' cambiado por '_'.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MySqlConnector;
using Zeion.Data.Wrappers;

namespace Zeion.Data.Commands
{
    public static class CommandsHelper
    {
        public static Command GetCommand(string name) => new Command(name);
    }

    /// <summary>
    /// Comando con nombre y sus parámetros.
    /// </summary>
    public class Command
    {
        private readonly string _procedimiento;
        private readonly Dictionary<string, object> _parametros = new Dictionary<string, object>();

        public Command(string name)
        {
            _procedimiento = name.Replace('.', '_');
        }

        public object this[string name]
        {
            set { _parametros[name] = value ?? DBNull.Value; }
        }

        internal MySqlCommand Crear(DbConnection connection, DbTransaction transaction = null, string outParam = null)
        {
            var comando = new MySqlCommand(_procedimiento, (MySqlConnection)connection, (MySqlTransaction)transaction)
            {
                CommandType = CommandType.StoredProcedure
            };
            foreach (var parametro in _parametros)
            {
                var mysql = comando.Parameters.AddWithValue(parametro.Key, parametro.Value);
                if (parametro.Key == outParam)
                    mysql.Direction = ParameterDirection.InputOutput;
            }
            return comando;
        }

        private object Escalar(string connectionString, DbConnection connection)
        {
            using (var wrapper = new ConnectionWrapper(connectionString, connection))
            using (var comando = Crear(wrapper.Connection))
                return comando.ExecuteScalar();
        }

        public uint GetUInt(TransactionWrapper wrapper, string outParam)
        {
            using (var comando = Crear(wrapper.Connection, wrapper.Transaction, outParam))
            {
                comando.ExecuteNonQuery();
                return Convert.ToUInt32(comando.Parameters[outParam].Value);
            }
        }

        public uint GetUInt(string connectionString, DbConnection connection = null)
        {
            var valor = Escalar(connectionString, connection);
            return valor == null || valor == DBNull.Value ? 0u : Convert.ToUInt32(valor);
        }

        public uint GetUIntWithCommit(string connectionString, string outParam, DbConnection connection = null, DbTransaction transaction = null)
        {
            using (var wrapper = new TransactionWrapper(connectionString, connection, transaction))
            {
                var valor = GetUInt(wrapper, outParam);
                wrapper.Commit();
                return valor;
            }
        }

        /// <summary>
        /// Ejecuta el comando y confirma; un error del procedimiento responde false.
        /// </summary>
        public bool TryCommit(string connectionString, DbConnection connection = null, DbTransaction transaction = null)
        {
            try
            {
                using (var wrapper = new TransactionWrapper(connectionString, connection, transaction))
                {
                    using (var comando = Crear(wrapper.Connection, wrapper.Transaction))
                        comando.ExecuteNonQuery();
                    wrapper.Commit();
                }
                return true;
            }
            catch (DbException)
            {
                return false;
            }
        }

        public object GetEntity(ConnectionWrapper wrapper, Type type)
        {
            using (var reader = SqlHelper.ExecuteReader(wrapper, this))
                return reader.Read() ? Activator.CreateInstance(type, reader) : null;
        }

        public object GetEntity(string connectionString, Type type, DbConnection connection = null)
        {
            using (var wrapper = new ConnectionWrapper(connectionString, connection))
                return GetEntity(wrapper, type);
        }

        /// <summary>
        /// Llena la entidad indicada con el primer registro; responde si lo encontró.
        /// </summary>
        public bool Execute(ConnectionWrapper wrapper, object entity)
        {
            using (var reader = SqlHelper.ExecuteReader(wrapper, this))
            {
                if (!reader.Read())
                    return false;
                entity.GetType().GetMethod("Extract", new[] { typeof(DbDataReader) }).Invoke(entity, new object[] { reader });
                return true;
            }
        }

        public bool Execute(string connectionString, object entity, DbConnection connection = null)
        {
            using (var wrapper = new ConnectionWrapper(connectionString, connection))
                return Execute(wrapper, entity);
        }

        public object GetCollection(string connectionString, Type type, DbConnection connection = null)
        {
            using (var wrapper = new ConnectionWrapper(connectionString, connection))
            using (var reader = SqlHelper.ExecuteReader(wrapper, this))
                return Activator.CreateInstance(type, reader);
        }

        public bool GetBoolean(string connectionString, DbConnection connection = null)
        {
            var valor = Escalar(connectionString, connection);
            return valor != null && valor != DBNull.Value && Convert.ToBoolean(valor);
        }

        public decimal GetDecimal(string connectionString, DbConnection connection = null)
        {
            var valor = Escalar(connectionString, connection);
            return valor == null || valor == DBNull.Value ? 0M : Convert.ToDecimal(valor);
        }
    }
}
