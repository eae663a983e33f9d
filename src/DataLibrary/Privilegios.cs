using System.Threading;
using Zeion.Exceptions;

namespace Evlatia.DataLibrary
{
    /// <summary>
    /// Permisos del empleado en sesión; la sesión la entrega el llamador en Thread.CurrentPrincipal.
    /// </summary>
    public class Privilegios
    {
        public const string PERMISO_DRANOTO_MODIFICAR = "DRANOTO_MODIFICAR";
        public const string PERMISO_DRANOTO_CARGAR = "DRANOTO_CARGAR";
        public const string PERMISO_DRANOTO_AJUSTAR_IMPORTE_VENTA = "DRANOTO_AJUSTAR_IMPORTE_VENTA";
        public const string PERMISO_DRANOTO_RECIBIR = "DRANOTO_RECIBIR";
        public const string PERMISO_DRANOTO_CONTRARECIBO = "DRANOTO_CONTRARECIBO";
        public const string PERMISO_DRANOTO_APLICAR_SALDOS = "DRANOTO_APLICAR_SALDOS";
        public const string PERMISO_DRANOTO_CONFIGURAR_ARCHIVO = "DRANOTO_CONFIGURAR_ARCHIVO";

        /// <summary>
        /// Verifica que el empleado en sesión tenga el permiso indicado.
        /// </summary>
        /// <param name="permiso">Permiso requerido.</param>
        /// <returns>Identificador del empleado en sesión.</returns>
        public static uint ValidarPermiso(string permiso) => ValidarPermiso(permiso, "El empleado no tiene el permiso " + permiso);

        /// <summary>
        /// Verifica que el empleado en sesión tenga el permiso indicado.
        /// </summary>
        /// <param name="permiso">Permiso requerido.</param>
        /// <param name="mensaje">Mensaje de la excepción cuando falta el permiso.</param>
        /// <returns>Identificador del empleado en sesión.</returns>
        public static uint ValidarPermiso(string permiso, string mensaje)
        {
            var idEmpleado = BMPersonal.ObtenerIdEmpleadoEnSesion();

            if (!Thread.CurrentPrincipal.IsInRole(permiso))
                throw new ZeionException(mensaje);

            return idEmpleado;
        }
    }
}
