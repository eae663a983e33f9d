using Evlatia.DataLibrary.Configuration;
using Evlatia.Entities;
using System.Data.Common;
using Zeion.Data.Commands;

namespace Evlatia.DataLibrary.Data
{
    public class DAPersonal
    {
        /// <summary>
        /// Obtiene los datos de un empleado por su ID.
        /// </summary>
        /// <param name="id">Identificador del empleado.</param>
        /// <param name="conexion">Conexion externa.</param>
        /// <returns>Empleado obtenido.</returns>
        public static Empleado ObtenerEmpleado(uint id, DbConnection conexion = null)
        {
            var _command = CommandsHelper.GetCommand("Personal.ObtenerPorId");
            _command["P_Id"] = id;
            // With "as", a result of another type becomes null instead of throwing. Callers must
            // handle null both for no match and for a wrong type.
            return _command.GetEntity(Globales.ConnectionString, typeof(Empleado), conexion) as Empleado;
        }
    }
}
