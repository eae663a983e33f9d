/*
 * Runs one example from start to finish against the database named by DRANOTO_CONNECTION. It opens
 * an employee session, inserts a sale credit with raw SQL, finds it by series and folio, and marks
 * it received. It then saves an almacén, anaquel, caja and sobre chain holding the credit, and
 * prints the credit's archive location and status log. The session has to be set before any
 * BMDranoTo call, because permission checks read Thread.CurrentPrincipal.
 */
using System;
using System.Security.Principal;
using System.Threading;
using Evlatia.DataLibrary;
using Evlatia.DataLibrary.Configuration;
using Evlatia.Entities;
using MySqlConnector;

namespace Evlatia.DataLibrary.Ejemplo
{
    /// <summary>
    /// Ejemplo de un llamador: archiva un crédito en un sobre y consulta dónde quedó.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            // La parte del llamador: configuración y sesión del empleado con sus permisos.
            Globales.ConnectionString = Environment.GetEnvironmentVariable("DRANOTO_CONNECTION")
                ?? "Server=localhost;Database=dranoto;User ID=dranoto;Password=dranoto";
            // The identity name must parse as a uint, because ObtenerIdEmpleadoEnSesion returns it
            // as the employee id (here 1). A non-empty GenericIdentity name also makes
            // IsAuthenticated true. The roles are the permission strings that ValidarPermiso
            // checks with IsInRole.
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("1"),
                new[] { Privilegios.PERMISO_DRANOTO_RECIBIR, Privilegios.PERMISO_DRANOTO_CONFIGURAR_ARCHIVO });

            // El sistema mayor registra el crédito de una venta.
            var idVenta = (uint)Random.Shared.Next(1, int.MaxValue);
            using (var conexion = new MySqlConnection(Globales.ConnectionString))
            {
                conexion.Open();
                new MySqlCommand($"INSERT INTO DranoTo (IdVenta, Serie, Folio, Pagado) VALUES ({idVenta}, 'EJ', {idVenta}, 1500)", conexion).ExecuteNonQuery();
            }

            // The folio passed here is idVenta, which is the Folio inserted just above under
            // series 'EJ'.
            var credito = BMDranoTo.ObtenerCreditoPorFactura("EJ", idVenta);
            BMDranoTo.MarcarCreditoRecibido(credito.Id, "Recibido en oficina");

            var anaquel = new DranoToAnaquel { Nombre = "Anaquel 1", MaxCajas = 10 };
            BMDranoTo.GuardarAlmacen(new DranoToAlmacen { Nombre = "Almacén central", MaxAnaqueles = 5, Anaqueles = new DranoToAnaqueles { anaquel } });
            var caja = new DranoToCaja { IdAnaquel = anaquel.Id, Nombre = "Caja " + idVenta, MaxSobres = 20 };
            BMDranoTo.GuardarSobre(caja, new DranoToSobre { Nombre = "Sobre 1", MaxDocumentos = 50, Documentos = new DranoToVentas { credito } });

            var info = BMDranoTo.ObtenerInfoCreditoPorVenta(idVenta);
            Console.WriteLine($"Crédito {info.Serie}-{info.Folio} de la venta {info.IdVenta}: {info.Status}, por pagar {info.Pagado}");
            Console.WriteLine($"Archivado en el almacén '{info.Almacen.Nombre}', anaquel '{info.Anaquel.Nombre}', caja '{info.Caja.Nombre}', sobre '{info.Sobre.Nombre}'");
            foreach (var cambio in info.Log)
                Console.WriteLine($"  {cambio.Fecha:yyyy-MM-dd HH:mm} {cambio.Status}: {cambio.Observaciones}");
        }
    }
}
