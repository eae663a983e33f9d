// Sustituto del framework de datos Zeion (no es el original): sólo los miembros que usa Evlatia.
using System.Data.Common;
using Zeion.Data.Commands;
using Zeion.Data.Wrappers;

namespace Zeion.Data
{
    public static class SqlHelper
    {
        public static DbDataReader ExecuteReader(ConnectionWrapper wrapper, Command command) => ExecuteReader(wrapper.Connection, command);

        public static DbDataReader ExecuteReader(DbConnection connection, Command command) => command.Crear(connection).ExecuteReader();
    }
}
