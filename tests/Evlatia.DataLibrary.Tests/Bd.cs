using System;
using System.Security.Principal;
using System.Threading;
using Evlatia.DataLibrary.Configuration;
using MySqlConnector;

namespace Evlatia.DataLibrary.Tests
{
    /// <summary>
    /// Base de datos de las pruebas (DRANOTO_CONNECTION) y sesión del empleado.
    /// </summary>
    internal static class Bd
    {
        /// <summary>
        /// Used as the session identity and inserted into Personal. Tests compare ModificadoPor
        /// against this value.
        /// </summary>
        internal const uint IdEmpleado = 7;

        static Bd()
        {
            // A static constructor runs before the first use of Bd. Each test class calls
            // Bd.Sesion in its constructor, so the connection is set before any data access.
            Globales.ConnectionString = Environment.GetEnvironmentVariable("DRANOTO_CONNECTION")
                ?? "Server=localhost;Database=dranoto;User ID=dranoto;Password=dranoto";
            // With a limit of 1.00, paying 1000.50 on a 1000 credit (0.50 over) goes through,
            // while 1001.01 (1.01 over) needs the adjustment permission.
            Globales.LimiteAjusteDocumentoDranoToSinPermiso = 1.00M;
            // INSERT IGNORE lets repeated runs against the same database skip the existing
            // employee.
            Sql($"INSERT IGNORE INTO Personal (Id, Nombre) VALUES ({IdEmpleado}, 'Empleada de prueba')");
        }

        /// <summary>
        /// Pone en sesión al empleado de prueba con los permisos indicados.
        /// </summary>
        internal static void Sesion(params string[] permisos)
        {
            // The identity name is the employee id as text ("7"), and the permissions become the
            // principal's roles.
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(IdEmpleado.ToString()), permisos);
        }

        /// <summary>
        /// Ejecuta SQL plano, como lo hace el sistema mayor; devuelve el primer valor o el último id insertado.
        /// </summary>
        internal static object Sql(string sql)
        {
            using (var conexion = new MySqlConnection(Globales.ConnectionString))
            {
                conexion.Open();
                using (var comando = new MySqlCommand(sql, conexion))
                {
                    var valor = comando.ExecuteScalar();
                    // ExecuteScalar gives null when no result set comes back, as after an INSERT,
                    // so the last inserted id is returned. A NULL first value gives DBNull, not
                    // the id.
                    return valor ?? comando.LastInsertedId;
                }
            }
        }

        /// <summary>
        /// Número nuevo para ventas, folios y nombres.
        /// </summary>
        internal static uint Nuevo() => (uint)Random.Shared.Next(1, int.MaxValue);

        /// <summary>
        /// Registra un crédito como lo hace el sistema mayor; devuelve su id.
        /// </summary>
        internal static uint Credito(string cveStatus = "V", decimal pagado = 1000M, string serie = "A")
        {
            // Nuevo is never 0, so this number never turns into NULL in the savers. It serves as
            // IdVenta, IdComprobante and Folio alike. The method returns the DranoTo row id, not
            // this number.
            var venta = Nuevo();
            // Invariant formatting writes pagado with a '.' decimal separator whatever the current
            // culture, so the SQL stays valid.
            return Convert.ToUInt32(Sql(FormattableString.Invariant($"INSERT INTO DranoTo (IdVenta, IdComprobante, IdSucursal, IdPolitica, Serie, Folio, CveStatus, Pagado) VALUES ({venta}, {venta}, 1, 2, '{serie}', {venta}, '{cveStatus}', {pagado})")));
        }
    }
}
