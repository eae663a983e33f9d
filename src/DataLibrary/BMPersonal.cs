using System.Threading;
using Zeion.Exceptions;

namespace Evlatia.DataLibrary
{
    /// <summary>Business manager for Personal.</summary>
    public class BMPersonal
    {
        /// <summary>
        /// Obtiene el identificador del empleado en sesión (el nombre de la identidad de Thread.CurrentPrincipal).
        /// </summary>
        /// <returns>Identificador del empleado.</returns>
        public static uint ObtenerIdEmpleadoEnSesion()
        {
            var identidad = Thread.CurrentPrincipal?.Identity;
            uint idEmpleado;

            if (identidad == null || !identidad.IsAuthenticated || !uint.TryParse(identidad.Name, out idEmpleado))
                throw new ZeionException("No hay un empleado en sesión");

            return idEmpleado;
        }
    }
}
