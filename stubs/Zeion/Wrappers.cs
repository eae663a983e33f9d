// Sustituto del framework de datos Zeion (no es el original): sólo los miembros que usa Evlatia.
using System;
using System.Data.Common;
using MySqlConnector;

namespace Zeion.Data.Wrappers
{
    /// <summary>
    /// Conexión abierta para una operación; sólo cierra la conexión que abrió.
    /// </summary>
    public class ConnectionWrapper : IDisposable
    {
        private readonly bool _propia;

        public ConnectionWrapper(string connectionString, DbConnection connection = null)
        {
            _propia = connection == null;
            if (_propia)
            {
                // Se lee sobre conexiones con transacción abierta sin entregarla al comando.
                var builder = new MySqlConnectionStringBuilder(connectionString) { IgnoreCommandTransaction = true };
                connection = new MySqlConnection(builder.ConnectionString);
                connection.Open();
            }
            Connection = connection;
        }

        public DbConnection Connection { get; }

        public virtual void Dispose()
        {
            if (_propia)
                Connection.Dispose();
        }
    }

    /// <summary>
    /// Transacción para una operación; la que inicia se revierte si no se confirma.
    /// </summary>
    public class TransactionWrapper : ConnectionWrapper
    {
        private readonly bool _propia;
        private bool _terminada;

        public TransactionWrapper(string connectionString, DbConnection connection = null, DbTransaction transaction = null)
            : base(connectionString, connection)
        {
            _propia = transaction == null;
            Transaction = _propia ? Connection.BeginTransaction() : transaction;
        }

        public DbTransaction Transaction { get; }

        public void Commit()
        {
            if (_propia && !_terminada)
                Transaction.Commit();
            _terminada = true;
        }

        public override void Dispose()
        {
            if (_propia && !_terminada)
                Transaction.Rollback();
            _terminada = true;
            base.Dispose();
        }
    }
}
